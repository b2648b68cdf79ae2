using UnityEngine;
using UnityEngine.UI;

public class Test : MonoBehaviour
{
    public RectTransform fitter;
    public RectTransform target;
    // Start is called before the first frame update
    void Start()
    {
        fitter.anchoredPosition = target.anchoredPosition;
        fitter.anchorMax = target.anchorMax;
        fitter.anchorMin = target.anchorMin;
        // The fitter takes the target's anchors and position, and its sizeDelta grows by (40, 30);
        // for example, 100x50 becomes 140x80.
        fitter.sizeDelta = target.sizeDelta + new Vector2(40, 30);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
