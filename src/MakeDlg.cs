/*
 * Dialog whose handler plays the click sound and closes only for the object named "HideBtn".
 */
using DG.Tweening;
using UnityEngine;

public class MakeDlg : BaseDlg
{
    public void OnBtnListener(GameObject obj)
    {
        MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundBtn);
        switch (obj.name)
        {
            case "HideBtn":
                OnHide();
                break;
            default:
                break;
        }
    }
}
