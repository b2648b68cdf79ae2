/*
 * Shows objs[0] as text, where objs must be an object array, and closes itself after two seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Enums;
using Constants;

public class TipDlg : BaseDlg
{
    [SerializeField]
    private Text tipText = null;

    public override void OnShow(object objs)
    {
        base.OnShow(objs);

        tipText.text = (objs as object[])[0].ToString();

        Invoke("OnHide", 2f);
    }
}
