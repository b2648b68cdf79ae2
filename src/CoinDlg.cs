/*
 * Dialog whose one button plays the click sound and closes it.
 */
using UnityEngine;

public class CoinDlg : BaseDlg
{
    public void OnBtnListener()
    {
        MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundBtn);
        OnHide();
    }
}
