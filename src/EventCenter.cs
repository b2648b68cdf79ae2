using System;
using System.Collections.Generic;

public class EventCenter : MonoSingleton<EventCenter>
{
    public enum EventKey
    {
        /// <summary>
        /// 环境切换
        /// </summary>
        ChangeEnv,

        /// <summary>
        /// 英雄死亡
        /// </summary>
        HeroDie,

        /// <summary>
        /// 英雄复活
        /// </summary>
        HeroRelive,

        /// <summary>
        /// 英雄选择
        /// </summary>
        HeroSelect,

        /// <summary>
        /// 宝箱刷新
        /// </summary>
        ChestRefresh,

        /// <summary>
        /// 心的加成
        /// </summary>
        HeartUp,

        /// <summary>
        /// 加心动效
        /// </summary>
        HeartAnim,

        /// <summary>
        /// 游戏界面加心
        /// </summary>
        MainHeartAnim,

        /// <summary>
        /// 播放放置特效
        /// </summary>
        SetPlate,

        /// <summary>
        /// 重置主界面
        /// </summary>
        Auxiliy,

        /// <summary>
        /// 升级心岛
        /// </summary>
        FarmUp,

        /// <summary>
        /// 升级心岛
        /// </summary>
        UpgradeFarm,

        /// <summary>
        /// 屠龙的条件进度
        /// </summary>
        PetPoint,

        /// <summary>
        /// 升级屠龙
        /// </summary>
        UpgradePet,

        /// <summary>
        /// 升级屠龙
        /// </summary>
        UpgradePet_1,

        /// <summary>
        /// 吧唧升级后驾驶屠龙
        /// </summary>
        RidePet,

        /// <summary>
        /// 主界面出海
        /// </summary>
        SetOut_1,

        /// <summary>
        /// 硬币缩放
        /// </summary>
        CoinScale,

        /// <summary>
        /// 硬币待机
        /// </summary>
        CoinIdle,

        OpenDoor

    }

    /// <summary>
    /// Holds one multicast delegate per key. A key is present only while it has at least one
    /// listener.
    /// </summary>
    private Dictionary<EventKey, Action<object>> eventDic = new Dictionary<EventKey, Action<object>>();

    /// <summary>
    /// Adding the same handler twice registers it twice, and it then runs twice per trigger.
    /// </summary>
    public void AddEvent(EventKey key, Action<object> action)
    {
        if (eventDic.ContainsKey(key))
        {
            eventDic[key] += action;
        }
        else
        {
            eventDic[key] = action;
        }
    }

    /// <summary>
    /// Removing a handler that was never added changes nothing. Subtraction drops the last matching
    /// occurrence.
    /// </summary>
    public void DelEvent(EventKey key, Action<object> action)
    {
        if (eventDic.ContainsKey(key))
        {
            eventDic[key] -= action;
            // Dropping the empty key keeps ContainsKey meaning that the key has listeners.
            if (eventDic[key] == null)
            {
                eventDic.Remove(key);
            }
        }
    }

    /// <summary>
    /// obj is passed through unchanged, and each listener casts it itself. Handlers run in the
    /// order added. An exception in one handler stops the ones after it.
    /// </summary>
    public void TriggerEvent(EventKey key, object obj = null)
    {
        if (eventDic.ContainsKey(key))
        {
            eventDic[key](obj);
        }
    }
}
