/*
 * Confirm dialog for buying a hero with hearts. OnShow reads a HeroInfo from objs[0] and shows its
 * name, sprite and price. The confirm button either pays, saves, selects and broadcasts the new
 * hero, or flashes the lock image for one second and raises CoinScale. OnHide raises CoinIdle and
 * clears the lock flash.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Enums;
using Constants;

/// <summary>
/// 解锁英雄弹出界面
/// </summary>
public class UnlockHeroDlg : BaseDlg
{
    [SerializeField]
    private Text heroName = null;
    [SerializeField]
    private Image heroImage = null;
    [SerializeField]
    private Text unlockHeroText = null;
    [SerializeField]
    private GameObject lockImg = null;

    private HeroInfo _info;
    private Coroutine lockCoroutine = null;


    public override void OnShow(object objs)
    {
        // objs must be an object array whose first element is a HeroInfo. The labels are filled
        // before base.OnShow runs.
        _info = (objs as object[])[0] as HeroInfo;

        heroName.text = _info.name;
        heroImage.sprite = MonoSingleton<AtlasManager>.Instance.GetSprite(_info.tex);
        heroImage.SetNativeSize();
        unlockHeroText.text = _info.price.ToString();

        base.OnShow(objs);
    }
        
    public void OnBtnListener(GameObject obj)
    {
        if (obj.name == "CancelBtn")
        {
            OnHide();
        }
        else if (obj.name == "ConfirmBtn")
        {
            // An equal balance is enough: 100 hearts buy a hero priced 100 and leave 0.
            if (AppData.Instance.heartCount >= _info.price)
            {

                AppData.Instance.heartCount -= _info.price;
                AppData.Instance.heroDatas.Add(_info.id);
                // Saving comes right after both the deduction and the new hero id are applied, so
                // both changes are stored together.
                AppData.Instance.SaveData();
                MonoSingleton<UIMgr>.Instance.GetLayer(LayerId.LayerHero).OnRefresh();
                AppData.Instance.selectHero = _info.id;
                MonoSingleton<EventCenter>.Instance.TriggerEvent(EventCenter.EventKey.HeartUp, AppData.Instance.heartCount);

                // HeroSelect is raised only when TargetCamera.ShowObj returns true for this hero
                // id.
                if (MonoSingleton<TargetCamera>.Instance.ShowObj(_info.id, true))
                {

                    MonoSingleton<EventCenter>.Instance.TriggerEvent(EventCenter.EventKey.HeroSelect, _info.id);
                }
                OnHide();
            }
            else
            {
                lockImg.SetActive(true);
                // A repeat tap without enough hearts restarts the one-second timer, rather than
                // running two timers that hide the image at different times.
                if (lockCoroutine != null)
                {
                    StopCoroutine(lockCoroutine);
                }
                lockCoroutine = StartCoroutine(LockImgTip());
                MonoSingleton<EventCenter>.Instance.TriggerEvent(EventCenter.EventKey.CoinScale);
            }
        }
    }

    IEnumerator LockImgTip()
    {
        if (lockCoroutine != null)
        {
            StopCoroutine(lockCoroutine);
        }
            yield return new WaitForSeconds(1f);
        lockImg.SetActive(false);
        yield return null;
    }

        public override void OnHide()
        {
        MonoSingleton<EventCenter>.Instance.TriggerEvent(EventCenter.EventKey.CoinIdle);

        // Hiding stops a pending flash and turns the lock image off at once, so the flash does not
        // carry over to the next show.
        if (lockCoroutine != null)
        {
            StopCoroutine(lockCoroutine);
        }
            lockImg.SetActive(false);
        base.OnHide();

       
    }
}
