/*
 * One entry in the map list: it shows whether its environment is unlocked or is the map being
 * viewed, and it fades and shrinks as the list scrolls away from its own position.
 */
using UnityEngine;
using UnityEngine.UI;
using Constants;

public class MapItem : MonoBehaviour
{

    [SerializeField] float targetRate;
    [SerializeField] Image bg;
    [SerializeField] GameObject itemObj;

    public GameObject startBtn;
    public GameObject lockImg;

    public EnvType type;


    /// <summary>
    /// Unlocked maps show full colour and read selected or unlocked by comparing envType with this
    /// item's type; locked ones are dimmed to half brightness.
    /// </summary>
    public void OnShow(EnvType envType)
    {
        if (AppData.Instance.unlockEnvs.Contains(type))
        {
            startBtn.SetActive(true);
            lockImg.SetActive(false);
            itemObj.transform.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
            if (envType == type)
             startBtn.GetComponent<Text>().text = "已选择";
            else
                startBtn.GetComponent<Text>().text = "已解锁";
        }
        else
        {
            startBtn.SetActive(true);
            startBtn.GetComponent<Text>().text = "未解锁";
            lockImg.SetActive(true);
            itemObj.transform.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
            
        }
    }

    public void OnRefresh()
    {

    }

    public void UpdateRate(float rate)
    {
        // The rate is clamped to 0–1, and twice its gap to targetRate drives both effects, with
        // Lerp clamping past 1: with targetRate 0.5 and rate 0.75 the background is half
        // transparent and the scale is 0.75; a gap of 0.5 or more gives full transparency at half
        // size.
        if (rate > 1f) rate = 1f;
        if (rate < 0f) rate = 0f;
        bg.color = Color.Lerp(Color.white, new Color(1f, 1f, 1f, 0f), Mathf.Abs(targetRate - rate) * 2f);
        itemObj.transform.localScale = Vector3.one * Mathf.Lerp(1f, 0.5f, Mathf.Abs(targetRate - rate) * 2f);
    }

   
}
