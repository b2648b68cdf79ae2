/*
 * Pet behaviour that starts hidden at zero scale, picks one growth-stage child object from its
 * level, and then trails the Hero along the Hero's recorded position history, walks back along it
 * to reposition, or slides along it to the Hero and calls HeroBeSave. Update reads
 * Hero.Instance.posList from the newest end, using _walkIndex as an offset, so FollowHero must set
 * that offset before walking starts. Animation and physics go through nowPeriod, which InitData or
 * PetUpgrade must assign before any Set* call.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BasePet : MonoBehaviour
{
    [SerializeField]
    private List<Constants.PeriodInfo> periodInfos;
    [SerializeField]
    public Constants.FarmType farmType;

    protected Constants.PetInfo _info;
    protected Constants.PetData _data;

    /// <summary>
    /// Number of recorded Hero positions this pet lags behind. At zero, Update never moves the pet.
    /// </summary>
    [SerializeField]
    protected int _walkIndex = 0;
    protected float _befDis = 0;

    protected BasePeriod nowPeriod;
    protected GameObject selectObj;

    public bool isOut;
    public bool isWalking;
    public bool isSaving;
    public bool isDie;

    protected bool isFarm;

    public bool isAdjustment;

    private void Awake()
    {
        transform.localScale = Vector3.zero;
        // Every pet gets default data of id 0 and level 4, so nowPeriod is set before any caller
        // uses it. Stage.CheckPet later replaces this through InitData.
        Constants.PetData data = new Constants.PetData(0, 4);
        InitData(data);
    }

    public void FollowHero(Hero hero, int index, float befDis = 0)
    {
        _befDis = befDis;
        // Turns the trailing distance into a history offset by dividing by 0.08 and flooring. For
        // example, befDis 0.5 gives 6.
        _walkIndex = Mathf.FloorToInt(befDis / 0.08f);

        Debug.Log("walkIndex:" + _walkIndex);
        Debug.Log("befDis:" + befDis);
        SetOut();
        SetWalk();
    }

    public void SetOut()
    {
        transform.DOScale(1, 0.2f);
        isOut = true;
    }

    public void SetWalk()
    {
        isWalking = true;
        nowPeriod.anim.Play("Walk");
    }

    public void SetIdle()
    {
        isWalking = false;
        nowPeriod.anim.Play("Idle");
    }

    public void SetHappy()
    {
        isWalking = false;
        nowPeriod.anim.Play("Happy");
    }

    public void SetFarmIdle()
    {
        // Farm display doubles the size and hands the animation over to the period object.
        transform.localScale = Vector3.one * 2;
        nowPeriod.SetFarmIdle();
        isFarm = true;
    }

    public void Adjustment()
    {
        isWalking = false;
        // Walking is cleared first so Update stops overwriting the pose while AdjustmentPos runs.
        StartCoroutine(AdjustmentPos());
    }

    public void SetSave(float timer = 1)
    {
        isWalking = false;
        isSaving = true;
        Debug.Log("timer:" + timer);
        StartCoroutine(SaveHero(timer));
    }

    public void Update()
    {
        if (isDie)
        {
            return;
        }
        if (selectObj != null)
        {
            // Keeps the selection marker just above the pet on every frame.
            selectObj.transform.position = transform.position + Vector3.up * 0.01f;
        }
        if (isOut && isWalking && Hero.Instance && Hero.Instance.isRun)
        {
            // The offset counts back from the newest entry. With 20 samples and _walkIndex 6,
            // entry 14 is used. The Count check keeps the index at 1 or above, and an offset of
            // zero is skipped.
            if (Hero.Instance.posList.Count > _walkIndex  && _walkIndex != 0)
            {
                Constants.TransInfo trans = Hero.Instance.posList[Hero.Instance.posList.Count - _walkIndex];
                transform.position = trans.pos;
                transform.rotation = trans.rotat;
            }
        }
    }

    public IEnumerator AdjustmentPos()
    {
        // Steps back one sample per frame, from the newest to _walkIndex samples old, facing
        // opposite each recorded rotation. At the end it tweens to the last recorded rotation over
        // 0.5 s.
        int tmpWalkIndex = 1;

        nowPeriod.anim.Play("Walk");
        Quaternion targetRatat = transform.rotation;
        while (tmpWalkIndex <= _walkIndex)
        {
            Constants.TransInfo trans = Hero.Instance.posList[Hero.Instance.posList.Count - tmpWalkIndex];
            transform.position = trans.pos;
            targetRatat = trans.rotat;
            Vector3 euler = trans.rotat.eulerAngles;
            euler.y += 180;
            transform.eulerAngles = euler;
            tmpWalkIndex++;
            yield return null;
        }
        transform.DORotateQuaternion(targetRatat, 0.5f);
        nowPeriod.anim.Play("Idle");
    }

    public IEnumerator SaveHero(float timer)
    {
        // Scans from newest to oldest. posIndex becomes the sample nearest the pet, and the scan
        // stops once the distance starts to grow. targetIndex is the newest scanned sample that
        // lies within the period's z size of the Hero's current position.
        float minDis = float.MaxValue;
        int posIndex = 0, targetIndex = -1;

        for (int i = Hero.Instance.posList.Count - 1; i >= 0; i--)
        {
            float dis = Vector3.Distance(transform.position, Hero.Instance.posList[i].pos);

            if (targetIndex == -1)
            {
                float nextDis = Vector3.Distance(Hero.Instance.transform.position, Hero.Instance.posList[i].pos);
                if (nextDis < nowPeriod.GetSize().z )
                {
                    targetIndex = i;
                }
            }

            if (dis < minDis)
            {
                posIndex = i;
                minDis = dis;
            }
            else
            {
                break;
            }
        }

        Debug.Log("targetIndex:" + targetIndex);

        Constants.TransInfo trans = null;
        float tmpTimer = 0;

        while (tmpTimer < timer)
        {
            // Lerp clamps its fraction to 0..1 and the result is floored. With posIndex 10 and
            // targetIndex 30, halfway through the timer gives sample 20.
            int nowPosIndex = Mathf.FloorToInt(Mathf.Lerp(posIndex, targetIndex, tmpTimer / timer));
            trans = Hero.Instance.posList[nowPosIndex];
            transform.position = trans.pos;
            transform.rotation = trans.rotat;
            tmpTimer += Time.deltaTime;

            yield return null;
        }

        nowPeriod.anim.Play("SaveHero");
        // The period body is left to physics only after the slide ends, and then the Hero is told
        // it was saved.
        nowPeriod.rigid.isKinematic = false;
        Hero.Instance.HeroBeSave();
    }

    public void InitData(Constants.PetData data)
    {
        _data = data;
        _info = ConfigManager.Instance.petConfig.GetPetInfo(_data.id, _data.lv);

        // Stage is (lv - 1) / 2 using integer division: levels 1-2 give 0, 3-4 give 1, and 5-6
        // give 2.
        Constants.PeriodType type = (Constants.PeriodType)((data.lv - 1) / 2);
        Debug.Log(type);
        // All periods are hidden first and then nowPeriod is shown, so exactly one period stays
        // visible.
        nowPeriod = periodInfos.Find(item => item.type == type).period;
        nowPeriod.transform.localPosition = Vector3.zero;
        foreach (Constants.PeriodInfo period in periodInfos)
        {
            period.period.gameObject.SetActive(false);
        }
        nowPeriod.gameObject.SetActive(true);
    }

    public Vector3 GetSize()
    {
        return nowPeriod.GetSize();
    }

    public Constants.PetData GetPetData()
    {
        return _data;
    }

    public Constants.PetInfo GetPetInfo()
    {
        return _info;
    }

    public Constants.PeriodType GetPeriod()
    {
        // Same level-to-stage formula as InitData, read from the current _data.
        return (Constants.PeriodType)((_data.lv - 1) / 2);
    }

    /// <summary>
    /// Virtual so subclasses can override it. The base version returns fields of the config entry
    /// loaded in InitData.
    /// </summary>
    virtual public	int	GetHeart()
    {
        return _info.heart;
    }

    virtual public	int	GetBestBuff()
    {
        return (int)_info.bestBuff;
    }

    virtual public	int	GetTicket()
    {
        return (int)_info.ticketBuff;
    }

    public void SetSelect(GameObject obj)
    {
        selectObj = obj;
    }

	/// <summary>
	/// Re-selects the visible period from the level now held in _data without reloading _info. The
	/// model changes only when this is called after the level rises.
	/// </summary>
	public void PetUpgrade()
	{
        Constants.PeriodType type = (Constants.PeriodType)((_data.lv - 1) / 2);
        Debug.Log(type);
        nowPeriod = periodInfos.Find(item => item.type == type).period;
        nowPeriod.transform.localPosition = Vector3.zero;
        foreach (Constants.PeriodInfo period in periodInfos)
        {
            period.period.gameObject.SetActive(false);
        }
        nowPeriod.gameObject.SetActive(true);
    }
}
