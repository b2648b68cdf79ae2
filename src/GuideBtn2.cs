/*
 * Runs one tutorial step that spotlights a button. ShowGuide starts a coroutine that fades in the
 * shared backGround overlay, then moves target off its parent onto the overlay, sizes the halo
 * around it and hooks the button's click. A click records id in AppData.Instance.completeGuids and
 * calls Disable. Disable undoes the reparenting and the listener, then raises EventKey.PetPoint
 * with id, which is the same event this component listens on while enabled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class GuideBtn2 : BaseGuide
{
    public GameObject target;

    public GameObject halo;

    /// <summary>
    /// This field is set only after the coroutine's half-second wait, and Disable reads it to put
    /// target back. So the coroutine must have reached that point before Disable runs.
    /// </summary>
    private GameObject lastTargetRoot;
    private Vector3 lastTagetPos = Vector3.zero;


    public override void OnEnable()
    {
        base.OnEnable();
        MonoSingleton<EventCenter>.Instance.AddEvent(EventCenter.EventKey.PetPoint, OnTriggerGuide);

    }


    public override void OnDisable()
    {
        base.OnDisable();

        MonoSingleton<EventCenter>.Instance.DelEvent(EventCenter.EventKey.PetPoint, OnTriggerGuide);

    }
    public override void Disable()
    {
        halo.SetActive(false);
        target.transform.SetParent(lastTargetRoot.transform);

        if (target.GetComponent<Button>() != null)
        {
            target.GetComponent<Button>().onClick.RemoveListener(OnClickListener);
        }
        EventCenter.Instance.TriggerEvent(EventCenter.EventKey.PetPoint, id);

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
        Debug.Log("ListenerTargetMove:" + id);
        lastTargetRoot = target.transform.parent.gameObject;
        target.transform.SetParent(backGround.transform);
        halo.SetActive(true);
        halo.GetComponent<RectTransform>().anchoredPosition = target.GetComponent<RectTransform>().anchoredPosition;
        halo.GetComponent<RectTransform>().anchorMax = target.GetComponent<RectTransform>().anchorMax;
        halo.GetComponent<RectTransform>().anchorMin = target.GetComponent<RectTransform>().anchorMin;
        // The halo copies the target's anchors and position and is 40 by 35 units larger. For
        // example, a 160 x 60 button gets a 200 x 95 halo.
        halo.GetComponent<RectTransform>().sizeDelta = target.GetComponent<RectTransform>().sizeDelta + new Vector2(40, 35);
        if (target.GetComponent<Button>() != null)
        {
            target.GetComponent<Button>().onClick.AddListener(OnClickListener);
        }
    }
}
