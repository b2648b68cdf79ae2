/*
 * Turns on the one environment object whose list index equals the env value, and hides all the
 * others, whenever ChangeEnv fires.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraEnv : MonoBehaviour
{
    public List<GameObject> envs;

    void Start()
    {
        EventCenter.Instance.AddEvent(EventCenter.EventKey.ChangeEnv, OnEnvChange);
        // Triggering right after subscribing applies the saved env at start. It also reaches every
        // other ChangeEnv listener.
        EventCenter.Instance.TriggerEvent(EventCenter.EventKey.ChangeEnv, AppData.Instance.env);
    }

    private void OnDestroy()
    {
        EventCenter.Instance.DelEvent(EventCenter.EventKey.ChangeEnv, OnEnvChange);
    }

    public void OnEnvChange(object env)
    {
        if (env == null) return;
        int envInt = (int)env;
        Debug.Log(envInt);
        for (int i = 0; i < envs.Count; i++)
        {
            envs[i].SetActive(i == envInt);
        }
    }
}
