/*
 * Drives one cell of a hero list. OnShow fills the name, images and price from a HeroInfo and sets
 * the lock and selected marks. Clicking a locked cell opens the unlock dialog. Clicking an owned
 * one selects it and, when TargetCamera shows its model, broadcasts HeroSelect. Every enabled cell
 * listens for HeroSelect, so only the chosen cell keeps its selected mark.
 */
using Constants;
using System;
using UnityEngine;
using UnityEngine.UI;

public class HeroItem : MonoBehaviour
{
    [SerializeField]
    private Text heroName;
    [SerializeField]
    private Image heroTex;
    [SerializeField]
    private Image heroBg;
    [SerializeField]
    private GameObject lockObj;
    [SerializeField]
    private GameObject selectObj;
    [SerializeField]
    private GameObject lockTip;
    [SerializeField]
    private Image UnheroImg;
    [SerializeField]
    private Text UnHeroName;

    [SerializeField]
    private Text price;
    private HeroInfo _info;
    private bool isLock = false;

    private GameObject heroObj;

    private void OnEnable()
    {
        // Subscribes only while enabled; the null check lets enable and disable run when no
        // EventCenter instance exists.
        if(EventCenter.Instance != null)
        {
            EventCenter.Instance.AddEvent(EventCenter.EventKey.HeroSelect, OnSelect);
        }
    }

    private void OnDisable()
    {
        if (EventCenter.Instance != null)
        {
            EventCenter.Instance.DelEvent(EventCenter.EventKey.HeroSelect, OnSelect);
        }
    }

    public void OnShow(HeroInfo info)
    {
        _info = info;
        // A cell is locked when its hero id is not among the owned heroes.
        isLock = !AppData.Instance.heroDatas.Contains(info.id);
        heroName.text = info.name;
        heroTex.sprite = AtlasManager.Instance.GetSprite(info.tex);
        heroTex.SetNativeSize();

        UnHeroName.text = info.name;
        UnheroImg.sprite = AtlasManager.Instance.GetSprite(info.tex);
        UnheroImg.SetNativeSize();

        price.text = info.price.ToString();
        // The background uses the sprite named after tex plus _grey, and it is switched off when
        // that lookup gives null.
        heroBg.sprite = AtlasManager.Instance.GetSprite(string.Format("{0}_grey", info.tex));
        if (heroBg.sprite == null)
        {
            heroBg.enabled = false;
        }
        heroBg.SetNativeSize();
        lockObj.SetActive(isLock);
        selectObj.SetActive(info.id == AppData.Instance.selectHero);

        // The cell of the selected hero also has TargetCamera show its model.
        if(info.id == AppData.Instance.selectHero)
        {
            TargetCamera.Instance.ShowObj(info.id, true);
        }

    }

    public void OnBtnListener()
    {
        if (isLock)
        {
            UIMgr.Instance.ShowDlg(Enums.DlgId.DlgUnlockHero, _info);
        }
        else
        {
            lockTip.SetActive(false);
            AppData.Instance.selectHero = _info.id;
            // HeroSelect is broadcast only when ShowObj reports true, so other cells keep their
            // marks otherwise.
            if (TargetCamera.Instance.ShowObj(_info.id, true))
            {
                EventCenter.Instance.TriggerEvent(EventCenter.EventKey.HeroSelect, _info.id);
            }
        }
    }
    
    public void OnSelect(object heroId)
    {
        // heroId must be a boxed int, or the cast throws.
        selectObj.SetActive((int)heroId == _info.id);
    }
}
