/*
 * Upgrade-success pop-up that plays a pet or farm animation, chosen by comparing objs[0] as a
 * string with "Pet" or "Farm"; any other value plays neither. It closes itself after two seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Enums;
using Constants;
/// <summary>
/// 升级成功界面
/// </summary>
public class UpSuccessDlg : BaseDlg {

    [SerializeField]
    private GameObject img = null;

    private string pet = "Pet";
    private string farm = "Farm";

    public override void OnShow(object objs)
    {
        if (pet==(objs as object[])[0].ToString())
        {
            img.GetComponent<Animator>().Play("UpPetSuccess");
        }
        if (farm==(objs as object[])[0].ToString())
        {
            img.GetComponent<Animator>().Play("UpSuccessed");
        }
        
        base.OnShow(objs);
        Invoke("OnHide", 2f);
    }
}
