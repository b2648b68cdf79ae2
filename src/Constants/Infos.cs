/*
 * Serializable data shapes used across the game: links from environments to objects and materials
 * set in the inspector, config rows for farms, arks, pets, tasks, heroes and stages, and saved
 * progress in FarmData and PetData. Most are plain field bags. TaskInfo defines equality by taskId
 * alone, and PetData works out its period from its level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Constants
{
    /// <summary>
    /// Pairs a material with a texture. ArkItem sets tex as the main texture of mat when that
    /// entry's env is shown.
    /// </summary>
    [System.Serializable]
    public class MatInfo
    {
        public Material mat;
        public Texture tex;
    }

    [System.Serializable]
    public class FarmInfo
    {
        public EnvType env;
        public List<GameObject> objs;
        public List<MatInfo> matInfos;
        public int id;
        public string name;
        public int lv;
        public int heart;
        public int petCount;
        public float stageCoinBuff;
        public int ticketBuff;
        public int scoreGrowBuff;
        public int scoreBuff;
        public string nextTip;
        public int heartUp;
    }

    /// <summary>
    /// Saved state of one farm. id defaults to 1, but the only constructor sets it.
    /// </summary>
    [System.Serializable]
    public class FarmData
    {
        public int id = 1;
        public int lv;
        /// <summary>
        /// Initialised here so a new farm starts with an empty pet list, not null.
        /// </summary>
        public List<PetData> petData = new List<PetData>();

        public FarmData(int _id)
        {
            id = _id;
        }
    }

    /// <summary>
    /// One ark variant tied to an environment. Of these fields, ArkItem reads only env, objs and
    /// matInfos.
    /// </summary>
    [System.Serializable]
    public class ArkInfo
    {
        public EnvType env;
        public List<GameObject> objs;
        public List<MatInfo> matInfos;
        public int id;
        public int lv;
        public string name;
        public string arkTip;
        public int arkUpHeart;
        public int arkTicket;
    }

    [System.Serializable]
    public class EnvInfo
    {
        public EnvType env;
        public string sceneName;
        public Scene scene;
    }

    [System.Serializable]
    public class CameraInfo
    {
        /// <summary>
        /// A camera pose. MainCamera looks entries up by type, then moves to pos and turns to rotat
        /// as Euler angles.
        /// </summary>
        public CameraType type;
        public Vector3 pos;
        public Vector3 rotat;
    }

    [System.Serializable]
    public class SoundInfo
    {
        public SoundId id;
        public AudioClip clip;
    }

    [System.Serializable]
    public class MapInfo
    {
        public List<int> taskIds;
        public EnvType mapType;
        public string mapTip;
        public string sceneName;
        public int target;
        public int unlockCoin;
    }

    [System.Serializable]
    public class PetData
    {
        public int index = 1;
        public int id = 1;
        public int lv = 1;
        /// <summary>
        /// period counts pairs of levels starting from 1: levels 1-2 give 0, levels 3-4 give 1, and
        /// level 5 gives 2.
        /// </summary>
        public int period => (lv - 1) / 2;
        public int exp;
        public float timeGrow;

        /// <summary>
        /// _exp defaults to 0. index and timeGrow keep their defaults of 1 and 0.
        /// </summary>
        public PetData(int _id, int _lv, int _exp = 0)
        {
            id = _id;
            lv = _lv;
            exp = _exp;
        }
    }

    [System.Serializable]
    public class PetInfo
    {
        public int id = 1;
        public string name;
        public int lv;
        public int heart;
        public string img;
        public float petRefresh;
        public float ticketBuff;
        public float bestBuff;
        public float heartBuff;
        public string prefab;
        public int conditionType;
        public int conditionCount;
        public string nextTip;
        public EnvType env;
        public int scoreTarget;
        public float stageRate;
    }

    [System.Serializable]
    public class TransInfo
    {
        public Vector3 pos;
        public Quaternion rotat;
    }

    [System.Serializable]
    public class RankInfo
    {
        public int rankIndex;
        public string headImage;
        public string nickName;
        public int rankScore;
        public string rankBg;
    }
    [System.Serializable]
    public class TaskInfo
    {
        public int taskId;
        public string taskText;
        public string heartImage;
        public string hookImage;
        public string taskBg;
        public int target;
        public TaskType taskType;
        public int heartReward;
        public LimitType limitType;

        /// <summary>
        /// Two TaskInfo objects are equal when their taskIds match, whatever their text, images or
        /// rewards. A null argument or one that is not a TaskInfo is never equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            TaskInfo t = obj as TaskInfo;
            return t != null && this.taskId == t.taskId;
        }

        /// <summary>
        /// The hash depends only on taskId so that it agrees with Equals. This lets hash sets and
        /// dictionaries treat tasks with the same id as duplicates.
        /// </summary>
        public override int GetHashCode()
        {
            return 1932594281 + taskId.GetHashCode();
        }
    }

    [System.Serializable]
    public class UpgradeInfo
    {
        public UpgradeType type;
        public BaseUpgrade upgrade;
        public ToggleSelect toggle;
    }

    [System.Serializable]
    public class PeriodInfo
    {
        public PeriodType type;
        public BasePeriod period;
    }

    [System.Serializable]
    public class HeroInfo
    {
        public int id;
        public string name;
        public string tex;
        public string prefab;
        public int price;
    }

    [System.Serializable]
    public class StageInfo
    {
        public int index;
        public EnvType env;
        public int plate;
        public List<float> dis;
        public List<StageType> stageTypes;
    }
}
