/*
 * Exit confirmation: "Exit" saves the app data and quits, "Cancel" closes the dialog, and any
 * other key only plays the click sound.
 */
using UnityEngine;

public class ExitDlg : BaseDlg
{
    public void OnBtnListener(string btnKey)
    {
        MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundBtn);
        switch (btnKey)
        {
            case "Exit":
                AppData.Instance.SaveData();
                Application.Quit();
                Debug.Log("Application.Quit()");
                break;
            case "Cancel":
                OnHide();
                break;
            default:
                break;
        }
    }
}
