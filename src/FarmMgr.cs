/*
 * Singleton that rebuilds the farm scene from saved data at Start and then answers queries across
 * all farms. Each saved pet becomes an instance of its configured prefab, gets initialised, is
 * placed in the farm whose farmType matches and is set idling. After that, each farm receives its
 * own saved data. The remaining methods sum tickets and coin buff over the farms, look up farms
 * and pets by id, and toggle the guide and door-coin effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FarmMgr : MonoSingleton<FarmMgr>
{
    public List<BaseFarm> farms = new List<BaseFarm>();
    
    [SerializeField] private GameObject guideZD;

    public GameObject selectMask;

    [SerializeField] private GameObject[] openDoorCoins;
    // Start is called before the first frame update
    void Start()
    {
        //加载农场数据
        var petDatas=AppData.Instance.petDatas;
        Debug.Log(petDatas.Count);
        foreach (var petData in petDatas)
        {
            //实例化预制体
            Constants.PetInfo petInfo=MonoSingleton<ConfigManager>.Instance.petConfig.GetPetInfo(petData.id,petData.lv);
            //实例化宠物
            BasePet pet = Instantiate(MonoSingleton<PrefabMgr>.Instance.GetPrefab(petInfo.prefab))
                .GetComponent<BasePet>();
            pet.gameObject.SetActive(true);
            //初始化宠物数据
            pet.InitData(petData);   
            //将宠物放入农场
            var farm = farms.Find((item) => {return item.farmType == pet.farmType;});
            // Find returns null when no farm has the pet's farmType, so every saved pet needs a
            // matching farm in the list.
            farm.AddPet(pet);
            pet.SetFarmIdle();
        }
        //重建
        for (int i = 0; i < farms.Count; i++)
        {
            // Farm data ids start at 1, so the farm at list index 0 receives the data with id 1.
            farms[i].InitData(AppData.Instance.GetFarmData(i+1));
        }
    }
    //获取具体的pet
    public BasePet GetPet(int petId)
    {
        foreach (var item in farms)
        {
            // The first farm that holds the id wins; null means no farm has it.
            var pet=item.GetPet(petId);
            if (pet != null)
            {
                return pet;
            }
        }

        return null;
    }
    // Update is called once per frame
    void Update()
    {
    }
    //奖券
    public int GetAllFarmTicket()
    {
        int nums = 0;
        foreach (var item in farms)
        {
            nums += item.GetTicket();
            
        }
        return nums;
    }

    public int GetAllPetTicket()
    {
        int nums = 0;
        foreach (var item in farms)
        {
            nums += item.GetPetTicket();//宠物
        }

        return nums;
    }
    //获取金币加成
    public float GetAllCoinBuff()
    {
        float nums = 0;
        foreach (var item in farms)
        {
            nums += item.GetCoinBuff();
        }

        return nums;
    }
    //升级农场
    public void UpgradeFram(int farmId)
    {
        // Needs a farm with this id in the list, since Find yields null otherwise.
        farms.Find(item=>item.id==farmId).UpLevel();
    }

    public BaseFarm GetFarm(int farmId)
    {
       return farms.Find(item=>item.id==farmId);
    }
    
    //重新设置宠物
    public void RefreshFarm()
    {
        foreach (var farm in farms)
        {
            farm.RefreshFarm();
        }
    }

    public void GuideFarm()
    {
        guideZD.SetActive(true);
    }

    public void GuideFramEnd()
    {
        guideZD.SetActive(false);
    }

    public void OpenDoorCoinAnim()
    {
        StartCoroutine(OpenDoorCoin());
    }

    private IEnumerator OpenDoorCoin()
    {
        // Shows the three openDoorCoins objects one after another for one second each, so the
        // array needs at least three entries.
        yield return null;
        openDoorCoins[0].SetActive(true);
        yield return new WaitForSeconds(1);
        openDoorCoins[0].SetActive(false);
        openDoorCoins[1].SetActive(true);
        yield return new WaitForSeconds(1);
        openDoorCoins[1].SetActive(false);
        openDoorCoins[2].SetActive(true);
        yield return new WaitForSeconds(1);
        openDoorCoins[2].SetActive(false);
    }
    
}
