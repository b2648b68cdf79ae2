/*
 * Holds the player's saved progress as a lazily created singleton that is stored as JSON in
 * PlayerPrefs under the key "AppData". Instance reads that key once; if nothing is stored, it
 * builds a fresh profile whose constructor fills in defaults and takes the first three tasks from
 * ConfigManager's task table. Game code changes the public fields directly, and SaveData writes
 * the whole object back under the same key. The farm and pet helpers search the saved lists by id
 * and raise levels up to fixed caps.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class AppData 
{
    public Constants.EnvType env;
    public int selectHero;
    public int maxScore;
    public int curMark;
    public int nextMark;
    public int heroCount;
    public int heartCount;
    public bool isCoinFirst;
    public bool isGuideAux;
    public float volume;
    public bool isMusicOn;
    public bool isPowerOn;
    public int lastDailyDay;
    public int lastDailyAwardIndex;
    public int dailyCount;
    public List<int> completeTasks;
    public int plateCount;
    public int perfectCount;
    public bool isTask;
    public List<Constants.TaskInfo> taskInfos;
    public ulong curTime;
    public ulong outTime;
    public TimeSpan taskSpan;
    public float taskTime;
    public List<Constants.PetData> petDatas;
    public List<int> selectPet;
    public List<int> heroDatas;
    public bool isFirstChest;
    public bool isNewHero;
    public List<Constants.GuideId> completeGuids;
    public List<Constants.EnvType> unlockEnvs;
    public List<Constants.EnvType> lockMaps;
    public bool isRun = false;
    public int arkLv = 1;
    public ulong totalTime;
    public ulong lastOutTime;
    public TimeSpan tempSpan;
    public float tempTime = 120;
    public List<Constants.FarmData> farmDatas;
    public List<Constants.ArkInfo> arkInfos;

    public string deviceID;
    public string rankIndex;
    public string avatarID;
    public string nickName;
    public bool isAuxUse;
    public int auxiliaryCount;

    /// <summary>
    /// Works as a counter rather than a flag: each true adds one and each false removes one, never
    /// dropping below 0. It reads true while any count remains, so setting it true twice and then
    /// false once leaves the count at 1 and it still reads true.
    /// </summary>
    public bool isAux {
        get { return auxiliaryCount > 0;}
        set
        {
            if (value)
            {
                auxiliaryCount++;
            }
            else
            {
                auxiliaryCount--;
                if(auxiliaryCount<0)
                {
                    auxiliaryCount = 0;
                }
            }
        }
    }

    private static AppData _sInstance;
    /// <summary>
    /// Loads from PlayerPrefs only on first access; later calls return the same object, so edits
    /// stay in memory until SaveData is called.
    /// </summary>
    public static AppData Instance
    {
        get
        {
            if (_sInstance == null)
            {
                var data = PlayerPrefs.GetString("AppData", string.Empty);
                if (string.IsNullOrEmpty(data))
                {
                    _sInstance = new AppData();
                }
                else
                {
                    _sInstance = JsonUtility.FromJson<AppData>(data);
                }
            }
            return _sInstance;
        }
    }

    /// <summary>
    /// Only runs when no saved JSON exists. The defaults are hero 1 owned and selected, 500 hearts,
    /// the snow environment unlocked, and three farm entries with ids 1 to 3.
    /// </summary>
    private AppData()
    {
        //解锁英雄1
        selectHero = 1;
        nextMark = 50;
        heroCount = 1;
        heartCount = 500;
        isCoinFirst = true;
        volume = 1;
        isMusicOn = true;
        isPowerOn = true;
        lastDailyDay = -1;
        lastDailyAwardIndex = -1;
        completeTasks = new List<int>();
        taskInfos = new List<Constants.TaskInfo>();
        taskSpan = new TimeSpan();
        taskTime = 30 * 60;
        petDatas = new List<Constants.PetData>();
        selectPet = new List<int>();
        heroDatas = new List<int>() { 1 };
        completeGuids = new List<Constants.GuideId>();
        unlockEnvs = new List<Constants.EnvType>() { Constants.EnvType.EnvSnow };
        lockMaps = new List<Constants.EnvType>() { Constants.EnvType.EnvDesert, Constants.EnvType.EnvOasis};
        tempSpan = new TimeSpan();
        tempTime = 120;
        farmDatas = new List<Constants.FarmData>() { new Constants.FarmData(1), new Constants.FarmData(2), new Constants.FarmData(3) };
        arkInfos = new List<Constants.ArkInfo>();


        deviceID = "-1";
        rankIndex = "-1";
        avatarID = "-1";
        nickName = "-1";

        // GetTasks(0, 3) uses GetRange, so the task table must already be loaded and hold at least
        // three rows when a new profile is created.
        taskInfos = MonoSingleton<ConfigManager>.Instance.taskConfig.GetTasks(0, 3);

        curTime = Utils.DateTimeToSeconds(DateTime.Now);
    }

    /// <summary>
    /// JsonUtility serialises the public fields. PlayerPrefs.Save then flushes them to disk so they
    /// are not held only in memory.
    /// </summary>
    public void SaveData()
    {
        PlayerPrefs.SetString("AppData",JsonUtility.ToJson(this));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// List.Find returns the first farm with this id, or null when there is none.
    /// </summary>
    public Constants.FarmData GetFarmData(int farmId)
    {
        return farmDatas.Find(
            item=>
            {
                return item.id == farmId;
            }
        );
    }

    /// <summary>
    /// Returns false and leaves the level unchanged once it reaches Macros.FarmMaxLevel. Otherwise
    /// it raises the level by one.
    /// </summary>
    public bool FarmUpgrade(int farmId)
    {
        Constants.FarmData farmData = GetFarmData(farmId);
        Debug.Log(farmId + "...FarmUpgrade");
        if (farmData.lv >= Macros.FarmMaxLevel)
        {
            return false;
        }
        farmData.lv++;
        return true;
    }

    /// <summary>
    /// Pet levels are capped at 6. For example, a pet at level 5 goes to 6 and returns true, and a
    /// pet at 6 stays there and returns false.
    /// </summary>
    public bool PetUpgrade(int petId)
    {
        Constants.PetData petData = GetPetData(petId);
        if (petData.lv >= 6)
        {
            return false;
        }
        petData.lv++;
        return true;
    }

    public void BuildFarm(int farmId)
    {
        Constants.FarmData farmData = GetFarmData(farmId);
        farmData.lv = 1;
    }

    /// <summary>
    /// A farm at level 0 counts as unbuilt. BuildFarm sets the level to 1.
    /// </summary>
    public bool IsBuild(int id)
    {
        Constants.FarmData farmData = GetFarmData(id);
        return farmData.lv != 0;
    }

    public Constants.PetData GetPetData(int petId)
    {
        return petDatas.Find(
            item =>
            {
                return item.id == petId;
            }
        );

    }

    /// <summary>
    /// Ownership means that an entry with this id exists in petDatas, whatever its level.
    /// </summary>
    public bool IsOwnPet(int petId)
    {
        return petDatas.Find(
            item =>
            {
                return item.id == petId;
            }
        ) != null;
    }
}
