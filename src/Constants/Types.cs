/*
 * Shared enumerations for game state: camera views, map environments and farms (both ending in
 * None), a bar display state, tutorial guide steps with explicit numbers, pet growth stages and
 * limit models. The order of EnvType matters: MapLayer casts a map index from 0 to 2 to EnvType
 * and indexes its items array with the result.
 */
using UnityEngine;

namespace Constants
{
    #region CameraType

    //摄像机的类型
    public enum CameraType
    {
        CameraBoat,
        CameraGlobal,
        CameraFarm_1,
        CameraFarm_2,
        CameraFarm_3,
        CameraArk,
    }
    #endregion

    #region EnvType

   /// <summary>
   /// Snow, Desert and Oasis are 0, 1 and 2, matching the map list's top, middle and bottom scroll
   /// stops at 1, 0.5 and 0.
   /// </summary>
   public enum EnvType
    {
        EnvSnow,
        EnvDesert,
        EnvOasis,
        None
    }

    #endregion

    #region FarmType
    public enum FarmType
    {
        FarmSnow,
        FarmDesert,
        FarmOasis,
        None
    }
    #endregion

    #region Btn
    public enum BarState
    {
        Normal,
        Bokeh,
        None
    }
    #endregion

    #region Guide
    /// <summary>
    /// SignLayer checks completeGuids for SetOut_0 to decide whether its bottom buttons appear.
    /// </summary>
    public enum GuideId
    {
        None = 0,   //空引导，不显示任何引导
        SetOut_0 = 1, //开始启程
        SetPlate = 2, //放碟子
        Auxiliy = 3,  //物品引导
        SavePet = 4,   //第一次放动物
        OpenDoor = 5, //移除舱门
        OpenDoor2 = 6, //移除舱门2
        FarmPoint = 7, //农场指引
        UpgradeFarm = 8, //升繁殖星级
        PetPoint = 9,  //点击动物显示动物介绍引导
        UpgradePet = 10, //升繁殖星级2
        UpgradePet_1 = 11, //升繁殖星级3
        RidePet = 12, //骑乘引导
        SetOut_1 = 13, //开始启程
    }
    #endregion

    #region PetPeriodType
    public enum PeriodType
    {
        Childhood,
        Growing,
        Mature
    }

    #region LimitType
    public enum LimitType
    {
        EnduringModel,
        DailyModel
    }
    #endregion
    #endregion


 
}
