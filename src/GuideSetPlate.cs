/*
 * Runs the feeding-plate tutorial step; this class calls ShowGuide only from OnEnable, under the
 * check there. ShowGuide shows the backGround overlay and setPlatePoint with its enter animation,
 * and starts a coroutine that calls OnClickListener after 5 s. OnClickListener records id, plays
 * the exit animation and schedules Disable one second later. It also stops all coroutines, which
 * cancels that 5 s timer after a manual click.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 喂食盘子引导气泡
///</summary>
public class GuideSetPlate : BaseGuide
{
    [SerializeField]
    private GameObject setPlatePoint;


    public override void OnEnable()
    {
        Debug.Log("last" + AppData.Instance.completeGuids.Contains(lastId));
        Debug.Log("now" + AppData.Instance.completeGuids.Contains(id));
        // Checked before base.OnEnable, and only when the previous step is done (or lastId is None)
        // and its own id is not yet done.
        if (lastId == Constants.GuideId.None || AppData.Instance.completeGuids.Contains(lastId))
        {
            if (!AppData.Instance.completeGuids.Contains(id))
            {
                ShowGuide();
            }
        }

        base.OnEnable();
    }

    public override void Disable()
    {
        setPlatePoint.SetActive(false);
        base.Disable();

    }

    public override void OnClickListener()
    {
        base.OnClickListener();

        if (!AppData.Instance.completeGuids.Contains(id))
        {
            AppData.Instance.completeGuids.Add(id);
        }
        setPlatePoint.GetComponent<Animator>().Play("GuideSetPlate_Exit");

        Invoke("Disable", 1);

        // When OnClickListener is reached from HideGuide, this also stops that same coroutine,
        // which ends right after the call in any case.
        StopAllCoroutines();
    }

    public override void OnTriggerGuide(object guideId)
    {
        base.OnTriggerGuide(guideId);
    }


    public override void ShowGuide()
    {
        base.ShowGuide();
        backGround.SetActive(true);
        setPlatePoint.SetActive(true);
        setPlatePoint.GetComponent<Animator>().Play("GuideSetPlate_Enter");

        StartCoroutine(HideGuide());
    }

    IEnumerator HideGuide()
    {
        yield return new WaitForSeconds(5);
        OnClickListener();
    }
}
