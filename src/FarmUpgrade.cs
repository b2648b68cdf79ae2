/*
 * Drives the home (farm) build and upgrade panel for one of homes 1 to 3, held in farmId.
 * OnRefresh reads that home's saved level from AppData, loads the config entry for it into
 * farmInfo, rebuilds the labels and the list of per-level tips, shows the build button or the
 * upgrade area depending on whether the home is built, and points the camera at it. OnBtnListener
 * dispatches on the clicked button's name. Build and upgrade spend the heartUp cost of the cached
 * farmInfo, update AppData and FarmMgr, move the selection marker and refresh. The arrow buttons
 * step farmId around the three homes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class FarmUpgrade : BaseUpgrade
{
    [SerializeField, Header("家园名称")]
    private Text nameText;
    [SerializeField, Header("家园提示语")]
    private Text tipText;
    [SerializeField, Header("家园升级消耗爱心数量")]
    private Text farmUpHeart;
    [SerializeField, Header("拯救宠物数量")]
    private Text petSaveCount;
    [SerializeField, Header("家园收取爱心门票数")]
    private Text heartText;
    [SerializeField, Header("升级按钮区域")]
    private GameObject upgragePoint;
    [SerializeField, Header("建造按钮")]
    private GameObject buildBtn;
    [SerializeField]
    private Button upFarmBtn;
    [SerializeField, Header("建造按钮")]
    private GameObject lvTipPoint;
    [SerializeField, Header("建造需要金币")]
    private Text buildCoin;
    [SerializeField]
    private GameObject img;

    private Constants.FarmInfo farmInfo;
    /// <summary>
    /// Home id in 1 to 3. FarmMgr.farms is indexed by farmId - 1, so home 2 is farms[1].
    /// </summary>
    private int farmId = 2;
    [SerializeField]
    private FarmSkillItem skillItem;
    /// <summary>
    /// Pool of level-tip rows cloned from skillItem under its parent. Rows are created only the
    /// first time they are needed and reused on later refreshes.
    /// </summary>
    private List<FarmSkillItem> farmSkillItems = new List<FarmSkillItem>();

    public override void OnRefresh()
    {
        // Closes the level-tip view so each refresh starts on the upgrade area.
        lvTipPoint.SetActive(false);
        base.OnRefresh();
        Constants.FarmData farmData = AppData.Instance.GetFarmData(farmId);
        // At or above the max level the upgrade button stays visible but cannot be clicked.
        if (farmData.lv >= Macros.FarmMaxLevel)
        {
            upFarmBtn.interactable = false;
        }
        else
        {
            upFarmBtn.interactable = true;
        }
        // Entry for the home's current level. Both build and upgrade charge its heartUp, and it
        // stays cached until the next refresh.
        farmInfo = MonoSingleton<ConfigManager>.Instance.farmConfig.GetFarmInfo(farmData.id, farmData.lv);
        nameText.text = farmInfo.name;
        heartText.text = farmInfo.heart.ToString();
        tipText.text = farmInfo.nextTip;
        farmUpHeart.text ="升级  "+ farmInfo.heartUp.ToString();

        // One row per level from 0 to FarmMaxLevel - 1, each showing that level's nextTip. With a
        // max of 5, the first refresh clones 5 rows and later refreshes only rewrite their text.
        for (int i = 0; i < Macros.FarmMaxLevel; i++)
        {
            if (farmSkillItems.Count > i)
            {
                farmSkillItems[i].OnShow(MonoSingleton<ConfigManager>.Instance.farmConfig.GetFarmInfo(farmData.id, i).nextTip);
                farmSkillItems[i].gameObject.SetActive(true);
            }
            else
            {
                FarmSkillItem farmSkillItem = Instantiate(skillItem, skillItem.transform.parent);
                farmSkillItem.OnShow(MonoSingleton<ConfigManager>.Instance.farmConfig.GetFarmInfo(farmData.id, i).nextTip);
                farmSkillItems.Add(farmSkillItem);
                farmSkillItem.gameObject.SetActive(true);
            }
        }

        // The build button and the upgrade area are shown on opposite values of IsBuild, so only
        // one of them is visible.
        buildBtn.SetActive(!AppData.Instance.IsBuild(farmId));
        buildCoin.text = "建造  " + farmInfo.heartUp;
        upgragePoint.SetActive(AppData.Instance.IsBuild(farmId));

        // Saved pet count over the configured total, for example "3/10" followed by the label
        // text.
        petSaveCount.text = AppData.Instance.petDatas.Count.ToString() + "/" + MonoSingleton<ConfigManager>.Instance.petConfig.petCount + "已拯救";

        MonoSingleton<MainCamera>.Instance.LookFarm(farmId);
    }

    /// <summary>
    /// _param must be a boxed int home id, or the cast throws InvalidCastException.
    /// </summary>
    public override void SetParam(object _param)
    {
        base.SetParam(_param);
        farmId = (int)_param;
        OnRefresh();
    }

    /// <summary>
    /// The switch matches the clicked GameObject's name, so scene button names must equal these
    /// case strings exactly.
    /// </summary>
    public void OnBtnListener(GameObject btn)
    {
        MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundBtn);
        switch (btn.name)
        {
            case "BuildFarmBtn":
                if (AppData.Instance.heartCount >= farmInfo.heartUp)
                {
                    // The new total is broadcast through HeartUp so heart labels such as
                    // HeroLayer's update.
                    AppData.Instance.heartCount -= farmInfo.heartUp;
                    MonoSingleton<EventCenter>.Instance.TriggerEvent(EventCenter.EventKey.HeartUp, AppData.Instance.heartCount);
                    btn.SetActive(false);
                    upgragePoint.SetActive(true);
                    Debug.Log("BuildFarmBtn:..........."+ AppData.Instance.heartCount);
                    // Marks the home as built in AppData before FarmMgr rebuilds it, so the
                    // refresh below sees IsBuild true and keeps the build button hidden.
                    AppData.Instance.BuildFarm(farmId);
                    MonoSingleton<FarmMgr>.Instance.UpgradeFram(farmId);

                    MonoSingleton<MainCamera>.Instance.LookFarm(farmId);
                    // Marker loop: only farms[farmId - 1] shows its selectFarm renderer. For
                    // farmId 3, index 2 is on and the others are off.
                    for (int i = 0; i < MonoSingleton<FarmMgr>.Instance.farms.Count; i++)
                    {
                        if (i == farmId - 1)
                        {
                            MonoSingleton<FarmMgr>.Instance.farms[i].selectFarm.GetComponent<MeshRenderer>().enabled = true;
                        }
                        else
                        {
                            MonoSingleton<FarmMgr>.Instance.farms[i].selectFarm.GetComponent<MeshRenderer>().enabled = false;
                        }
                    }

                    OnRefresh();

                    MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgUpSuccess, "Farm");
                    img.GetComponent<Animator>().Play("UpSuccessed");
                }
                else
                {
                    Debug.Log("爱心不足，无法建造");
                    // Returning here also skips the guide check below.
                    MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgTip, "金币不足，无法建造");
                    return;
                }
                // Fires the guide step only when the UpgradeFarm guide is done and the PetPoint
                // guide is not yet done.
                if (AppData.Instance.completeGuids.Contains(Constants.GuideId.UpgradeFarm) && !AppData.Instance.completeGuids.Contains(Constants.GuideId.PetPoint))
                {
                    MonoSingleton<EventCenter>.Instance.TriggerEvent(EventCenter.EventKey.UpgradePet, Constants.GuideId.UpgradeFarm);
                }
                break;
            case "UpgrageFarmBtn":
                Debug.Log("升级方舟..." + AppData.Instance.heartCount);
                if (AppData.Instance.heartCount >= farmInfo.heartUp)
                {
                    // Hearts are spent, and the success dialog shown, only when AppData.FarmUpgrade
                    // raises the level.
                    if (AppData.Instance.FarmUpgrade(farmId))
                    {
                        // The cost is the heartUp of the level before the upgrade, because
                        // farmInfo is reloaded only by the OnRefresh below.
                        AppData.Instance.heartCount -= farmInfo.heartUp;
                        MonoSingleton<EventCenter>.Instance.TriggerEvent(EventCenter.EventKey.HeartUp, AppData.Instance.heartCount);
                        // FarmMgr rebuilds this home's object for the new level, then RefreshFarm
                        // updates the homes.
                        MonoSingleton<FarmMgr>.Instance.UpgradeFram(farmId);
                        MonoSingleton<FarmMgr>.Instance.RefreshFarm();
                        for (int i = 0; i < MonoSingleton<FarmMgr>.Instance.farms.Count; i++)
                        {
                            if (i == farmId - 1)
                            {
                                MonoSingleton<FarmMgr>.Instance.farms[i].selectFarm.GetComponent<MeshRenderer>().enabled = true;
                            }
                            else
                            {
                                MonoSingleton<FarmMgr>.Instance.farms[i].selectFarm.GetComponent<MeshRenderer>().enabled = false;
                            }
                        }
                    
                        // Reloads farmInfo for the new level, so the next click charges the new
                        // price.
                        OnRefresh();

                        MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgUpSuccess, "Farm");
                        img.GetComponent<Animator>().Play("UpSuccessed");
                    }
                }
                else
                {
                    Debug.Log("爱心不足，无法升级");
                    MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgTip, "金币不足，无法升级");
                    return;
                }
                break;
            // Toggles between the per-level tip list and the upgrade area. LvBackBtn reverses it.
            case "LvBtn":
                upgragePoint.SetActive(false);
                lvTipPoint.SetActive(true);
                break;
            case "LvBackBtn":
                lvTipPoint.SetActive(false);
                upgragePoint.SetActive(true);
                break;
            // Closes the tip view first, whether or not the move succeeds.
            case "FarmLeftBtn":
                lvTipPoint.SetActive(false);
                upgragePoint.SetActive(true);
                // Skips navigation when there is no FarmMgr instance.
                if (MonoSingleton<FarmMgr>.Instance)
                {
                    // Moving left wraps from home 1 to home 3. If that home has no farm object,
                    // the id is stepped back, wrapping from 3 to 1, and nothing else changes.
                    farmId--;
                    // For example, farmId 1 becomes 0 and wraps to 3. If GetFarm(3) is null, it
                    // returns to 1.
                    if (farmId < 1)
                    {
                        farmId = 3;
                    }
                    BaseFarm baseFarm = MonoSingleton<FarmMgr>.Instance.GetFarm(farmId);
                    if (baseFarm != null)
                    {
                        Debug.Log("farmId:" + farmId);
                        for (int i = 0; i <MonoSingleton<FarmMgr>.Instance.farms.Count; i++)
                        {
                            if (i == farmId - 1)
                            {
                                MonoSingleton<FarmMgr>.Instance.farms[i].selectFarm.GetComponent<MeshRenderer>().enabled = true;
                            }
                            else
                            {
                                MonoSingleton<FarmMgr>.Instance.farms[i].selectFarm.GetComponent<MeshRenderer>().enabled = false;
                            }
                        }
                        
                        // OnRefresh also calls LookFarm, so the camera follows the new home.
                        OnRefresh();
                    }
                    else
                    {
                        farmId++;
                        if (farmId > 3)
                        {
                            farmId = 1;
                        }
                    }                    
                }
                break;
            case "FarmRightBtn":
                lvTipPoint.SetActive(false);
                upgragePoint.SetActive(true);
                Debug.Log(farmId + "...0.0...");
                if (MonoSingleton<FarmMgr>.Instance)
                {
                    // Moving right wraps from home 3 to home 1, and the id is undone, wrapping from
                    // 1 to 3, if GetFarm finds no farm for it.
                    farmId++;
                    if (farmId > 3)
                    {
                        farmId = 1;
                    }
                    // From 3, the id wraps to 1. If GetFarm(1) is null, the undo below gives 0 and
                    // wraps back to 3.
                    BaseFarm baseFarm = MonoSingleton<FarmMgr>.Instance.GetFarm(farmId);
                    if (baseFarm != null)
                    {
                        Debug.Log("farmId:" + farmId);
                        MonoSingleton<MainCamera>.Instance.LookFarm(farmId);
                        for (int i = 0; i < MonoSingleton<FarmMgr>.Instance.farms.Count; i++)
                        {
                            if (i == farmId - 1)
                            {
                                MonoSingleton<FarmMgr>.Instance.farms[i].selectFarm.GetComponent<MeshRenderer>().enabled = true;
                            }
                            else
                            {
                                MonoSingleton<FarmMgr>.Instance.farms[i].selectFarm.GetComponent<MeshRenderer>().enabled = false;
                            }
                        }
                       
                        OnRefresh();
                    }
                    else
                    {
                        farmId--;
                        if (farmId < 1)
                        {
                            farmId = 3;
                        }
                    }
                }
                break;
            default:
                break;
        }
    }
}
