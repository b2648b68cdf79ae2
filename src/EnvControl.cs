/*
 * Switches environments through additive scenes. A ChangeEnv event makes ShowEnv load or activate
 * the scene of the matching envInfos entry and unload the loaded scenes of all other entries.
 * Start raises that event with the saved env. SceneLoad stores the loaded Scene on its entry and
 * makes it the active scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnvControl : MonoBehaviour
{
    public List<Constants.EnvInfo> envInfos;
    /// <summary>
    /// Set when a load starts and cleared in SceneLoad. While it is true, ShowEnv returns at once
    /// and ignores further switches.
    /// </summary>
    bool isShowing; 
    public void Awake()
    {
        SceneManager.sceneLoaded += SceneLoad;
        SceneManager.sceneUnloaded += SceneUnloaded;
        MonoSingleton<EventCenter>.Instance.AddEvent(EventCenter.EventKey.ChangeEnv, ShowEnv);
    }

    public void OnDestroy()
    {
        SceneManager.sceneLoaded -= SceneLoad;
        SceneManager.sceneUnloaded -= SceneUnloaded;
        // Removes the same handlers Awake added, so a destroyed object no longer receives scene or
        // env callbacks.
        MonoSingleton<EventCenter>.Instance.DelEvent(EventCenter.EventKey.ChangeEnv, ShowEnv);
    }

    public void Start()
    {
        MonoSingleton<EventCenter>.Instance.TriggerEvent(EventCenter.EventKey.ChangeEnv, AppData.Instance.env);
    }

    public void ShowEnv(object env)
    {
        Debug.Log("ShowEnv");
        if (env == null || isShowing)
            return;
        foreach (var item in envInfos)
        {
            if (env != null && item.env == (Constants.EnvType)env)
            {
                if (item.scene.isLoaded)
                {
                    SceneManager.SetActiveScene(item.scene);
                }
                else
                {
                    isShowing = true;
                    SceneManager.LoadScene(item.sceneName, LoadSceneMode.Additive);
                }
            }
            else
            {
                if (item.scene.isLoaded)
                {
                    SceneManager.UnloadSceneAsync(item.scene);
                }
            }
        }
    }

    public void SceneLoad(Scene scene, LoadSceneMode mode)
    {
        Debug.Log("SceneLoad:" + scene.name);
        // Matches by scene name. A scene not in the list is ignored and leaves isShowing
        // unchanged.
        var info = envInfos.Find(item => item.sceneName == scene.name);
        if (info != null)
        {
            isShowing = false;
            info.scene = scene;
            SceneManager.SetActiveScene(scene);
        }
    }

    public void SceneUnloaded(Scene scene)
    {
    }
}
