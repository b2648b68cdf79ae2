/*
 * Runs the first pet-upgrade tutorial step, which listens on EventKey.UpgradePet_1 while enabled.
 * ShowGuide's coroutine shows the backGround overlay transparent, with no fade, and waits half a
 * second. It then moves target onto the overlay, shows the halo and petUpPoint, sizes the halo
 * around target and hooks its button. A click records id and calls Disable. Disable hides both
 * markers, puts target back under lastTargetRoot, drops the listener and, after base.Disable,
 * raises EventKey.PetPoint with GuideId.UpgradePet.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// 升级宠物按钮引导气泡
/// </summary>
public class GuidePetUp : BaseGuide
{
    public GameObject target;

    public GameObject halo;

    [SerializeField]
    private GameObject petUpPoint ;
    private GameObject lastTargetRoot;
    private Vector3 lastTagetPos = Vector3.zero;


    public override void OnEnable()
    {
        base.OnEnable();
        MonoSingleton<EventCenter>.Instance.AddEvent(EventCenter.EventKey.UpgradePet_1, OnTriggerGuide);
    }


    public override void OnDisable()
    {
        base.OnDisable();

        MonoSingleton<EventCenter>.Instance.DelEvent(EventCenter.EventKey.UpgradePet_1, OnTriggerGuide);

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
        base.Disable();

        // This event is raised after base.Disable, so whatever base.Disable changes is already in
        // place when the PetPoint listeners run.
        EventCenter.Instance.TriggerEvent(EventCenter.EventKey.PetPoint, Constants.GuideId.UpgradePet);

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

        yield return new WaitForSeconds(.5f);
        Debug.Log("ListenerTargetMove:" + id);
        lastTargetRoot = target.transform.parent.gameObject;
        target.transform.SetParent(backGround.transform);
        halo.SetActive(true);
        petUpPoint.SetActive(true);
        halo.GetComponent<RectTransform>().anchoredPosition = target.GetComponent<RectTransform>().anchoredPosition;
        halo.GetComponent<RectTransform>().anchorMax = target.GetComponent<RectTransform>().anchorMax;
        halo.GetComponent<RectTransform>().anchorMin = target.GetComponent<RectTransform>().anchorMin;
        // The margin here is 20 by 20, smaller than the 40 by 35 used by GuideStart and GuideRide.
        // For example, a 100 x 40 button gets a 120 x 60 halo.
        halo.GetComponent<RectTransform>().sizeDelta = target.GetComponent<RectTransform>().sizeDelta + new Vector2(20, 20);
        if (target.GetComponent<Button>() != null)
        {
            target.GetComponent<Button>().onClick.AddListener(OnClickListener);
        }
    }
}
