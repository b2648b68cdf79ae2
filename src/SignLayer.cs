/*
 * The title layer shown after the splash. Each OnShow sets the red dot animation from isNewHero,
 * starts the main music, opens the daily dialog when the stored day differs from today's, slides
 * the logo away, shows the heart total and subscribes to HeartAnim and HeartUp; OnHide
 * unsubscribes both. Buttons route by GameObject name to other layers and dialogs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Constants;
using DG.Tweening;
using UnityEngine.UI;


public class SignLayer : BaseLayer
{
    [SerializeField, Header("爱心动画")]
    Animation heartAnim;

    [SerializeField]
    GameObject heartPrefab;

    [SerializeField]
    GameObject logoObj;

    [SerializeField]
    GameObject lockImg;
    Coroutine lockCoroutine;

    [SerializeField]
    Text heartCount;

    [SerializeField]
    GameObject redDot;

    [SerializeField]
    GameObject[] bottomRoots;

    protected override void Start()
    {
        base.Start();
    }

    private void Update()
    {
    }

    public override void OnShow(object[] objs)
    {
        base.OnShow(objs);

        if (AppData.Instance.isNewHero)
            redDot.GetComponent<Animator>().Play("RedDot_Scale");
        else
            redDot.GetComponent<Animator>().Play("RedDot_Idle");

        SoundManager.Instance.Play(SoundId.SoundMain, true);

        // Only the day of the month is compared with Utils.today, so the dialog opens whenever the
        // two differ.
        if (AppData.Instance.lastDailyDay != Utils.today.Day)
        {
            UIMgr.Instance.ShowDlg(Enums.DlgId.DlgDaily);
        }

        // After a 3 second delay the logo moves up to local y 500 over half a second and is then
        // deactivated, so later shows skip this while it stays inactive.
        if (logoObj.activeSelf)
            logoObj.transform.DOLocalMoveY(500, 0.5f).SetDelay(3f).OnComplete(() => logoObj.SetActive(false));

        heartCount.text = AppData.Instance.heartCount.ToString();
        // Until the first set-out guide is complete, every bottom button root is hidden.
        if (!AppData.Instance.completeGuids.Contains(GuideId.SetOut_0))
        {
            foreach (var bottom in bottomRoots)
            {
                bottom.SetActive(false);
            }
        }else
        {
            foreach (var bottom in bottomRoots)
            {
                bottom.SetActive(true);
                
            }
        }

        EventCenter.Instance.AddEvent(EventCenter.EventKey.HeartAnim, HeartAnim);
        EventCenter.Instance.AddEvent(EventCenter.EventKey.HeartUp, HeartUp);
    }

    public void HeartUp(object obj)
    {
        // The event argument must be non-null; its text becomes the shown count.
        heartCount.text = obj.ToString();
    }

    public void HeartAnim(object obj)
    {
        StartCoroutine(HeartAnimPlay());
    }
    IEnumerator HeartAnimPlay()
    {
        // The heart plays for 1.7 seconds before the sound and count update, so the total changes
        // as the animation ends, read from AppData rather than from the event.
        heartPrefab.SetActive(true);
        heartAnim.Play("AddDiamondAnim");

        yield return new WaitForSeconds(1.7f);
        SoundManager.Instance.Play(SoundId.SoundPetCoin);
        heartPrefab.SetActive(false);
        heartCount.text = AppData.Instance.heartCount.ToString();
        yield return null;
    }
    public void OnBtnLisitener(GameObject obj)
    {
        SoundManager.Instance.Play(SoundId.SoundBtn);
        // A button whose name matches no case does nothing beyond the click sound.
        switch (obj.name)
        {
            case "SignBtn":
                // The camera switches to the boat view before the main layer opens.
                MainCamera.Instance.ChangeCamera(Constants.CameraType.CameraBoat);
                UIMgr.Instance.ShowLayer(Enums.LayerId.LayerMain);
                break;
            case "SetBtn":
                UIMgr.Instance.ShowDlg(Enums.DlgId.DlgSet);
                break;
            case "ExitBtn":
                UIMgr.Instance.ShowDlg(Enums.DlgId.DlgExit);
                break;
            case "RankBtn":
                UIMgr.Instance.ShowDlg(Enums.DlgId.DlgTip, "排行榜暂未开, 敬请期待");
                break;
            case "RoleBtn":
                UIMgr.Instance.ShowLayer(Enums.LayerId.LayerHero, 0);
                break;
            case "DailyBtn":
                UIMgr.Instance.ShowDlg(Enums.DlgId.DlgDaily);
                break;
            case "HeartBtn":
                UIMgr.Instance.ShowDlg(Enums.DlgId.DlgCoin);
                break;
            default:
                break;
        }
    }


    IEnumerator LockImgTip()
    {
        if (lockCoroutine != null)
            StopCoroutine(lockCoroutine);
        yield return new WaitForSeconds(1f);

        lockImg.SetActive(false);
        yield return null;
    }

    public override void OnHide()
    {
        base.OnHide();

        lockCoroutine = null;
        heartPrefab.SetActive(false);

        EventCenter.Instance.DelEvent(EventCenter.EventKey.HeartAnim, HeartAnim);
        EventCenter.Instance.DelEvent(EventCenter.EventKey.HeartUp, HeartUp);
    }
}
