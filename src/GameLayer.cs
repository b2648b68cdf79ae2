/*
 * Runs the in-game HUD: the run score, the mark bar that opens reward chests, the pet coin
 * sliders, the helper discs and the level progress pin. Game code calls the static AddScoreUp
 * delegate. OnShow points it at AddScore and OnHide removes it. AddScore updates the score and
 * best score, starts ScoreCoroutine to feed the mark bar and fills each pet slider. When the bar
 * fills, PlayBoxAnim sets isPause and ShowChestAnim plays the chest, and the AnimListener started
 * in OnShow calls BoxAnimCallback when the chest clip ends. isPause holds ScoreCoroutine until a
 * close button or HeartAnimPlay clears it.
 */
using Constants;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Signature of score callbacks; the int is the hit value that AddScore receives.
/// </summary>
public delegate void DeleAddScore(int nums);
public class GameLayer : BaseLayer
{
    #region 序列化
    [Header("UI相机")]
    [SerializeField]
    private Camera uiCamera;
    [SerializeField]
    [Header("分数显示点")]
    private GameObject scorePoint;
    [SerializeField]
    [Header("最佳分数")]
    private Text bestScore;
    [SerializeField]
    [Header("当前分数")]
    private Text curScore;
    [SerializeField]
    [Header("拥有的英雄数量")]
    private Text heroCount;

    [SerializeField]
    [Header("当前积分")]
    private Text curMark;
    [SerializeField]
    [Header("下阶段积分")]
    private Text nextMark;
    [SerializeField]
    [Header("积分进度条")]
    private Slider sliderMark;
    [SerializeField]
    [Header("加分动画")]
    private Animator scoreAnim;
    [SerializeField]
    [Header("基础加分动画")]
    private Animator baseScoreAnim;
    [SerializeField]
    private Text heartCount;
    [SerializeField]
    private GameObject heartTarget;
    [SerializeField]
    private GameObject heartObj;
    [SerializeField]
    private Image auxBtn;
    [SerializeField]
    private GameObject pauseBtn;
    [SerializeField]
    private GameObject auxObj;
    [SerializeField]
    [Header("开宝箱动画")]
    private Animation boxAnim;
    [SerializeField]
    private GameObject chestPanel;
    [SerializeField]
    [Header("宝箱图片")]
    private Animator chestPoint;
    [SerializeField]
    [Header("宝箱动画")]
    private GameObject chestObj;
    [SerializeField]
    [Header("金币动画")]
    private Animation coinAnim;
    [SerializeField]
    private GameObject coinPoint;
    [SerializeField]
    private Text HeroTip;
    [SerializeField]
    private GameObject heroImg;
    [SerializeField]
    private GameObject heroPoint;

    [SerializeField]
    [Header("屏幕触控")]
    public GameObject bgTouch;
    #endregion

    #region 私有字段
    /// <summary>
    /// Lets ScoreImage reshow the aux button; only AuxImage clears it.
    /// </summary>
    private bool isActive = true;
    /// <summary>
    /// Set once helper discs are granted through AuxCountBtn, so AuxShow reshows the helper row
    /// after each score.
    /// </summary>
    private bool isAux = false;
    /// <summary>
    /// 加分委托细腻
    /// </summary>
    public static DeleAddScore AddScoreUp;

    /// <summary>
    /// Mark needed for the next chest. OnShow loads it from AppData.nextMark, and ScoreCoroutine
    /// doubles it each time the bar fills, e.g. 10, 20, 40.
    /// </summary>
    private int maxValue = 10;
    private int level = 0;
    /// <summary>
    /// Fractional mark the bar animates through; AppData.curMark only receives its floor while
    /// animating.
    /// </summary>
    private float tmpScore = 0;
    /// <summary>
    /// Chests earned in the running ScoreCoroutine; PlayBoxAnim spends one for each chest it shows.
    /// </summary>
    private int tmpHeroCount = 0;

