/*
 * Runs the revive offer after a game ends. OnShow hides the game-layer aids, shows the scores,
 * prices the coin revive from the revive count and starts a countdown. Reviving by reward video or
 * by spending heartCount increments the revive count, restores the aids and revives the hero.
 * Skipping, or letting the countdown run out, hides the dialog and opens settlement.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class ReliveDlg : BaseDlg 
{
    [SerializeField]
    Text timeBack;
    [SerializeField]
    Image redBg;

    [SerializeField]
    [Header("最佳分数")]
    Text bestScore;
    [SerializeField]
    [Header("当前分数")]
    Text curScore;

    [Header("视频复活")]
    public GameObject videoRelive;
    [Header("金币复活")]
    public GameObject coinRelive;
    [SerializeField]
    Text reliveLable;
    [SerializeField]
    Text rateTip;

    /// <summary>
    /// Price of the coin revive; set in OnShow, then checked and deducted in the coin button case.
    /// </summary>
    int reliveCoin;


    [Header("界面倒计时")]
    public float timer = 9f;

    public override void OnShow(object objs)
    {
        base.OnShow(objs);
        (UIMgr.Instance.GetLayer(Enums.LayerId.LayerGame) as GameLayer).HideAuxiliary();
        (UIMgr.Instance.GetLayer(Enums.LayerId.LayerGame) as GameLayer).HideAuxBtn();
        bestScore.text = "最佳 " + AppData.Instance.maxScore;
        curScore.text = DynamicData.Instance.score.ToString();
        
        // The price comes from Macros.ReliveCoins by revive count, clamped to the last entry: with
        // a three-entry table, a fourth revive (count 3) costs the last price.
        reliveCoin = DynamicData.Instance.reliveCount >= Macros.ReliveCoins.Length ? Macros.ReliveCoins[Macros.ReliveCoins.Length - 1] : Macros.ReliveCoins[DynamicData.Instance.reliveCount];
        reliveLable.text = reliveCoin.ToString();
        rateTip.text = "仅剩<color=red>" + DynamicData.Instance.rateTip.ToString() + "%</color>就可以解锁新场景了哦！";
        GameLayer layer = (GameLayer)UIMgr.Instance.GetLayer(Enums.LayerId.LayerGame);
        layer.HideScorePoint();
        StartCoroutine(Timer(timer));

        if (!AppSetting.Instance.isAd)
        {
            videoRelive.SetActive(false);
        }
        else
        {
            videoRelive.SetActive(true);
        }
        // With ads on, the coin revive is offered only before the first revive; with ads off it is
        // always offered.
        if (DynamicData.Instance.reliveCount >= 1 && AppSetting.Instance.isAd)
        {
            coinRelive.SetActive(false);
        }
        else
        {
            coinRelive.SetActive(true);
        }
    }

    public void OnBtnListener(GameObject obj)
    {
        SoundManager.Instance.Play(Constants.SoundId.SoundBtn);
        switch (obj.name)
        {
            case "VideoReliveBtn":
                // The revive runs inside the callback and only on a true result; a false result
                // leaves the dialog and the countdown as they are.
                SDKManager.Instance.ShowAdUnity(SDKManager.VIDEO, SDKManager.AdID.AdRelive, (bool result) =>
                {
                    if (result)
                    {
                        DynamicData.Instance.reliveCount++;
                        (UIMgr.Instance.GetLayer(Enums.LayerId.LayerGame) as GameLayer).ShowAuxiliary();
                        (UIMgr.Instance.GetLayer(Enums.LayerId.LayerGame) as GameLayer).ShowScorePoint();
                        SoundManager.Instance.Play(Constants.SoundId.SoundBtn);
                        Hero.Instance.HeroRelive();
                        OnHide();
                    }
                });

                break;
            case "CoinReliveBtn":
                // The check keeps heartCount from going below the price; on a shortfall a tip
                // dialog opens and the countdown keeps running.
                if(AppData.Instance.heartCount >= reliveCoin)
                {
                    AppData.Instance.heartCount-=reliveCoin;
                    DynamicData.Instance.reliveCount++;
                    (UIMgr.Instance.GetLayer(Enums.LayerId.LayerGame) as GameLayer).ShowAuxiliary();
                    (UIMgr.Instance.GetLayer(Enums.LayerId.LayerGame) as GameLayer).ShowScorePoint();
                    (UIMgr.Instance.GetLayer(Enums.LayerId.LayerGame) as GameLayer).OnRefresh();
                    SoundManager.Instance.Play(Constants.SoundId.SoundBtn);
                    Hero.Instance.HeroRelive();
                    OnHide();
                }
                else
                {
                    UIMgr.Instance.ShowDlg(Enums.DlgId.DlgTip, "金币不足, 无法复活");
                }
                break;
            case "SkipBtn":
                OnHide();
                UIMgr.Instance.ShowDlg(Enums.DlgId.DlgSettlement);
                break;
        }
    }

    IEnumerator Timer(float time)
    {
        while (time > 0)
        {
            // The text and the tick sound change only when the whole-second value changes, so the
            // tick plays once per second rather than on every frame.
            var timeText = Mathf.FloorToInt(time).ToString();
            if (timeText != timeBack.text)
            {
               timeBack.text = timeText;
               SoundManager.Instance.Play(Constants.SoundId.SoundTimeBack);
            }
            // Fill and colour follow the remaining time: with timer 9 and 4.5 s left, the fill is
            // 0.5 and the colour sits halfway between the two ends.
            redBg.fillAmount = (1.0f / timer) * time;
            redBg.color = Color32.LerpUnclamped(new Color32(14, 180, 31, 255), new Color32(244, 84, 62, 255), (timer - time) / timer);

            time -= Time.deltaTime;
            yield return null;
        }
        yield return null;
        OnHide();
        UIMgr.Instance.ShowDlg(Enums.DlgId.DlgSettlement);
        
    }

    private void OnDisable()
    {
        // Stopping coroutines here ends the countdown once the object is disabled, so an old timer
        // cannot open settlement later.
        StopAllCoroutines();
    }
}
