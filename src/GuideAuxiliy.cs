/*
 * A tutorial step shown through the SetPlate event. While enabled it listens for SetPlate, and
 * OnTriggerGuide swaps the event argument for lastId, so every raise passes the base check and
 * calls ShowGuide. ShowGuide reveals the aux button in the game layer, moves the target onto the
 * background with a halo, and plays the guide image's enter animation. A click records the id and
 * plays the exit animation; Disable then restores the button and hides the overlay, halo and
 * image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuideAuxiliy : BaseGuide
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

    /// <summary>
    /// 引导图片物体
    /// </summary>
    [SerializeField]
    private GameObject auiliyImgPoint;

    public override void OnEnable()
    {
        base.OnEnable();
        // The subscription lasts only while enabled, because OnDisable removes it.
        MonoSingleton<EventCenter>.Instance.AddEvent(EventCenter.EventKey.SetPlate, OnTriggerGuide);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        MonoSingleton<EventCenter>.Instance.DelEvent(EventCenter.EventKey.SetPlate, OnTriggerGuide);
    }

    public override void Disable()
    {
        base.Disable();
        halo.SetActive(false);
        auiliyImgPoint.SetActive(false);
        //还原目标按钮
        target.transform.SetParent(lastTargetRoot.transform);
        target.GetComponent<Button>().onClick.RemoveListener(OnClickListener);
    }

    public override void OnClickListener()
    {
        base.OnClickListener();
        // Adds the id only once, even if the step is clicked again.
        if (!AppData.Instance.completeGuids.Contains(id))
        {
            AppData.Instance.completeGuids.Add(id);
        }
        // Starts the exit animation and waits 0.5 s, so it can play, before Disable hides the image.
        auiliyImgPoint.GetComponent<Animator>().Play("GuideAuxiliy_Exit");       
        // Invoke finds Disable by its name, so renaming that method breaks the delayed call.
        Invoke("Disable", .5f);
    }

    public override void ShowGuide()
    {
        base.ShowGuide();
        backGround.SetActive(true);
        //step1 显示辅助按钮
        ((GameLayer)MonoSingleton<UIMgr>.Instance.GetLayer(Enums.LayerId.LayerGame)).ShowAuxBtn();
        //step2 设置按钮到引导背景
        lastTargetRoot = target.transform.parent.gameObject;
        target.transform.SetParent(backGround.transform);
        //step3 设置高亮
        halo.SetActive(true);
        //step4显示引导
        auiliyImgPoint.SetActive(true);
        //设置高亮
        halo.GetComponent<RectTransform>().anchoredPosition = target.GetComponent<RectTransform>().anchoredPosition;
        halo.GetComponent<RectTransform>().anchorMax = target.GetComponent<RectTransform>().anchorMax;
        halo.GetComponent<RectTransform>().anchorMin = target.GetComponent<RectTransform>().anchorMin;
        // Same halo fit as the button: the target's size plus 40 by 35.
        halo.GetComponent<RectTransform>().sizeDelta = target.GetComponent<RectTransform>().sizeDelta + new Vector2(40, 35);

        // Disable removes this listener again.
        target.GetComponent<Button>().onClick.AddListener(OnClickListener);
        auiliyImgPoint.GetComponent<Animator>().Play("GuideAuxiliy_Enter");
    }

    IEnumerator HideGuide()
    {
        yield return new WaitForSeconds(5);
        OnClickListener();
    }

    public override void OnTriggerGuide(object guideId)
    {
        // The argument is overwritten, so the comparison in the base always matches.
        guideId = lastId;
        base.OnTriggerGuide(guideId);
    }

}
