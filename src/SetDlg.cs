/*
 * Settings dialog that mirrors SoundManager. OnShow calls OnRefresh to copy the music, sound and
 * volume state into the controls. OnBtnListener writes control changes back and plays the matching
 * on or off animation on the button images.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetDlg : BaseDlg {

    [SerializeField]
    [Header("音乐开关")]
    Toggle musicToggle;
    [SerializeField]
    [Header("音效开关")]
    Toggle powerToggle;
    [SerializeField]
    [Header("音量开关")]
    Slider slider;
    [SerializeField]
    [Header("音乐按钮")]
    Image musicImage;
    [SerializeField]
    [Header("音效按钮")]
    Image powerImage;

    public void OnBtnListener(GameObject obj)
    {
        switch (obj.name)
        {
            case "HideBtn":
                OnHide();
                SoundManager.Instance.Play(Constants.SoundId.SoundBtn);
                break;
            case "MusicToggle":
                SoundManager.Instance.Play(Constants.SoundId.SoundBtn);
                // The sender toggle's new isOn value becomes the stored setting, and the animator
                // state is then chosen to match it.
                SoundManager.Instance.IsMusicOn = obj.transform.GetComponent<Toggle>().isOn;
                if (obj.transform.GetComponent<Toggle>().isOn)
                {
                    musicImage.GetComponent<Animator>().Play("MusicToggle_On");
                }
                else
                {
                    musicImage.GetComponent<Animator>().Play("MusicToggle_Off");
                }
                break;
            case "PowerToggle":
                SoundManager.Instance.Play(Constants.SoundId.SoundBtn);
                SoundManager.Instance.IsPowerOn = obj.transform.GetComponent<Toggle>().isOn;
                if (obj.transform.GetComponent<Toggle>().isOn)
                {
                    powerImage.GetComponent<Animator>().Play("PowerToggle_On");
                }
                else
                {
                    powerImage.GetComponent<Animator>().Play("PowerToggle_Off");
                }
                break;
            case "Slider":
                // The slider writes the volume on every change and, unlike the other controls,
                // plays no click sound.
                SoundManager.Instance.Volume = obj.transform.GetComponent<Slider>().value;
                break;
            case "MakeBtn":
                // Opens the make dialog on top without hiding this one.
                UIMgr.Instance.ShowDlg(Enums.DlgId.DlgMake);
                SoundManager.Instance.Play(Constants.SoundId.SoundBtn);
                break;
        }
    }

    public override void OnRefresh()
    {
        base.OnRefresh();
        // Pushes the stored settings into the controls, so they show current values each time the
        // dialog opens.
        musicToggle.isOn = SoundManager.Instance.IsMusicOn;
        powerToggle.isOn = SoundManager.Instance.IsPowerOn;
        slider.value = SoundManager.Instance.Volume;
    }

    public override void OnShow(object objs)
    {
        base.OnShow(objs);
        OnRefresh();
    }
}
