/*
 * Scene-unlock dialog. OnShow takes an object array whose first element is the unlocked
 * environment type, shows its map tip and activates the matching envs entry. The button loads
 * MainScene and then closes this dialog and the task tip before returning to the main layer and
 * the boat camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PassDlg : BaseDlg
{
    [SerializeField]
    private GameObject[] envs;
    [SerializeField]
    private Text envText;
    public override void OnShow(object objs)
    {
        // objs must be an object[] whose first element is the EnvType; envs is indexed by that
        // enum's integer value.
        Constants.MapInfo info = ConfigManager.Instance.mapConfig.GetMapInfo((Constants.EnvType)(objs as object[])[0]);
        envText.text = "恭喜解锁新场景" + info.mapTip;
        for (int i = 0; i < envs.Length; i++)
        {
            envs[i].SetActive(i == (int)(objs as object[])[0]);
        }
        base.OnShow(objs);
    }

    public void OnBtnListener()
    {
        StartCoroutine(ReturnBoat());
    }
    public System.Collections.IEnumerator ReturnBoat()
    {
        yield return null;
        // The UI and camera steps below run only after MainScene has finished loading.
        yield return SceneManager.LoadSceneAsync("MainScene");

        yield return null;
        OnHide();
        // The run's task tip is closed on the way back to the ark, as PauseDlg and SettlementDlg do.
        ((TaskTipDlg)MonoSingleton<UIMgr>.Instance.GetDlg(Enums.DlgId.DlgTaskTip)).OnHide();
        MonoSingleton<UIMgr>.Instance.ShowLayer(Enums.LayerId.LayerMain);
        MonoSingleton<MainCamera>.Instance.ChangeCamera(Constants.CameraType.CameraBoat);
    }
}
