/*
 * Visitor summary screen shown for five seconds. OnShow loads visitors, counts the visitor label
 * up over about four seconds in Timer and sets the ticket bonus label. OnHide stops the count and
 * opens the door dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Enums;
using Constants;

public class TicketDlg : BaseDlg
{
    [SerializeField, Header("爱心人士")]
    private Text heartPeopleCount=null;
    [SerializeField, Header("爱心加成")]
    private Text heartTicket= null;
    private float timer;
    private float countPerSecond=0;
    private float shownCount=0;

    public override void OnShow(object objs)
    {
        base.OnShow(objs);
        // The counters reset on each show, so a second opening counts from zero.
        shownCount = 0;
        countPerSecond = 0;
        MonoSingleton<CruiseMgr>.Instance.LoadVisiter();
        StartCoroutine(Timer());
        // The bonus is the current ark level's arkTicket plus the farm and pet totals; for
        // example, 10 + 4 + 6 shows "+20".
        heartTicket.text = "+" + (MonoSingleton<ConfigManager>.Instance.arkConfig.GetArkInfo(AppData.Instance.arkLv).arkTicket + MonoSingleton<FarmMgr>.Instance.GetAllFarmTicket() + MonoSingleton<FarmMgr>.Instance.GetAllPetTicket()).ToString();
        Invoke("OnHide", 5f);
    }

    public override void OnHide()
    {
        base.OnHide();
        // Stops Timer if the dialog closes while the count is still running.
        StopAllCoroutines();
        MonoSingleton<UIMgr>.Instance.ShowDlg(DlgId.DlgOpenDoor);

    }
    IEnumerator Timer()
    {
        yield return null;
        timer = 4f;
        // The step is visitors / 4 per second, so the count reaches the total when the 4-second
        // timer ends, at any frame rate.
        countPerSecond = MonoSingleton<CruiseMgr>.Instance.nowVisiters.Count / 4f;
        while (timer>0)
        {
            // With 20 visitors the step is 5 per second. At 60 frames per second each frame adds
            // about 0.083, so the label changes about every 12 frames.
            shownCount += countPerSecond * Time.deltaTime;
            string countText = "X" + Mathf.FloorToInt(shownCount).ToString();
            // The sound and scale animation play only when the floored count changes, not on every
            // frame.
            if (countText!=heartPeopleCount.text)
            {
                heartPeopleCount.text = countText;
                MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundTicketUp);
                heartPeopleCount.gameObject.GetComponent<Animator>().Play("PeopleScale");
            }
            timer -= Time.deltaTime;
            yield return null;
        }
    }
    
}
