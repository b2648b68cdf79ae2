/*
 * Shop dialog click handler. Each click plays the button sound, and both the hide button and the
 * shop button close the dialog.
 */
using System.Collections.Generic;
using UnityEngine;


public class ShopDlg : BaseDlg 
{
    static Dictionary<string, int> gp;

    public void OnBtnListener(GameObject obj)
    {
        // The sound plays before the name is matched, so it also plays for names that no case
        // handles.
        SoundManager.Instance.Play(Constants.SoundId.SoundBtn);
        switch (obj.name)
        {
            case "HideBtn":
                OnHide();
                break;
            case "ShopBtn":
                OnHide();
                break;
            case "Btn_0":
                break;
            case "Btn_1":
                break;
            case "Btn_2":
                break;
            case "Btn_3":
                break;
            case "Btn_4":
                break;
            case "Btn_5":
                break;

        }
    }
}
