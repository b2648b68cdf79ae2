/*
 * Guide step that highlights a farm-upgrade button. It listens for the UpgradeFarm event while
 * enabled. When shown, it fades in a dark background, moves the target under that background,
 * surrounds it with a halo and waits for a click. Clicking runs Disable, which puts the target
 * back under its old parent, hides the guide items and raises PetPoint to lead on.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GuideUpgrageFarm : BaseGuide
{
    public GameObject target;
    public GameObject halo;
    private GameObject lastTargetRoot;
    private Vector3 lastTagetPos = Vector3.zero;
    [SerializeField] public GameObject guideTip;
    
    public override void OnEnable()
    {
        base.OnEnable();
        MonoSingleton<EventCenter>.Instance.AddEvent(EventCenter.EventKey.UpgradeFarm, OnTriggerGuide);
    }

    public override void OnDisable()
    {
        MonoSingleton<EventCenter>.Instance.DelEvent(EventCenter.EventKey.UpgradeFarm, OnTriggerGuide);
    }

    public override void Disable()
    {
        halo.SetActive(false);
        guideTip.SetActive(false);
        // lastTargetRoot is set only in ListenerTargetMove, so Disable needs that coroutine to
        // have passed its reparenting step.
        target.transform.SetParent(lastTargetRoot.transform);
        target.GetComponent<Button>().onClick.RemoveListener(OnClickListener);
        MonoSingleton<EventCenter>.Instance.TriggerEvent(EventCenter.EventKey.PetPoint,Constants.GuideId.UpgradeFarm);
        base.Disable();
    }

    //完成上一个引导后，开启下一个引导
    public override void OnClickListener()
    {
        base.OnClickListener();
        Disable();
        
    }

    public override void ShowGuide()
    {
        base.ShowGuide();
        guideTip.SetActive(true);
        StartCoroutine(ListenerTargetMove());
    }

    public override void OnTriggerGuide(object guideId)
    {
        base.OnTriggerGuide(guideId);
    }
    
    public IEnumerator ListenerTargetMove()
    {
        yield return null;
        // Fades the background image from transparent to 47% black over half a second with
        // DOTween.
        backGround.SetActive(true);
        backGround.GetComponent<Image>().color = new Color(0,0,0,0);
        backGround.GetComponent<Image>().DOColor(new Color(0, 0, 0, 0.47f), 0.5f);
        yield return null;
        lastTargetRoot = target.transform.parent.gameObject;
        // As a child of the background the target is drawn on top of the dim layer.
        target.transform.SetParent(backGround.transform);
        halo.SetActive(true);
        halo.GetComponent<RectTransform>().anchoredPosition = target.GetComponent<RectTransform>().anchoredPosition;
        halo.GetComponent<RectTransform>().anchorMax = target.GetComponent<RectTransform>().anchorMax;
        halo.GetComponent<RectTransform>().anchorMin = target.GetComponent<RectTransform>().anchorMin;
        // The halo copies the target's anchors and position and is 40 by 35 units larger, so it
        // frames the button.
        halo.GetComponent<RectTransform>().sizeDelta= target.GetComponent<RectTransform>().sizeDelta + new Vector2(40,35);
        target.GetComponent<Button>().onClick.AddListener(OnClickListener);
        // The guide counts as complete as soon as it is shown, before any click.
        if (!AppData.Instance.completeGuids.Contains(id))
        {
            AppData.Instance.completeGuids.Add(id);
        }
    }
}
