/*
 * Shows the parts of one ark that belong to the current environment, and listens for ChangeEnv
 * only while the object is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArkItem : MonoBehaviour
{
    public List<Constants.ArkInfo> arkInfos;

    public void OnEnable()
    {
        EventCenter.Instance.AddEvent(EventCenter.EventKey.ChangeEnv, ShowArk);
    }

    public void OnDisable()
    {
        EventCenter.Instance.DelEvent(EventCenter.EventKey.ChangeEnv, ShowArk);
    }

    public void ShowArk(object env)
    {
        if (env == null) return;
        // The boxed env is cast to Constants.EnvType. The ArkInfo that matches it has its objects
        // turned on and its textures applied, and the objects of every other entry are hidden.
        foreach (Constants.ArkInfo info in arkInfos)
        {
            if( env!=null && info.env == (Constants.EnvType)env)
            {
                foreach (GameObject obj in info.objs)
                {
                    obj.SetActive(true);
                }

                foreach (Constants.MatInfo matInfo in info.matInfos)
                {
                    // Setting mainTexture changes the Material itself, so every renderer that uses
                    // this material shows the new texture.
                    matInfo.mat.mainTexture = matInfo.tex;
                }
            }
            else
            {
                foreach (GameObject obj in info.objs)
                {
                    obj.SetActive(false);
                }
            }
        }
    }
}
