/*
 * Pause dialog that shows an interstitial ad when opened. ContinueBtn closes it. ArkBtn clears the
 * game layer's sliders and closes the task tip, then reloads MainScene; once it has loaded, it
 * closes this dialog, shows the main layer, plays the main sound with true as its second argument
 * and switches to the boat camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseDlg : BaseDlg
{
    public override void OnShow(object objs)
    {
        base.OnShow(objs);
        MonoSingleton<SDKManager>.Instance.ShowAdUnity(SDKManager.INTERSTITIAL, SDKManager.AdID.AdGamePause);
    }

    public void OnBtnListener(GameObject obj)
    {
        MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundBtn);
        switch (obj.name)
        {
            case "ContinueBtn":
                OnHide();
                break;
            case "ArkBtn":
                ((GameLayer)MonoSingleton<UIMgr>.Instance.GetLayer(Enums.LayerId.LayerGame)).ClearAllSlider();
                ((TaskTipDlg)MonoSingleton<UIMgr>.Instance.GetDlg(Enums.DlgId.DlgTaskTip)).OnHide();
                StartCoroutine(ReturnBoat());
                break;
            default:
                break;
        }
    }
    public System.Collections.IEnumerator ReturnBoat()
    {
        yield return SceneManager.LoadSceneAsync("MainScene");

        // Waits one more frame after the load before touching the UI.
        yield return null;
        OnHide();
        MonoSingleton<UIMgr>.Instance.ShowLayer(Enums.LayerId.LayerMain);
        MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundMain, true);
        MonoSingleton<MainCamera>.Instance.ChangeCamera(Constants.CameraType.CameraBoat);
    }
}
