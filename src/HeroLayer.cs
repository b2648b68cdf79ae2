/*
 * Shows the hero selection screen. OnShow fills the heart label, clears AppData's new-hero flag,
 * subscribes to hero-select, coin animation and heart events, and refreshes. OnHide removes those
 * same handlers. OnRefresh fills one pooled HeroItem per configured hero, shows the selected
 * hero's name and the owned-hero count, and sets the score bar. The hide button returns to the
 * sign-in layer or the main layer, depending on the first show parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class HeroLayer : BaseLayer
{
    [SerializeField]
    private Text unlockText;
    [SerializeField]
    private HeroItem item;
    [SerializeField]
    private Text heroName;
    //拥有的英雄数量
    [SerializeField, Header("拥有的英雄数量"),]
    private Text heroCount;
    //当前积分
    [SerializeField, Header("当前积分"),]
    private Text curMark;
    //下阶段积分
    [SerializeField, Header("下阶段积分"),]
    private Text nextMark;
    //积分进度条
    [SerializeField, Header("积分进度条"),]
    private Slider sliderMark;
    [SerializeField]
    private GameObject coinObj;
    [SerializeField]
    private Text heartCount;
    /// <summary>
    /// Pool of HeroItem clones, reused across refreshes in config order.
    /// </summary>
    private List<HeroItem> items = new List<HeroItem>();

    protected override void Awake()
    {
        base.Awake();
        // The template stays hidden; only its clones are activated.
        item.gameObject.SetActive(false);
    }
    public override void OnShow(params object[] objs)
    {

        // Set directly here because HeartShow only reacts to later HeartUp events.
        heartCount.text = AppData.Instance.heartCount.ToString();
        base.OnShow(objs);
        AppData.Instance.isNewHero = false;
        MonoSingleton<EventCenter>.Instance.AddEvent(EventCenter.EventKey.HeroSelect, OnHeroSelect);
        MonoSingleton<EventCenter>.Instance.AddEvent(EventCenter.EventKey.CoinIdle, CoinIdle);
        MonoSingleton<EventCenter>.Instance.AddEvent(EventCenter.EventKey.CoinScale, CoinScale);
        // Each AddEvent here has a matching DelEvent in OnHide, so handlers do not pile up over
        // repeated show and hide.
        MonoSingleton<EventCenter>.Instance.AddEvent(EventCenter.EventKey.HeartUp, HeartShow);

        OnRefresh();
    }
    public override void OnHide()
    {
        base.OnHide();
        MonoSingleton<EventCenter>.Instance.DelEvent(EventCenter.EventKey.HeroSelect, OnHeroSelect);
        MonoSingleton<EventCenter>.Instance.DelEvent(EventCenter.EventKey.CoinIdle, CoinIdle);
        MonoSingleton<EventCenter>.Instance.DelEvent(EventCenter.EventKey.CoinScale, CoinScale);

        MonoSingleton<EventCenter>.Instance.DelEvent(EventCenter.EventKey.HeartUp, HeartShow);
    }

    public void CoinIdle(object obj)
    {
        coinObj.GetComponent<Animator>().Play("CoinScale_Idle");
    }
    public void CoinScale(object obj)
    {
        coinObj.GetComponent<Animator>().Play("CoinScale_Scale");
    }

    /// <summary>
    /// 升级方舟成功，爱心数量刷新
    /// </summary>
    /// <param name="obj"></param>
    public void HeartShow(object obj)
    {
        // HeartUp senders pass the new heart total, which is written as text.
        heartCount.text = obj.ToString();
    }
    public override void OnRefresh()
    {
        base.OnRefresh();
        List<Constants.HeroInfo> infos = MonoSingleton<ConfigManager>.Instance.heroConfig.infos;
        // Unlocked count over configured count, for example 2 of 5.
        unlockText.text = string.Format("角色（解锁{0}/{1}）", AppData.Instance.heroDatas.Count, infos.Count);
        for (int i = 0; i < infos.Count; i++)
        {
            // The name label changes only for a config entry whose id equals selectHero. If none
            // matches, the previous text stays.
            if (infos[i].id == AppData.Instance.selectHero)
            {
                heroName.text = infos[i].name;
            }
            if (items.Count > i)
            {
                items[i].OnShow(infos[i]);
            }
            else
            {
                HeroItem heroItem = Instantiate(item.gameObject, item.transform.parent).GetComponent<HeroItem>();
                heroItem.OnShow(infos[i]);
                items.Add(heroItem);
                heroItem.gameObject.SetActive(true);
            }
        }
        heroCount.text = AppData.Instance.heroDatas.Count.ToString();
        curMark.text = AppData.Instance.curMark.ToString();
        nextMark.text = AppData.Instance.nextMark.ToString();
        // Unity's Slider clamps value to its range, so the max is set first to keep the current
        // score from being cut to the old max.
        sliderMark.maxValue = AppData.Instance.nextMark;
        sliderMark.value = AppData.Instance.curMark;
    }

    public void OnBtnListener(GameObject obj)
    {
        MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundBtn);
        switch (obj.name)
        {
            case "HideBtn":
                OnHide();
                // A first parameter of 0 sends the player back to the sign-in layer. A missing
                // parameter, or any other value, goes to the main layer. A non-int parameter makes
                // the cast throw.
                if (_params != null && _params.Length > 0 && (int)_params[0] == 0)
                {
                    MonoSingleton<UIMgr>.Instance.ShowLayer(Enums.LayerId.LayerSign);
                }
                else
                {
                    MonoSingleton<UIMgr>.Instance.ShowLayer(Enums.LayerId.LayerMain);
                }
                break;
            case "HeartBtn":
                MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgCoin);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// heroId arrives as a boxed int. Only the name label changes here; the handler does not write
    /// AppData.selectHero.
    /// </summary>
    public void OnHeroSelect(object heroId)
    {
        MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundChangeHero);

        Constants.HeroInfo heroInfo = MonoSingleton<ConfigManager>.Instance.heroConfig.GetHeroInfo((int)heroId);
        heroName.text = heroInfo.name;
    }
}
