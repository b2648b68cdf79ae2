/*
 * A tutorial step set up on enable. When the previous step is None or done and this step is not,
 * it moves the target button onto a dim background, fits a halo around it and hooks its click;
 * otherwise it hides both. A click adds the id to completeGuids, hides the overlay and halo, and
 * puts the button back under its earlier parent.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Guide : MonoBehaviour
{
    public Constants.GuideId id;
    public Constants.GuideId lastId;
    public GameObject backGround;

    public GameObject target;
    public GameObject halo;
    private GameObject lastTargetRoot;
    private void OnEnable()
    {
        if (lastId == Constants.GuideId.None || AppData.Instance.completeGuids.Contains(lastId))
        {
            if (!AppData.Instance.completeGuids.Contains(id))
            {
                backGround.SetActive(true);
                // A target still under the background from an earlier enable keeps its first parent.
                if (target.transform.parent != backGround.transform)
                    lastTargetRoot = target.transform.parent.gameObject;
                // SetParent appends the target as the background's last child, so it draws above
                // the dim layer.
                target.transform.SetParent(backGround.transform);
                halo.SetActive(true);
                halo.GetComponent<RectTransform>().anchoredPosition = target.GetComponent<RectTransform>().anchoredPosition;
                halo.GetComponent<RectTransform>().anchorMax = target.GetComponent<RectTransform>().anchorMax;
                halo.GetComponent<RectTransform>().anchorMin = target.GetComponent<RectTransform>().anchorMin;
                // The halo copies the target's anchors and position and grows by 40 by 35. A
                // 200×80 button gets a 240×115 halo.
                halo.GetComponent<RectTransform>().sizeDelta = target.GetComponent<RectTransform>().sizeDelta + new Vector2(40, 35);
                // Removing the listener before adding it keeps repeated enables from stacking
                // duplicate listeners.
                target.GetComponent<Button>().onClick.RemoveListener(OnClickListener);
                target.GetComponent<Button>().onClick.AddListener(OnClickListener);
            }
            else
            {
                backGround.SetActive(false);
                halo.SetActive(false);
            }
        }
        else
        {
            backGround.SetActive(false);
            halo.SetActive(false);
        }
    }

    void Disable()
    {
        // Restores the parent saved in OnEnable.
        target.transform.SetParent(lastTargetRoot.transform);
        target.GetComponent<Button>().onClick.RemoveListener(OnClickListener);
    }

    /// <summary>
    /// Completing a step adds its id, hides the overlay and halo and gives the button back.
    /// </summary>
    public void OnClickListener()
    {
        AppData.Instance.completeGuids.Add(id);
        backGround.SetActive(false);
        halo.SetActive(false);
        Disable();
    }

}
