/*
 * Fills one pet tip entry from a PetInfo. The level picks a stage label, a stage-numbered head
 * sprite and a background colour, and the info supplies the name and the tip text.
 */
using UnityEngine;
using UnityEngine.UI;

public class PetTipItem : MonoBehaviour 
{
    [SerializeField]
    [Header("宠物名称")]
    Text petName;

    [SerializeField]
    [Header("宠物提示语")]
    Text petTip;

    [SerializeField]
    [Header("宠物头像")]
    Image petHeadImage;

    [SerializeField]
    [Header("宠物头像背景")]
    Image petHeadBg;

    //宠物索引
    int petIndex = -1;

    //宠物信息
    Constants.PetData petData;
    /// <summary>
    /// Three stage labels, two levels to each stage, so only levels 1 to 6 have a label.
    /// </summary>
    readonly string[] periods = new string[] { "幼年期", "成长期", "成熟期" };
    readonly Color[] bgColor = new Color[]
    {
        new Color(222/255f,139/255f,139/255f),
        new Color(77/255f,216/255f,204/255f),
        new Color(173/255f,166/255f,229/255f),
        new Color(234/255f,166/255f,119/255f),
        new Color(126/255f,184/255f,223/255f),
        new Color(184/255f,198/255f,119/255f),
    };


    public void OnShow(Constants.PetInfo info)
    {
        gameObject.SetActive(true);
        petName.text = string.Format("{0}{1}", periods[(info.lv-1)/2],info.name);
        petHeadImage.sprite = AtlasManager.Instance.GetSprite(string.Format("{0}_{1}", info.img, (info.lv - 1) / 2 + 1));
        // bgColor has six entries, one per level: level 4 uses colour index 3, stage label 1 and
        // sprite suffix 2.
        petHeadBg.color = bgColor[info.lv-1];
        petHeadImage.SetNativeSize();
        petTip.text = info.nextTip;
    }

    
}
