/*
 * Runs the pet-adoption tutorial step, which listens on EventKey.Auxiliy while enabled. ShowGuide
 * shows the backGround overlay and savePetPoint with its enter animation, and schedules
 * OnClickListener for 5 s later. OnClickListener records id, plays the exit animation and
 * schedules Disable half a second later, which gives that clip time to play. Disable hides
 * savePetPoint after calling base.Disable.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 收养引导气泡
///</summary>
public class GuideSavePet : BaseGuide
{
    [SerializeField]
    private GameObject savePetPoint;

    public override void OnEnable()
    {
        base.OnEnable();
        MonoSingleton<EventCenter>.Instance.AddEvent(EventCenter.EventKey.Auxiliy, OnTriggerGuide);

    }

    public override void OnDisable()
    {
        base.OnDisable();

        MonoSingleton<EventCenter>.Instance.DelEvent(EventCenter.EventKey.Auxiliy, OnTriggerGuide);

    }
    public override void Disable()
    {
        base.Disable();
        savePetPoint.SetActive(false);

    }

    public override void OnClickListener()
    {
        base.OnClickListener();
        // A click before the automatic close cancels it, so the step completes once.
        CancelInvoke("OnClickListener");
        if (!AppData.Instance.completeGuids.Contains(id))
        {
            AppData.Instance.completeGuids.Add(id);
        }
        savePetPoint.GetComponent<Animator>().Play("GuideSavePet_Exit");

        // This Invoke names the method by string, so renaming Disable breaks the call without a
        // compile error.
        Invoke("Disable",.5f);
    }

    public override void OnTriggerGuide(object guideId)
    {
        base.OnTriggerGuide(guideId);
    }


    public override void ShowGuide()
    {
        base.ShowGuide();
        backGround.SetActive(true);
        savePetPoint.SetActive(true);
        savePetPoint.GetComponent<Animator>().Play("GuideSavePet_Enter");
        // Auto-closes after 5 s, unless a manual click before then cancels it.
        Invoke("OnClickListener",5);

    }
}
