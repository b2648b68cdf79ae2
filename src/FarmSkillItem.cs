/*
 * Writes the given farm skill text into its Text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class FarmSkillItem : MonoBehaviour
{
    [SerializeField]
    private Text farmSkillTip;
    public void OnShow(string info)
    {
        farmSkillTip.text = info;
    }

}
