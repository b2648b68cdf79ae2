/*
 * Runs one farm: InitData stores the saved farm data, loads its config info for that id and level,
 * and shows only the farm items whose level matches. UpLevel plays the upgrade effect; partway
 * through, the coroutine plays a sound, shows the items for the current level again and reloads
 * the info. Pets are placed under the farm near a birthplace, and their tickets are summed.
 * RefreshFarm shows or hides the upgrade arrow based on the level cap and the heart count.
 * InitData has to run before UpLevel, GetTicket or RefreshFarm, because they read the data it
 * stores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseFarm : MonoBehaviour
{
    /// <summary>
    /// One visual per level. Null entries are skipped, and an item is active only while its lv
    /// equals the farm's level.
    /// </summary>
    public List<FarmItem> farmItems;
    [HideInInspector]
    public List<BasePet> pets = new List<BasePet>();
    /// <summary>
    /// The config row for the current id and level. InitData sets it, and the upgrade coroutine
    /// loads it again.
    /// </summary>
    private Constants.FarmInfo _info;

    [SerializeField]
    public Constants.FarmType farmType;
    [SerializeField]
    private GameObject birthplace;

    /// <summary>
    /// 农场选中标识
    /// </summary>
    [Header("农场选中标识")]
    public GameObject selectFarm;
    /// <summary>
    /// 可升级标识
    /// </summary>
    [Header("可升级标识")]
    public GameObject arrow;
    /// <summary>
    /// 升级特效
    /// </summary>
    [Header("升级特效")]
    [SerializeField]
    private GameObject upEffect;

    /// <summary>
    /// Handle of the running upgrade effect, kept so that a repeated UpLevel can stop it before
    /// starting a new one.
    /// </summary>
    private Coroutine UpEffectCoroutine;

    private Constants.FarmData _farmData;

    public int id = 1;
    // Start is called before the first frame update
    void Start()
    {

    }

    public Constants.FarmInfo GetFarmInfo()
    {
        return _info;
    }

    public int GetPetTicket()
    {
        int ticket = 0;
        // An empty pet list gives 0.
        foreach (var pet in pets)
        {
            ticket += pet.GetTicket();
        }
        return ticket;
    }
    /// <summary>
    /// 获取农场的时段
    /// </summary>
    /// <returns></returns>
    public Constants.PeriodType GetPeriod()
    {
        // The id is shifted down by one, so id 3 gives (PeriodType)2.
        return (Constants.PeriodType)(id - 1);
    }
    public int GetTicket()
    {
        return _info.ticketBuff;
    }
    public void AddPet(Constants.PetInfo info)
    {
    }
    public void AddPet(BasePet pet)
    {
        // The parent is set first, so the position and scale below are read in the farm's local
        // space.
        pet.transform.parent = transform;
        // The integer Random.Range excludes its maximum, so the x offset is a whole number from -2
        // to 5. The float version gives y anywhere from -2 to 2.5.
        pet.transform.localPosition = birthplace.transform.localPosition + new Vector3(Random.Range(-2, 6), Random.Range(-2f, 2.5f), 0);
        pet.transform.localScale = Vector3.one;
        pets.Add(pet);
    }
    public virtual void UpLevel()
    {
        if (UpEffectCoroutine != null)
        {
            StopCoroutine(UpEffectCoroutine);
        }
        UpEffectCoroutine = StartCoroutine(UpEffect());
    }
    IEnumerator UpEffect()
    {
        upEffect.SetActive(true);
        upEffect.GetComponent<Animation>().Play();
        // Items and _info follow _farmData.lv as it stands after this 0.8 s wait. UpLevel itself
        // never changes the level.
        yield return new WaitForSeconds(0.8f);
        MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundUpFarm);
        foreach (var item in farmItems)
        {
            if (item == null)
                continue;
            if (item.lv == _farmData.lv)
            {
                item.gameObject.SetActive(true);
                item.ShowFarm(AppData.Instance.env);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }

        // Reloaded so that GetTicket and RefreshFarm see the values for the new level.
        _info = MonoSingleton<ConfigManager>.Instance.farmConfig.GetFarmInfo(_farmData.id, _farmData.lv);
        // The effect stays visible for 2 s more, about 2.8 s in all.
        yield return new WaitForSeconds(2f);
        upEffect.SetActive(false);
    }
    public virtual float GetCoinBuff()
    {
        // The base coin multiplier is 1. Subclasses can override it.
        return 1f;
    }

    public void OnShow()
    {
    }

    public void InitData(Constants.FarmData farmData)
    {
        this._farmData = farmData;
        this._info = MonoSingleton<ConfigManager>.Instance.farmConfig.GetFarmInfo(_farmData.id, _farmData.lv);
        foreach (var item in farmItems)
        {
            if (item == null)
                continue;
            if (item.lv == farmData.lv)
            {
                item.gameObject.SetActive(true);
                item.ShowFarm(AppData.Instance.env);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }
        foreach (Constants.PetData petInfo in farmData.petData)
        {
        }
    }

    public void Save()
    {
        AppData.Instance.SaveData();
    }

    public BasePet GetPet(int petId)
    {
        // Returns the first pet with that id, or null when none matches.
        return pets.Find(item => item.GetPetData().id == petId);
    }

    public void RefreshFarm()
    {
        // At or above the cap, the arrow stays hidden whatever the heart count.
        if (_farmData.lv >= Macros.FarmMaxLevel)
        {
            arrow.SetActive(false);
        }
        else
        {
            // The arrow shows once hearts reach heartUp. With heartUp 10, a count of 10 shows it
            // and 9 hides it.
            if (_info.heartUp <= AppData.Instance.heartCount)
            {
                arrow.SetActive(true);
            }
            else
            {
                arrow.SetActive(false);
            }
        }
    }
}
