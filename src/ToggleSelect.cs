/*
 * Shows one of two child objects to give a selected or unselected look.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSelect : MonoBehaviour
{
    [SerializeField]
    private GameObject selectObj;

    [SerializeField]
    private GameObject unSelectObj;

    public void SetSelect(bool isSelect)
    {
        selectObj.SetActive(isSelect);
        unSelectObj.SetActive(!isSelect);
    }
}
