/*
 * Chest dialog that plays the "ShowNewAnim" legacy animation when shown, while its button handler
 * only plays the click sound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChestDlg : BaseDlg
{
    [SerializeField]
    [Header("宝箱")]
    private GameObject chest;
    [SerializeField]
    private Animation chestAnim;

    public void OnBtnListener(GameObject obj)
    {
        MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundBtn);
        switch (obj.name)
        {
            case "UserHeroBtn":
                break;
            default:
                break;
        }
    }

    public override void OnShow(object objs)
    {
        base.OnShow(objs);
        chestAnim.Play("ShowNewAnim");
    }

    /// <summary>
    /// 动画监听
    /// </summary>
    /// <param name="anim"></param>
    /// <param name="animName">动画状态名</param>
    /// <param name="act"></param>
    /// <param name="isLoop"></param>
    /// <returns></returns>
    public System.Collections.IEnumerator AnimListener(Animation anim, string animName, Action act = null, bool isLoop = false)
    {
        // Polls once per frame. The flag records that the named clip has been seen playing, and
        // the first frame it is no longer playing counts as its end and fires act. With isLoop the
        // flag resets, so each later play fires act again and the coroutine never ends by itself;
        // otherwise it stops after the first end. If the clip never starts, act is never called.
        bool isPlaying = false;
        while (true)
        {
            yield return null;
            if (anim.IsPlaying(animName))
            {
                isPlaying = true;
            }
            else
            {
                if (isPlaying)
                {
                    act?.Invoke();

                    if (isLoop)
                    {
                        isPlaying = false;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
    }

    public void BoxAnimCallback()
    {
    }
}
