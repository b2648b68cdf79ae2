/*
 * Runs the second pet-upgrade tutorial step. On enable it may show itself at once, then it
 * subscribes OnTriggerGuide to EventKey.PetPoint. ShowGuide's coroutine fades the backGround
 * overlay to 0.47 alpha over half a second, then moves target onto the overlay. It shows halo and
 * petUpPoint sized around target and hooks the button. A click records id and calls Disable.
 * Disable hides both markers, restores target's parent, drops the listener and raises
 * EventKey.PetPoint with GuideId.UpgradePet_1 before calling base.Disable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 第二次升级宠物按钮引导气泡
/// </summary>
public class GuidePetUp_2 : BaseGuide
{
    public GameObject target;


    public GameObject halo;

    /// <summary>
    /// The coroutine fills this field after its wait, and Disable reads it to put target back where
    /// it was.
    /// </summary>
    private GameObject lastTargetRoot;

    [SerializeField]
    private GameObject petUpPoint;
    private Vector3 lastTagetPos = Vector3.zero;


    public override void OnEnable()
    {
        base.OnEnable();

        // Shown before the PetPoint listener is added, only when the previous step is done (or
        // lastId is None) and its own id is not yet done.
        if (lastId == Constants.GuideId.None || AppData.Instance.completeGuids.Contains(lastId))
        {
            if (!AppData.Instance.completeGuids.Contains(id))
            {
                ShowGuide();
            }
        }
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
        petUpPoint.SetActive(false);
        target.transform.SetParent(lastTargetRoot.transform);

        if (target.GetComponent<Button>() != null)
        {
            target.GetComponent<Button>().onClick.RemoveListener(OnClickListener);
        }
        
        EventCenter.Instance.TriggerEvent(EventCenter.EventKey.PetPoint, Constants.GuideId.UpgradePet_1);

        base.Disable();

    }

    public override void OnClickListener()
    {
        base.OnClickListener();
        if (!AppData.Instance.completeGuids.Contains(id))
        {
            AppData.Instance.completeGuids.Add(id);
            // Logs the new number of completed steps at error level. For example, it logs 3 right
            // after the third distinct id is added.
            Debug.LogError(AppData.Instance.completeGuids.Count);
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
        // The wait matches the 0.5 s fade, so target is moved only once the overlay has reached
        // its final darkness.
        yield return new WaitForSeconds(.5f);
        Debug.Log("ListenerTargetMove:" + id);
        lastTargetRoot = target.transform.parent.gameObject;
        target.transform.SetParent(backGround.transform);
        halo.SetActive(true);
        petUpPoint.SetActive(true);
        halo.GetComponent<RectTransform>().anchoredPosition = target.GetComponent<RectTransform>().anchoredPosition;
        halo.GetComponent<RectTransform>().anchorMax = target.GetComponent<RectTransform>().anchorMax;
        halo.GetComponent<RectTransform>().anchorMin = target.GetComponent<RectTransform>().anchorMin;
        // The halo is 20 units larger on each axis. For example, a 100 x 40 button gets a 120 x 60
        // halo.
        halo.GetComponent<RectTransform>().sizeDelta = target.GetComponent<RectTransform>().sizeDelta + new Vector2(20, 20);
        if (target.GetComponent<Button>() != null)
        {
            target.GetComponent<Button>().onClick.AddListener(OnClickListener);
        }
    }
}
