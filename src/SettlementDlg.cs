/*
 * Runs the end-of-game results screen. OnShow shows the scores and earned pet coins, decides
 * whether the open-door button appears and starts a looping watcher on the chest animation.
 * Watching a reward video plays that animation; each time it finishes, the watcher starts the coin
 * animation and adds 300 to heartCount. The restart and open-door paths reload MainScene
 * asynchronously, then set up the camera, music and next layer or dialog before hiding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class SettlementDlg : BaseDlg
{
    [SerializeField]
    [Header("最佳分数")]
    Text bestScore;
    [SerializeField]
    [Header("当前分数")]
    Text curScore;
    [SerializeField]
    Text petCoin;
    [SerializeField]
    [Header("宝箱动画")]
    Animation boxAnim;

    [SerializeField]
    GameObject chestPanel;
    [SerializeField]
    GameObject topCenter;
    [SerializeField]
    GameObject bgCenter;
    [SerializeField]
    GameObject bottom;

    [SerializeField]
    [Header("金币动画")]
    Animation coinAnim;

    [SerializeField]
    GameObject coinPoint;
    [SerializeField]
    GameObject chest;
    [SerializeField]
    GameObject openDoor;

    /// <summary>
    /// Handle of the chest watcher; it is cleared only when a non-looping watch ends.
    /// </summary>
    Coroutine animCoroutine;
    bool isPause;
    float openDoorTime;

    public void OnBtnListener(GameObject obj)
    {
        switch (obj.name)
        {
            case "BgCenterImage":
                // With ads off, tapping the chest area does nothing.
                if (AppSetting.Instance.isAd)
                {
                    SoundManager.Instance.Play(Constants.SoundId.SoundBtn);
                    SDKManager.Instance.ShowAdUnity(SDKManager.VIDEO, SDKManager.AdID.AdHeroReward, (bool result) =>
                    {
                        if (result)
                        {
                            chestPanel.SetActive(true);
                            // Playing ShowNewAnim is what the looping AnimListener waits for; the
                            // animation's end triggers the reward.
                            boxAnim.Play("ShowNewAnim");
                            SoundManager.Instance.Play(Constants.SoundId.SoundChest);
                        }
                    });
                }
                break;
            case "ReStartBtn":
                SoundManager.Instance.Play(Constants.SoundId.SoundBtn);
                StartCoroutine(ReturnBoat());
                break;
            case "OpenDoorBtn":
                UIMgr.Instance.GetLayer(Enums.LayerId.LayerGame).OnHide();
                SoundManager.Instance.Play(Constants.SoundId.SoundBtn);
                transform.GetComponent<Animator>().Play("Hide");
                break;

        }
    }

    public void ReturnBoatOpenDoor()
    {
        StartCoroutine(ReturnOpenDoor());
    }

    public IEnumerator ReturnOpenDoor()
    {
        yield return null;

        // The scene-dependent calls below wait until MainScene has finished loading.
        yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("MainScene");
        yield return null;
        
        MainCamera.Instance.ChangeCamera(Constants.CameraType.CameraBoat);
        yield return new WaitForSeconds(1.0f);
        MainCamera.Instance.SetOpenDoorCamera();
        yield return new WaitForSeconds(1.0f);
        SoundManager.Instance.Stop(Constants.SoundId.SoundMain);
        // The open-door track plays once, and its completion callback restarts the main music on a
        // loop.
        SoundManager.Instance.Play(Constants.SoundId.SoundBgOpenDoor, false, () =>
        {
            SoundManager.Instance.Play(Constants.SoundId.SoundMain, true);
        });
        UIMgr.Instance.ShowDlg(Enums.DlgId.DlgTicket);
        FarmMgr.Instance.OpenDoorCoinAnim();
        OnHide();
    }

    public IEnumerator ReturnBoat()
    {
        yield return null;

        yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("MainScene");
        yield return null;

        OnHide();
        UIMgr.Instance.ShowLayer(Enums.LayerId.LayerMain);
        SoundManager.Instance.Play(Constants.SoundId.SoundMain, true);
        MainCamera.Instance.ChangeCamera(Constants.CameraType.CameraBoat);
    }

    public IEnumerator ReStartGame()
    {
        yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("GameScene");
        yield return null;
        OnHide();
        UIMgr.Instance.ShowLayer(Enums.LayerId.LayerGame);
        
    }

    public override void OnShow(object param)
    {
        transform.GetComponent<Animator>().Play("Show");
        base.OnShow(param);
        AppData.Instance.tempSpan = Utils.SecondsToDateTime(AppData.Instance.lastOutTime) - Utils.SecondsToDateTime(AppData.Instance.totalTime);
        // openDoorTime is tempTime minus the span between totalTime and lastOutTime, truncated to
        // whole seconds: a tempTime of 600 and a 700-second span give -100, so the door shows if
        // the OpenDoor guide is complete.
        openDoorTime = (int)(AppData.Instance.tempTime - AppData.Instance.tempSpan.TotalSeconds);
        if (openDoorTime < 0 && AppData.Instance.completeGuids.Contains(Constants.GuideId.OpenDoor))
            openDoor.SetActive(true);
        else
            openDoor.SetActive(false);
        SDKManager.Instance.ShowAdUnity(SDKManager.INTERSTITIAL,SDKManager.AdID.AdGameResult);
        (UIMgr.Instance.GetDlg(Enums.DlgId.DlgTaskTip) as TaskTipDlg).OnHide();
        // Looping watcher: the coin reward runs each time the chest animation ends, not just the
        // first time.
        animCoroutine = StartCoroutine(AnimListener(boxAnim, "ShowNewAnim", BoxAnimCallback, true));
        OnRefresh();
    }

    public void BoxAnimCallback()
    {
        StartCoroutine(HeartAnimPlay());
    }

    IEnumerator HeartAnimPlay()
    {
        coinPoint.SetActive(true);
        coinAnim.Play("AddDiamondAnim");
        yield return new WaitForSeconds(2);
        coinPoint.SetActive(false);
        chestPanel.SetActive(false);
        // The 300 is added only after the two-second coin animation, and HeartUp then carries the
        // new total.
        AppData.Instance.heartCount += 300;
        EventCenter.Instance.TriggerEvent(EventCenter.EventKey.HeartUp, AppData.Instance.heartCount);
        yield return null;
    }

    public IEnumerator AnimListener(Animation anim, string animName, System.Action act = null , bool isLoop = false)
    {
        bool isPlaying = false;
        while (true)
        {
            yield return null;

            // Polls once per frame. The callback fires on the first frame the animation is no
            // longer playing after it was seen playing, so an animation that never starts never
            // fires it.
            if (anim.IsPlaying(animName))
            {
                isPlaying = true;
                continue;
            }

            if (isPlaying)
            {
                act?.Invoke();
                if (isLoop)
                {
                    // Resetting isPlaying re-arms the watch for the next play.
                    isPlaying = false;
                }
                else
                {
                    break;
                }
            }
        }
        animCoroutine = null;
    }

    public override void OnRefresh()
    {
        // The score texts are written before the base refresh runs.
        RefreshIntegral();
        base.OnRefresh();
    }

    public void RefreshIntegral()
    {
        curScore.text = "分数：" + DynamicData.Instance.score;
        bestScore.text = "最佳：" + AppData.Instance.maxScore;
        petCoin.text = "+" + DynamicData.Instance.petCoin;
    }
}
