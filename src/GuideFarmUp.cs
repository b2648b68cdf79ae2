/*
 * Runs the farm-upgrade tutorial step, which listens on EventKey.FarmUp while enabled. ShowGuide's
 * coroutine puts the main layer into guide mode and shows backGround fully transparent with
 * raycastTarget off, so touches pass through to the farm. After half a second it shows
 * farmUpPoint, calls FarmMgr.GuideFarm and records id as complete. A click plays the button sound,
 * ends the farm guide, hides the main layer's guide, the halo and the pointer, restores
 * raycastTarget and calls Disable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Enums;
using UnityEngine.UI;
using System;
using DG.Tweening;



public class GuideFarmUp : BaseGuide
{
    public GameObject target;


    public GameObject halo;

    private GameObject lastTargetRoot;

    [SerializeField]
    private GameObject farmUpPoint;
    private Vector3 lastTagetPos = Vector3.zero;

    public override void OnEnable()
    {
        base.OnEnable();
        MonoSingleton<EventCenter>.Instance.AddEvent(EventCenter.EventKey.FarmUp, OnTriggerGuide);
    }

    public override void OnDisable()
    {
        base.OnDisable();

        MonoSingleton<EventCenter>.Instance.DelEvent(EventCenter.EventKey.FarmUp, OnTriggerGuide);
    }
    public override void Disable()
    {
        base.Disable();
    }

    public override void OnClickListener()
    {
        base.OnClickListener();
        Debug.Log("切换材质...1..."+ id);
        MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundBtn,false);
        MonoSingleton<FarmMgr>.Instance.GuideFramEnd();
        UIMgr.Instance.GetLayer(LayerId.LayerMain).GetComponent<MainLayer>().HideGuide();
        halo.SetActive(false);
        farmUpPoint.SetActive(false);
        backGround.GetComponent<Image>().raycastTarget = true;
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
        UIMgr.Instance.GetLayer(LayerId.LayerMain).GetComponent<MainLayer>().ShowGuide();
        backGround.SetActive(true);
        backGround.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        backGround.GetComponent<Image>().raycastTarget = false;

        yield return new WaitForSeconds(.5f);
        farmUpPoint.SetActive(true);
        MonoSingleton<FarmMgr>.Instance.GuideFarm();

        // Completion is recorded as soon as the pointer appears, not on click. The step therefore
        // counts as done even if it is never clicked.
        if (!AppData.Instance.completeGuids.Contains(id))
        {
            AppData.Instance.completeGuids.Add(id);
        }
    }
}
