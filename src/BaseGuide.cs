/*
 * Base tutorial step. It holds its own id and the id of the step before it, and OnTriggerGuide
 * calls ShowGuide only when the raised id equals lastId. Subclasses supply the display.
 */
using UnityEngine;

public class BaseGuide : MonoBehaviour
{
    public Constants.GuideId id;
    public Constants.GuideId lastId;
    public GameObject backGround;
    public virtual void OnEnable()
    {

    }
    public virtual void OnDisable()
    {
    }

    public virtual void Disable()
    {
        backGround.SetActive(false);
    }

    public virtual void OnClickListener()
    {

    }

    public virtual void OnTriggerGuide(object guideId)
    {

        if ((Constants.GuideId)guideId == lastId)
        {
            ShowGuide();
        }
    }

    public virtual void ShowGuide()
    {

    }
}
