/*
 * Drives the ark upgrade panel. OnRefresh looks up the config entry for the current ark level,
 * fills the name, tip, cost and ticket labels, and switches the camera to the ark view.
 * OnBtnListener takes that entry's heart cost, broadcasts the new heart total, has ArkMgr raise
 * the level and refreshes so the labels show the next level.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ArkUpgrade : BaseUpgrade
{
    [SerializeField, Header("方舟名称")]
    private Text arkName;
    [SerializeField, Header("方舟提示语")]
    private Text arkTip;
    [SerializeField, Header("方舟升级消耗爱心数量")]
    private Text arkUpHeart;
    [SerializeField, Header("方舟收取门票数")]
    private Text arkTicket;

    /// <summary>
    /// Config for the current ark level, set by OnRefresh. OnBtnListener reads its cost, so
    /// OnRefresh must run before the button is used.
    /// </summary>
    private Constants.ArkInfo arkInfo;

    public override void OnRefresh()
    {
        base.OnRefresh();
        arkInfo = MonoSingleton<ConfigManager>.Instance.arkConfig.GetArkInfo(AppData.Instance.arkLv);
        arkName.text = arkInfo.name;
        arkTip.text = arkInfo.arkTip;
        arkUpHeart.text = "升级方舟  " + arkInfo.arkUpHeart;
        arkTicket.text = "+" + arkInfo.arkTicket;
        MonoSingleton<MainCamera>.Instance.ChangeCamera(Constants.CameraType.CameraArk);
    }

    public void OnBtnListener()
    {
        MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundBtn);
        // At the top ark level there is no next level to pay for, so no hearts are taken.
        if (AppData.Instance.heartCount >= arkInfo.arkUpHeart && AppData.Instance.arkLv < MonoSingleton<ArkMgr>.Instance.arkItems.Count - 1)
        {
            AppData.Instance.heartCount -= arkInfo.arkUpHeart;
            MonoSingleton<EventCenter>.Instance.TriggerEvent(EventCenter.EventKey.HeartUp, AppData.Instance.heartCount);

            MonoSingleton<ArkMgr>.Instance.ArkLevelUp();
            OnRefresh();
        }
        else
        {
            Debug.Log("爱心不足，无法升级方舟");
            return;
        }
    }
}