    /// <summary>
    /// True while a chest reward is on screen. ScoreCoroutine waits on it, and BackSettlementBtn,
    /// EquippedBtn or HeartAnimPlay reset it.
    /// </summary>
    private bool isPause = false;
    /// <summary>
    /// Holds the clones of auxObj, one per remaining helper disc; the template auxObj itself is
    /// never pushed.
    /// </summary>
    private System.Collections.Generic.Stack<GameObject> _auxes = new System.Collections.Generic.Stack<GameObject>();

    [Header("过关目标Sprite")]
    [SerializeField]
    private Sprite[] targetScoreSps;

    [Header("过关目标图")]
    [SerializeField]
    private Image targetImg;

    /// <summary>
    /// Hero model built by BoxAnimCallback for the reward view, destroyed when the reward panel is
    /// closed.
    /// </summary>
    private GameObject showHero;
    /// <summary>
    /// Hero that PlayBoxAnim picked as the chest reward; EquippedBtn selects its id.
    /// </summary>
    private Constants.HeroInfo heroInfo;
    [SerializeField]
    private Slider petSlider;
    [SerializeField]
    private Text levelRate;

    /// <summary>
    /// Maps each pet's cloned coin slider to the pet object that Update keeps it pinned over.
    /// </summary>
    public System.Collections.Generic.Dictionary<Slider, GameObject> sliderDic = new System.Collections.Generic.Dictionary<Slider, GameObject>();
    #endregion

    #region 公共字段
    public bool isShowGift = false;

    #endregion

    #region 生命周期
    /// <summary>
    /// Resets the run score and syncs the HUD from AppData. The AddScoreUp and event subscriptions
    /// made here are undone in OnHide, so each show must be paired with a hide or AddScore runs
    /// more than once per hit.
    /// </summary>
    public override void OnShow(object[] objs)
    {
        // 关闭音乐
        SoundManager.Instance.Stop(SoundId.SoundMain);
        // 关闭开门音乐
        SoundManager.Instance.Stop(SoundId.SoundBgOpenDoor);
        bgTouch.SetActive(false);

        SDKManager.Instance.ShowAdUnity(SDKManager.BANNER, SDKManager.AdID.AdGameBanner);

        HideAuxBtn();
        // The environment enum value indexes the goal sprites, so targetScoreSps needs one entry
        // per EnvType in enum order.
        targetImg.sprite = targetScoreSps[(int)AppData.Instance.env];
        scorePoint.SetActive(true);
        DynamicData.Instance.score = 0;
        AddScoreUp += AddScore;

        // 隐藏辅助相关
        auxObj.transform.parent.gameObject.SetActive(false);

        // The task tip dialog and the pause button appear only after the SavePet guide is done.
        if (AppData.Instance.completeGuids.Contains(GuideId.SavePet))
        {
            UIMgr.Instance.ShowDlg(Enums.DlgId.DlgTaskTip);
            pauseBtn.SetActive(true);
        }
        else
        {
            pauseBtn.SetActive(false);
        }

        // Until the Auxiliy guide is done, helper clones left from an earlier run are destroyed.
        if (!AppData.Instance.completeGuids.Contains(GuideId.Auxiliy))
        {
            while (_auxes.Count > 0)
            {
                Destroy(_auxes.Pop());
            }
        }

        EventCenter.Instance.AddEvent(EventCenter.EventKey.HeartUp, HeartShow);
        EventCenter.Instance.AddEvent(EventCenter.EventKey.HeroDie, HeroDie);

        // Seeds the fractional mark and the chest threshold from saved values, so ScoreCoroutine
        // continues where the last run stopped.
        tmpScore = AppData.Instance.curMark;
        maxValue = AppData.Instance.nextMark;

        curScore.text = DynamicData.Instance.score.ToString();
        bestScore.text = "最佳 " + AppData.Instance.maxScore.ToString();
        heroCount.text = AppData.Instance.heroDatas.Count.ToString();

        curMark.text = AppData.Instance.curMark.ToString();
        nextMark.text = AppData.Instance.nextMark.ToString();
        sliderMark.maxValue = AppData.Instance.nextMark;
        sliderMark.value = AppData.Instance.curMark;
        Debug.Log("curMark:" + AppData.Instance.curMark);
        UpdateLevelRate(0);
        base.OnShow(objs);
        // Loop mode keeps watching boxAnim, so BoxAnimCallback runs at the end of every
        // ShowNewAnim play, not just the first.
        animCoroutine = StartCoroutine(AnimListener(boxAnim, "ShowNewAnim", BoxAnimCallback, true));
        OnRefresh();
    }

