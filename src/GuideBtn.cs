/*
 * A tutorial step on a button, chained through the PetPoint event. OnEnable shows it at once when
 * the previous step is None or done and this step is not. It also listens for PetPoint, so it
 * shows when the step named lastId finishes. ShowGuide starts a coroutine that fades the
 * background in and then moves the target onto it with a halo and a click hook. A click records
 * the id, and Disable restores the button, hides the overlay and raises PetPoint with this id to
 * start the next step.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GuideBtn : BaseGuide
{
    /// <summary>
    /// 目标按钮
    /// </summary>
    public GameObject target;

    /// <summary>
    /// 高亮对象
    /// </summary>
    public GameObject halo;
    /// <summary>
    /// 目标对象的父物体
    /// </summary>
    private GameObject lastTargetRoot;

    Vector3 lastTagetPos = Vector3.zero;
    public override void OnEnable()
    {
        base.OnEnable();
        if (lastId == Constants.GuideId.None || AppData.Instance.completeGuids.Contains(lastId))
        {
            if (!AppData.Instance.completeGuids.Contains(id))
            {
                ShowGuide();
            }
        }
        // Subscribed after the immediate check and removed in OnDisable.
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
        // A target without a Button gets no listener here or in ListenerTargetMove.
        if (target.GetComponent<Button>() != null)
        {
            target.GetComponent<Button>().onClick.RemoveListener(OnClickListener);

        }
        //设置下一步
        MonoSingleton<EventCenter>.Instance.TriggerEvent(EventCenter.EventKey.PetPoint, id);

        // The background is hidden last, after the button is back and the next step has been
        // raised.
        base.Disable();
    }

    public override void OnClickListener()
    {
        base.OnClickListener();
        if (!AppData.Instance.completeGuids.Contains(id))
        {
            // The contains check keeps the id from being added twice.
            AppData.Instance.completeGuids.Add(id);
        }
        Disable();
    }

    public override void ShowGuide()
    {
        base.ShowGuide();
        // The step appears only when this coroutine finishes, about 0.5 s plus a frame later.
        StartCoroutine(ListenerTargetMove());
    }

    public override void OnTriggerGuide(object guideId)
    {
        base.OnTriggerGuide(guideId);
    }

    /// <summary>
    /// 显示引导前奏
    /// </summary>
    /// <returns></returns>
    public IEnumerator ListenerTargetMove()
    {
        yield return null;
        //show bg
        backGround.SetActive(true);
        // Alpha is reset to 0 first, so the DOTween fade always runs from clear to 0.47 over 0.5
        // s. The wait below matches that, so the target moves only after the fade.
        backGround.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        backGround.GetComponent<Image>().DOColor(new Color(0, 0f, 0f, 0.47f), 0.5f);
        yield return new WaitForSeconds(0.5f);

        Debug.Log("ListenerTargetMove:" + id);
        // The current parent is saved before reparenting, so Disable can restore it.
        lastTargetRoot = target.transform.parent.gameObject;
        target.transform.SetParent(backGround.transform);
        halo.SetActive(true);
        halo.GetComponent<RectTransform>().anchoredPosition = target.GetComponent<RectTransform>().anchoredPosition;
        halo.GetComponent<RectTransform>().anchorMax = target.GetComponent<RectTransform>().anchorMax;
        halo.GetComponent<RectTransform>().anchorMin = target.GetComponent<RectTransform>().anchorMin;
        // The halo matches the target and grows by 40 by 35.
        halo.GetComponent<RectTransform>().sizeDelta = target.GetComponent<RectTransform>().sizeDelta + new Vector2(40, 35);
        if (target.GetComponent<Button>() != null)
        {
            target.GetComponent<Button>().onClick.AddListener(OnClickListener);
        }
    }
}
