/*
 * Runs the door-opening tutorial step. Start shows it at once when lastId is None or already
 * complete and id itself is not. The step also listens on EventKey.OpenDoor while enabled.
 * ShowGuide's coroutine fades the backGround overlay to 0.47 alpha over half a second, then moves
 * target onto the overlay, frames it with the halo and hooks its button. A click records id and
 * calls Disable, which restores target to lastTargetRoot and raises EventKey.FarmUp, the event
 * GuideFarmUp listens on, with GuideId.OpenDoor2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using UnityEngine.SceneManagement;


/// <summary>
/// 开门引导气泡
///</summary>
public class GuideOpenDoor : BaseGuide
{
    public GameObject target;


    public GameObject halo;

    private GameObject lastTargetRoot;
    private Vector3 lastTagetPos = Vector3.zero;


    public override void OnEnable()
    {
        base.OnEnable();
        MonoSingleton<EventCenter>.Instance.AddEvent(EventCenter.EventKey.OpenDoor, OnTriggerGuide);

    }
    /// <summary>
    /// Unity calls Start once, after the first OnEnable, so the OpenDoor subscription already
    /// exists when this check runs.
    /// </summary>
    void Start()
    {
        if (lastId == Constants.GuideId.None || AppData.Instance.completeGuids.Contains(lastId))
        {
            if (!AppData.Instance.completeGuids.Contains(id))
            {
                ShowGuide();
            }
        }
    }
    public override void OnDisable()
    {
        base.OnDisable();

        MonoSingleton<EventCenter>.Instance.DelEvent(EventCenter.EventKey.OpenDoor, OnTriggerGuide);

    }
    public override void Disable()
    {
        halo.SetActive(false);
        target.transform.SetParent(lastTargetRoot.transform);

        if (target.GetComponent<Button>() != null)
        {
            target.GetComponent<Button>().onClick.RemoveListener(OnClickListener);
        }
        EventCenter.Instance.TriggerEvent(EventCenter.EventKey.FarmUp, Constants.GuideId.OpenDoor2);

        base.Disable();

    }

    public override void OnClickListener()
    {
        base.OnClickListener();

        if (!AppData.Instance.completeGuids.Contains(id))
        {
            AppData.Instance.completeGuids.Add(id);
        }
        Disable();
    }

    public override void ShowGuide()
    {
        base.ShowGuide();
        StartCoroutine(ListenerTargetMove());
    }

    public override void OnTriggerGuide(object guideId)
    {
        base.OnTriggerGuide(guideId);
    }





    public IEnumerator ListenerTargetMove()
    {
        yield return null;
        backGround.SetActive(true);
        backGround.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        backGround.GetComponent<Image>().DOColor(new Color(0, 0, 0, 0.47f), .5f);

        yield return new WaitForSeconds(.5f);
        // Disable reparents target back to this saved parent, so it depends on this line having
        // run.
        lastTargetRoot = target.transform.parent.gameObject;
        target.transform.SetParent(backGround.transform);
        halo.SetActive(true);
        halo.GetComponent<RectTransform>().anchoredPosition = target.GetComponent<RectTransform>().anchoredPosition;
        halo.GetComponent<RectTransform>().anchorMax = target.GetComponent<RectTransform>().anchorMax;
        halo.GetComponent<RectTransform>().anchorMin = target.GetComponent<RectTransform>().anchorMin;
        // The halo is 40 units wider and 35 taller than the target. For example, a 100 x 100
        // target gets a 140 x 135 halo.
        halo.GetComponent<RectTransform>().sizeDelta = target.GetComponent<RectTransform>().sizeDelta + new Vector2(40, 35);
        if (target.GetComponent<Button>() != null)
        {
            target.GetComponent<Button>().onClick.AddListener(OnClickListener);
        }
    }
}
