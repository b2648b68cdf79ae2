/*
 * Runs a tutorial step that spotlights a Toggle, and listens on EventKey.UpgradePet while enabled.
 * ShowGuide's coroutine fades the backGround overlay to 0.47 alpha over half a second, then moves
 * target onto the overlay, frames it with the halo and hooks the toggle's value change. That
 * change records id and calls Disable, as OnClickListener also does. Disable calls base.Disable
 * first, then hides the halo, restores target to lastTargetRoot and drops the toggle listener. It
 * finally raises EventKey.UpgradePet_1, the event GuidePetUp listens on, with GuideId.PetPoint.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class GuideToggle : BaseGuide {

    public GameObject target;


    public GameObject halo;

    private GameObject lastTargetRoot;
    private Vector3 lastTagetPos = Vector3.zero;


    public override void OnEnable()
    {
        base.OnEnable();
        MonoSingleton<EventCenter>.Instance.AddEvent(EventCenter.EventKey.UpgradePet, OnTriggerGuide);
    }


    public override void OnDisable()
    {
        base.OnDisable();

        MonoSingleton<EventCenter>.Instance.DelEvent(EventCenter.EventKey.UpgradePet, OnTriggerGuide);

    }
    public override void Disable()
    {
        base.Disable();
        halo.SetActive(false);
        target.transform.SetParent(lastTargetRoot.transform);

        if (target.GetComponent<Toggle>() != null)
        {
            // OnToggleChange is the handler the coroutine added, so this removes that same
            // delegate.
            target.GetComponent<Toggle>().onValueChanged.RemoveListener(OnToggleChange);
        }
        EventCenter.Instance.TriggerEvent(EventCenter.EventKey.UpgradePet_1, Constants.GuideId.PetPoint);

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
        lastTargetRoot = target.transform.parent.gameObject;
        target.transform.SetParent(backGround.transform);
        halo.SetActive(true);
        halo.GetComponent<RectTransform>().anchoredPosition = target.GetComponent<RectTransform>().anchoredPosition;
        halo.GetComponent<RectTransform>().anchorMax = target.GetComponent<RectTransform>().anchorMax;
        halo.GetComponent<RectTransform>().anchorMin = target.GetComponent<RectTransform>().anchorMin;
        // The halo is 40 units wider and 35 taller than the toggle. For example, a 60 x 60 toggle
        // gets a 100 x 95 halo.
        halo.GetComponent<RectTransform>().sizeDelta = target.GetComponent<RectTransform>().sizeDelta + new Vector2(40, 35);
        if (target.GetComponent<Toggle>() != null)
        {
            target.GetComponent<Toggle>().onValueChanged.AddListener(OnToggleChange);
        }
    }


    /// <summary>
    /// isOn is not read, so the first value change in either direction completes the step.
    /// </summary>
    public void OnToggleChange(bool isOn)
    {
        if (!AppData.Instance.completeGuids.Contains(id))
        {
            AppData.Instance.completeGuids.Add(id);
        }
        Disable();
    }
}