    public void ShowAuxBtn()
    {
        auxBtn.gameObject.SetActive(true);
    }

    public void HideAuxBtn()
    {
        Debug.Log("HideAuxBtn");
        auxBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示心数
    /// </summary>
    /// <param name="obj"></param>
    public void HeartShow(object obj)
    {
        heartCount.text = obj.ToString();
    }

    /// <summary>
    /// 点击回调
    /// </summary>
    /// <param name="obj">游戏物体的名字必须和回调名一致</param>
    public void OnBtnListener(GameObject obj)
    {
        SoundManager.Instance.Play(SoundId.SoundBtn);
        switch (obj.name)
        {
            case "PauseBtn":
                UIMgr.Instance.ShowDlg(Enums.DlgId.DlgPause);
                break;
            case "TaskTipBtn":
                UIMgr.Instance.ShowDlg(Enums.DlgId.DlgTaskTip);
                break;
            // Closes the chest reward without equipping; clearing isPause lets ScoreCoroutine
            // resume its loop.
            case "BackSettlementBtn":
                isShowGift = false;
                heroPoint.SetActive(false);
                heroImg.SetActive(false);
                HeroTip.transform.gameObject.SetActive(false);
                SoundManager.Instance.Play(SoundId.SoundBtn);
                chestPanel.SetActive(false);
                isPause = false;
                bgTouch.SetActive(false);
                if(showHero != null)
                {
                    Destroy(showHero);
                    showHero = null;
                }
                break;
            // Same close as BackSettlementBtn, but it also selects the rewarded hero.
            case "EquippedBtn":
                heroPoint.SetActive(false);
                heroImg.SetActive(false);
                HeroTip.transform.gameObject.SetActive(false);
                SoundManager.Instance.Play(SoundId.SoundBtn);
                chestPanel.SetActive(false);
                isPause = false;
                AppData.Instance.selectHero = heroInfo.id;
                bgTouch.SetActive(false);
                if (showHero != null)
                {
                    Destroy(showHero);
                    showHero = null;
                }
                break;
            case "AuxCountBtn":
                // The grant resets the count to 5, replaces any existing clones with five fresh
                // ones, shows the row and marks helpers in use.
                Action<bool> act = (result) =>
                {
                    if (result)
                    {
                        obj.SetActive(false);
                        AppData.Instance.auxiliaryCount = 5;
                        while (_auxes.Count > 0)
                        {
                            Destroy(_auxes.Pop());
                        }
                        auxObj.transform.parent.gameObject.SetActive(true);
                        AddAuxiliary(AppData.Instance.auxiliaryCount);
                        isAux = true;
                        AppData.Instance.isAuxUse = true;
                    }
                };
                // After the Auxiliy guide, the helpers cost an interstitial ad and act gets its
                // result; during the guide, act runs at once with true.
                if (AppData.Instance.completeGuids.Contains(GuideId.Auxiliy))
                {
                    SDKManager.Instance.ShowAdUnity(SDKManager.INTERSTITIAL, SDKManager.AdID.AdAuxiliary, act);
                }
                else
                {
                    act(true);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Holding the touch area makes Hero grow the plate, and OnPointerUp stops it.
    /// </summary>
    public void OnPointerDown()
    {
        Hero.Instance.StartPlateScale();
    }

    public void OnPointerUp()
    {
        Hero.Instance.StopPlateScale();
    }
    /// <summary>
    /// 游戏结算界面的界面隐藏
    /// </summary>
    public override void OnHide()
    {
        SDKManager.Instance.CloseAd(SDKManager.BANNER);
        // Pet sliders are destroyed so the next show starts with none, then the subscriptions made
        // in OnShow are removed.
        foreach(var item in sliderDic)
        {
            Destroy(item.Key.gameObject);
        }
        sliderDic.Clear();
        base.OnHide();
        AddScoreUp -= AddScore;
        EventCenter.Instance.DelEvent(EventCenter.EventKey.HeartUp, HeartShow);
        EventCenter.Instance.DelEvent(EventCenter.EventKey.HeroDie, HeroDie);
    }
    #endregion

    #region 公共函数


    /// <summary>
    /// 使用AddScoreUp，最终跑的是这个函数
    /// </summary>
    /// <param name="value">飞碟柱命中后返回的value值</param>
    public void AddScore(int value)
    {
        // The helper row and button are hidden at once; AuxShow and ScoreImage bring them back 1.5
        // s later.
        HideAuxiliary();
        HideAuxBtn();

        StartCoroutine(ScoreImage());
        //如果真是最大值4，全属性加成
        if (value == 4)
        {
            // A top hit adds every pet's best buff: value 4 with two pets giving 2 and 1 scores 7.
            Handheld.Vibrate();
            int bestBuff = 0;
            foreach(var item in Hero.Instance.pets)
            {
                bestBuff += item.GetBestBuff();
            }
            value += bestBuff;
            SoundManager.Instance.Play(SoundId.SoundPlank3);
            scoreAnim.SetTrigger("Best");
            StartCoroutine(AuxShow());
        }
        else if (value == 3)
        {
            SoundManager.Instance.Play(SoundId.SoundPlank2);
            scoreAnim.SetTrigger("Better");
            StartCoroutine(AuxShow());
        }
        else if (value == 2)
        {
            SoundManager.Instance.Play(SoundId.SoundPlank1);
            scoreAnim.SetTrigger("Good");
            StartCoroutine(AuxShow());
        }

        else if (value == 1)
        {
            baseScoreAnim.SetTrigger("Base");
            StartCoroutine(AuxShow());
            // Converts the hero's screen-pixel score point to UI units by proportion: x 540 on a
            // 1080-wide screen with a UI width of 720 gives 360.
            baseScoreAnim.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(
                Hero.Instance.scorePoint.x / Screen.width * UIMgr.Instance.size.x,
                Hero.Instance.scorePoint.y / Screen.height * UIMgr.Instance.size.y);
        }

        //增加分数
        DynamicData.Instance.score += value;
        // ScoreCoroutine gets the already buffed value, so the mark bar grows by the same amount
        // as the score.
        StartCoroutine(ScoreCoroutine(value));

        //传过来的分数大于最大分，所以更新
        if (AppData.Instance.maxScore <= DynamicData.Instance.score)
        {
            // The check uses <=, so equalling the best score also uploads.
            AppData.Instance.maxScore = DynamicData.Instance.score;
            // The score setter has already raised maxScore, so a run at its best uploads it.
            Net.Instance.UploadScore();
        }

        foreach (var item in sliderDic.Keys)
        {
            // Each pet slider carries its surplus over: value 8, max 10 and a gain of 3 leave 1
            // and make one coin. Only one coin is made per call, however large the gain.
            if (item.value + value >= item.maxValue)
            {
                item.value = item.value + value - item.maxValue;
                Debug.Log("生成一个金币");
                DynamicData.Instance.petCoin++;
                item.transform.Find("Coin").transform.DOScale(1.2f, 1f);
                // The coin flies to the heart counter over 1 s. On arrival one heart is added, and
                // the coin goes back to its rest spot at 0.6 scale so it can be reused.
                item.transform.Find("Coin").transform
                    .DOMove(heartTarget.GetComponent<RectTransform>().position, 1f)
                    .OnComplete(() =>
                    {
                        AppData.Instance.heartCount++;
                        item.transform.Find("Coin").GetComponent<RectTransform>().anchoredPosition = new Vector2(31, 0);
                        item.transform.Find("Coin").GetComponent<RectTransform>().localScale = Vector3.one * 0.6f;
                        SoundManager.Instance.Play(SoundId.SoundPetCoin);
                        OnRefresh();
                    });
            }
            else
            {
                item.value = item.value + value;
            }
        }   
        OnRefresh();
    }

    /// <summary>
    /// Animates the gained points over 1 second at value per second, whatever the frame rate.
    /// Crossing maxValue opens a chest and waits while isPause is set.
    /// </summary>
    private System.Collections.IEnumerator ScoreCoroutine(int value)
    {
        yield return null;
        float time = 1;
        tmpHeroCount = 0;
        bgTouch.SetActive(true);
        while (time > 0)
        {
            // Value per second of frame time: at 60 fps, value 3 adds 0.05 per frame, or 3 over 60
            // frames.
            tmpScore += value * Time.deltaTime;
            sliderMark.value = tmpScore;
            curMark.text = Mathf.FloorToInt(tmpScore).ToString();
            AppData.Instance.curMark = Mathf.FloorToInt(tmpScore);
            // When the bar is full, a chest is queued and shown, and the loop waits while isPause
            // holds. The bar then restarts at zero with double the target, and any surplus is
            // dropped; reaching 10 makes the next target 20.
            if (tmpScore >= maxValue)
            {
                tmpHeroCount++;
                PlayBoxAnim();
                while (isPause)
                    yield return null;
                level++;
                tmpScore = 0;
                maxValue *= 2;
                AppData.Instance.nextMark = maxValue;
                OnRefresh();
            }
            time -= Time.deltaTime;
            yield return null;
        }
        // The final mark is rounded, unlike the floors above, and then the mark and the target are
        // saved.
        AppData.Instance.curMark = (int)System.Math.Round(tmpScore);
        AppData.Instance.nextMark = maxValue;
        AppData.Instance.SaveData();
        yield return null;
    }
    /// <summary>
    /// 播放开箱子动画
    /// </summary>
    public void PlayBoxAnim()
    {
        bgTouch.SetActive(true);
        heroInfo = ConfigManager.Instance.heroConfig.infos.Find(item => !AppData.Instance.heroDatas.Contains(item.id));
        if (heroInfo == null)
        {
            Debug.Log("-------------heroInfo == null");
            return;
        }
        isPause = true;
        heroImg.SetActive(false);
        HeroTip.transform.gameObject.SetActive(false);
        // ScoreCoroutine raises tmpHeroCount just before its call, so that path shows the chest;
        // with no queued chest the panel is hidden.
        if (tmpHeroCount > 0)
        {
            chestPoint.Play("ChestPoint_Sway");
            isShowGift = true;
            StartCoroutine(ShowChestAnim());
            tmpHeroCount--;
            Debug.Log("获取英雄数量：" + tmpHeroCount);
        }
        else
        {
            chestPanel.SetActive(false);
            boxAnim.gameObject.SetActive(false);
            heroPoint.SetActive(false);
        }
        OnRefresh();
    }

    /// <summary>
    /// Waits for the pet dialog to close and 1 s more. It then flies chestObj to the box over 1 s,
    /// snaps it back, opens the panel and plays boxAnim, whose end AnimListener turns into
    /// BoxAnimCallback.
    /// </summary>
    private System.Collections.IEnumerator ShowChestAnim()
    {
        yield return null;
        bgTouch.SetActive(true);
        while (UIMgr.Instance.GetDlg(Enums.DlgId.DlgShowPet).gameObject.activeSelf)
        {
            yield return null;
        }
        yield return new WaitForSeconds(1);
        chestObj.SetActive(true);
        
        chestObj.transform
            .DOMove(boxAnim.GetComponent<RectTransform>().position, 1f)
            .OnComplete(() =>
            {
                chestObj.SetActive(false);
                chestObj.transform.localPosition = Vector3.zero;
            });
        yield return new WaitForSeconds(1);
        chestPanel.SetActive(true);
        boxAnim.gameObject.SetActive(true);
        if (showHero != null)
        {
            Destroy(showHero);
        }
        boxAnim.Play();
        SoundManager.Instance.Play(SoundId.SoundChest);
    }

    /// <summary>
    /// The first chest ever gives the picked hero and shows its model and name, and the player's
    /// button then closes it. Every later chest gives 100 hearts through HeartAnimPlay instead.
    /// </summary>
    public void BoxAnimCallback()
    {
        bgTouch.SetActive(true);
        if (!AppData.Instance.isFirstChest)
        {
            AppData.Instance.isFirstChest = true;
            if (heroInfo != null)
            {
                if(showHero != null)
                {
                    Destroy(showHero);
                }
                showHero = Instantiate(PrefabMgr.Instance.GetPrefab(heroInfo.prefab));
                TargetCamera.Instance.ShowHero(showHero, false);
                HeroTip.transform.gameObject.SetActive(true);
                heroImg.SetActive(true);
                HeroTip.text = "恭喜获得新角色" + heroInfo.name;
                heroPoint.SetActive(true);
                // An already owned hero is paid out as 200 hearts instead of a duplicate entry.
                if (AppData.Instance.heroDatas.Contains(heroInfo.id))
                {
                    AppData.Instance.heartCount += 200;
                }
                else
                {
                    AppData.Instance.heroDatas.Add(heroInfo.id);
                    AppData.Instance.isNewHero = true;
                }
            }
        }
        else
        {
            StartCoroutine(HeartAnimPlay());
        }
    }
    /// <summary>
    /// Waits 1.7 s for the coin clip, then adds 100 hearts, closes the panel and clears isPause so
    /// ScoreCoroutine carries on.
    /// </summary>
    private System.Collections.IEnumerator HeartAnimPlay()
    {
        coinPoint.SetActive(true);
        coinAnim.Play("AddDiamondAnim");
        yield return new WaitForSeconds(1.7f);
        SoundManager.Instance.Play(SoundId.SoundPetCoin);
        coinPoint.SetActive(false);
        chestPanel.SetActive(false);
        AppData.Instance.heartCount += 100;
        heartCount.text = AppData.Instance.heartCount.ToString();
        isPause = false;
        bgTouch.SetActive(false);
        yield return null;
    }

    /// <summary>
    /// 动画监听
    /// </summary>
    /// <param name="anim">动画组件</param>
    /// <param name="animName">动画名字</param>
    /// <param name="act">播放结束要执行的方法</param>
    /// <param name="isLoop">是否循环，循环，动画结束后仍然会检测一遍。但是不会调用act</param>
    /// <returns></returns>
    public System.Collections.IEnumerator AnimListener(Animation anim, string animName, Action act = null, bool isLoop = false)
    {
        bool isPlaying = false;
        // isPlaying records that the clip was seen running, so act fires only when the clip goes
        // from playing to stopped, not while it has yet to start.
        while (true)
        {
            yield return null;
            if (anim.IsPlaying(animName))
            {
                isPlaying = true;
            }
            else if (isPlaying)
            {
                if (act != null)
                {
                    act();
                }
                if (isLoop)
                {
                    isPlaying = false;
                }
                else
                {
                    break;
                }

            }

        }
        // Clears the stored handle once a non-looping watch ends.
        animCoroutine = null;
    }

    /// <summary>
    /// 隐藏积分板
    /// </summary>
    public void HideScorePoint()
    {
        scorePoint.SetActive(false);
    }
    #endregion

    #region 面板刷新
    /// <summary>
    /// Redraws every HUD field from AppData and DynamicData. level is reset to the owned hero
    /// count, which replaces ScoreCoroutine's increments.
    /// </summary>
    public override void OnRefresh()
    {
        heartCount.text = AppData.Instance.heartCount.ToString();
        level = AppData.Instance.heroDatas.Count;
        Debug.Log("curMark:" + AppData.Instance.curMark);
        sliderMark.maxValue = AppData.Instance.nextMark;
        sliderMark.value = AppData.Instance.curMark;
        curMark.text = AppData.Instance.curMark.ToString();
        nextMark.text = AppData.Instance.nextMark.ToString();
        heroCount.text = "" + level;
        curScore.text = "分数：" + DynamicData.Instance.score.ToString();
        bestScore.text = "最佳：" + AppData.Instance.maxScore;
    }
    #endregion

    #region 帧函数
    /// <summary>
    /// Each frame pins every pet slider over its pet. The pet's position goes from world to screen
    /// through the hero camera, then from screen to the slider parent's local space through
    /// uiCamera, and the pet's scale is copied.
    /// </summary>
    public void Update()
    {
        foreach (var item in sliderDic)
        {
            Vector3 targetPos = MonoSingleton<GameCamera>.Instance.heroCamera.WorldToScreenPoint(item.Value.transform.position);
            Vector2 pos = new Vector2();
            RectTransformUtility.ScreenPointToLocalPointInRectangle(item.Key.transform.parent.GetComponent<RectTransform>(), targetPos, uiCamera, out pos);
            item.Key.GetComponent<RectTransform>().anchoredPosition = pos;
            PeriodType type = item.Value.GetComponentInChildren<BasePeriod>().period;
            item.Key.transform.localScale = item.Value.transform.localScale;
        }
    }
    #endregion

    #region 协程
    /// <summary>
    /// 加分图标显示隐藏
    /// </summary>
    /// <returns></returns>
    private System.Collections.IEnumerator ScoreImage()
    {
        yield return new WaitForSeconds(1.5f);
        if (isActive)
        {
            auxBtn.gameObject.SetActive(true);
        }
        // The SetPlate guide event fires only between finishing the SetPlate guide and finishing
        // the Auxiliy guide.
        if (!AppData.Instance.completeGuids.Contains(GuideId.Auxiliy) && AppData.Instance.completeGuids.Contains(GuideId.SetPlate))
            EventCenter.Instance.TriggerEvent(EventCenter.EventKey.SetPlate, GuideId.SetPlate);
    }

    private System.Collections.IEnumerator AuxShow()
    {
        yield return new WaitForSeconds(1.5f);
        if (isAux)
        {
            ShowAuxiliary();
        }
    }
    /// <summary>
    /// 加分图标显示隐藏
    /// </summary>
    /// <returns></returns>
    private System.Collections.IEnumerator AuxImage()
    {
        // After 10 s the button is hidden, and clearing isActive stops ScoreImage from reshowing
        // it.
        yield return new WaitForSeconds(10f);
        HideAuxBtn();
        isActive = false;
    }
    #endregion

    #region 辅助飞碟
    /// <summary>
    /// Spends one helper by destroying the newest clone; with none left it hides the template
    /// instead.
    /// </summary>
    public void UseAuxiliary()
    {
        if (_auxes.Count > 0)
        {
            Destroy(_auxes.Pop());
        }
        else
        {
            auxObj.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 增加辅助
    /// </summary>
    /// <param name="count">个数</param>
    public void AddAuxiliary(int count)
    {
        // Clones are siblings of the template under the same parent, so hiding that parent hides
        // all of them.
        for (int i = 0; i < count; i++)
        {
            GameObject obj = GameObject.Instantiate(auxObj);
            obj.transform.SetParent(auxObj.transform.parent);
            obj.transform.localScale = Vector3.one;
            obj.SetActive(true);
            _auxes.Push(obj);
        }
    }
    /// <summary>
    /// 隐藏辅助节点
    /// </summary>
    public void HideAuxiliary()
    {
        auxObj.transform.parent.gameObject.SetActive(false);
    }
    /// <summary>
    /// 显示辅助节点
    /// </summary>
    public void ShowAuxiliary()
    {
        auxObj.transform.parent.gameObject.SetActive(true);
        if (_auxes.Count > 0)
        {
            //开启要隐藏辅助按钮
            HideAuxBtn();
        }
    }

    /// <summary>
    /// 显示积分板
    /// </summary>
    public void ShowScorePoint()
    {
        scorePoint.SetActive(true);
    }
    #endregion

    public void CollectHeart(Vector3 heartPos)
    {
        // The screen point minus half the screen gives pixels from the centre: on a 1920x1080
        // screen, a heart at (960, 540) lands at (0, 0). The 1 s flight adds one heart on arrival.
        heartObj.GetComponent<RectTransform>().anchoredPosition = MonoSingleton<GameCamera>.Instance.heroCamera.WorldToScreenPoint(heartPos) - new Vector3(Screen.width / 2, Screen.height / 2);
        heartObj.SetActive(true);
        heartObj.transform
            .DOMove(heartTarget.GetComponent<RectTransform>().position, 1f)
            .OnComplete(() =>
            {
                AppData.Instance.heartCount++;
                SoundManager.Instance.Play(SoundId.SoundPetCoin);
                OnRefresh();
                heartObj.SetActive(false);
            });
    }

    public void CollectPet(BasePet pet)
    {
        // Each pet gets a fresh clone of the template slider, so sliderDic keys never repeat; the
        // clone's max is the pet's scoreTarget.
        Slider item = GameObject.Instantiate(petSlider.gameObject, petSlider.transform.parent).GetComponent<Slider>();
        item.gameObject.SetActive(true);
        item.maxValue = pet.GetPetInfo().scoreTarget;
        sliderDic.Add(item, pet.gameObject);
    }

    /// <summary>
    /// rate runs from 0 to 1. At 0.25 the text reads 25%, rateTip is 76 and the pin sits at y
    /// 11.55, a quarter of the way from -23.8 to 117.6.
    /// </summary>
    public void UpdateLevelRate(float rate)
    {
        Debug.Log("UpdateLevelRate:" + rate);
        levelRate.text = string.Format("{0}%", (int)(rate * 100));
        DynamicData.Instance.rateTip = (int)((1 - rate) * 100 + 1);
        levelRate.transform.parent.GetComponent<RectTransform>().anchoredPosition =
            Vector2.Lerp(
                new Vector2(-16.1f, -23.8f),
                new Vector2(-16.1f, 117.6f),
                rate);
        if (rate >= 1)
        {
            Debug.Log("rate:" + 0.98f);
            EnvType type = AppData.Instance.env;
            type = type + 1;
            // A locked next environment is unlocked and entered with the pass dialog. A next
            // environment that is not unlocked and not locked changes nothing. Past the last
            // environment the run goes back to the snow.
            if (!AppData.Instance.unlockEnvs.Contains(type) && type <= EnvType.EnvOasis)
            {
                ///如果锁住
                if (AppData.Instance.lockMaps.Contains(type))
                {
                    AppData.Instance.env = type;
                    AppData.Instance.lockMaps.Remove(type);
                    AppData.Instance.unlockEnvs.Add(type);
                    // Pet sliders of the old environment are removed before the pass dialog opens.
                    ClearAllSlider();
                    UIMgr.Instance.ShowDlg(Enums.DlgId.DlgPass, type);
                }
            }
            else if(type > EnvType.EnvOasis)
            {
                // Resets the plate count and the pin to 0% and returns early.
                AppData.Instance.env = EnvType.EnvSnow;
                DynamicData.Instance.plateCount = 0;
                levelRate.transform.parent.GetComponent<RectTransform>().anchoredPosition =new Vector2(-16.1f, -23.8f);
                levelRate.text = string.Format("{0}%", 0);
                return;
            }
            else
            {
                // A next environment that is already unlocked is entered directly, with the plate
                // count and the pin reset.
                AppData.Instance.env = type;
                DynamicData.Instance.plateCount = 0;
                levelRate.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-16.1f, -23.8f);
                levelRate.text = string.Format("{0}%", 0);
            }
        }
    }

    /// <summary>
    /// Destroys every pet slider and empties the map; HeroDie and unlocking an environment both use
    /// it.
    /// </summary>
    public void ClearAllSlider()
    {
        foreach (var item in sliderDic)
        {
            Destroy(item.Key.gameObject);
        }
        sliderDic.Clear();
    }

    public void HeroDie(object obj)
    {
        ClearAllSlider();
    }
}
