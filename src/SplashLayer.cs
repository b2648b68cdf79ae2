/*
 * Waits two seconds, loads MainScene asynchronously, waits one more frame, then asks UIMgr to show
 * the sign layer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashLayer : BaseLayer
{
    /// <summary>
    /// Replaces BaseLayer's Start without calling it.
    /// </summary>
    protected override void Start()
    {
        StartCoroutine(LoadGame());
    }
   

    public IEnumerator LoadGame()
    {
        yield return new WaitForSeconds(2f);
        yield return SceneManager.LoadSceneAsync("MainScene");
        yield return null;
        UIMgr.Instance.ShowLayer(Enums.LayerId.LayerSign);
    }
   

}
