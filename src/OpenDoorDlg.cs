/*
 * Open-door dialog that prices the visitors on board. OnShow multiplies the current cruise visitor
 * count by a per-visitor bonus from the ark level plus all farm and pet tickets, and shows both
 * figures. Watching an ad doubles the shown amount. Opening the door starts the cruise, stores the
 * current time, moves the total into DynamicData and, after a short animation, adds it to
 * heartCount.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OpenDoorDlg : BaseDlg
{
    [SerializeField]
    [Header("爱心人士")]
    private Text heartPeopleCount;
    [SerializeField]
    [Header("爱心加成")]
    private Text heartTicket;
    [SerializeField]
    [Header("门票数")]
    private Text openDoorTicket;
    /// <summary>
    /// Undoubled total set by OnShow; ShowHeart doubles it in place when isDouble is set.
    /// </summary>
    private int tickets = 0;
    [SerializeField]
    private GameObject fireworks;
    private bool isDouble;
    [SerializeField]
    private GameObject heartPrefab;
    [SerializeField]
    private Animation heartAnim;
    /// <summary>
    /// 爱心数
    /// </summary>
    [SerializeField]
    private Text heartCount;

    public void OnBtnListener(GameObject obj)
    {
        MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundBtn);
        switch (obj.name)
        {
            case "MovieBtn":
                MonoSingleton<SDKManager>.Instance.ShowAdUnity(SDKManager.VIDEO, SDKManager.AdID.AdDoubleVisitor, result =>
                {
                    if (result)
                    {
                        isDouble = true;
                        // Only the label changes here; the doubling itself happens in ShowHeart.
                        // With tickets at 60, the label reads 120.
                        openDoorTicket.text = "开门迎客+" + tickets * 2;
                    }
                });
                break;
            case "OpenDoorBtn":
                GetComponent<Animator>().Play("Hide");
                MonoSingleton<CruiseMgr>.Instance.ShowCruise();
                AppData.Instance.totalTime = Utils.DateTimeToSeconds(System.DateTime.Now);
                AppData.Instance.SaveData();
                // HeartAnimPlay reads tempTickets only after 1.7 seconds, so ShowHeart, called
                // right after this, has already set it.
                StartCoroutine(HeartAnimPlay());
                ShowHeart();
                // Reset after ShowHeart so the next showing starts undoubled.
                isDouble = false;
                break;
            default:
                break;
        }
    }
    System.Collections.IEnumerator HeartAnimPlay()
    {
        heartPrefab.SetActive(true);
        heartAnim.Play("AddDiamondAnim");
        yield return new WaitForSeconds(1.7f);
        MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundPetCoin);
        // The pending amount is paid once and zeroed, so it is not added twice.
        AppData.Instance.heartCount += DynamicData.Instance.tempTickets;
        DynamicData.Instance.tempTickets = 0;
        heartPrefab.SetActive(false);
        heartCount.text = AppData.Instance.heartCount.ToString();
        yield return null;
    }

    private void ShowHeart()
    {
        tickets *= isDouble ? 2 : 1;
        DynamicData.Instance.tempTickets = tickets;
    }

    public void PlayEffectOpen()
    {
        fireworks.SetActive(true);
    }

    public override void OnShow(object objs)
    {
        base.OnShow(objs);
        fireworks.SetActive(false);
        heartPeopleCount.text = "X" + CruiseMgr.Instance.nowVisiters.Count;
        // With 5 visitors and a per-visitor sum of 12, tickets is 5 * 12 = 60.
        tickets = CruiseMgr.Instance.nowVisiters.Count * (ConfigManager.Instance.arkConfig.GetArkInfo(AppData.Instance.arkLv).arkTicket + FarmMgr.Instance.GetAllFarmTicket() + FarmMgr.Instance.GetAllPetTicket());
        heartCount.text = AppData.Instance.heartCount.ToString();
        heartTicket.text = "+" + (ConfigManager.Instance.arkConfig.GetArkInfo(AppData.Instance.arkLv).arkTicket + FarmMgr.Instance.GetAllFarmTicket() + FarmMgr.Instance.GetAllPetTicket());
        openDoorTicket.text = "+" + tickets;
    }

    public override void OnHide()
    {
        base.OnHide();
        fireworks.SetActive(false);
    }
}
