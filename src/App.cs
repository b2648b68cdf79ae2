/*
 * Boots the app: Awake caps the frame rate at 60 and starts DOTween, Start adds tasks for the time
 * that has passed, Update keeps the timers and timestamps current, and losing focus saves AppData.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class App : MonoSingleton<App>
{
    public override void Awake()
    {
        base.Awake();
        Application.targetFrameRate = 60;
        DOTween.Init();
    }

    void Start()
    {
        //开始刷新任务
        int count = (int)(Utils.SecondsToDateTime(AppData.Instance.outTime) -
                          Utils.SecondsToDateTime(AppData.Instance.curTime)).TotalSeconds / 21600;

        StartCoroutine(Utils.Init());

        // One task is added for each whole 21600 seconds between curTime and outTime, up to three
        // held tasks. For example, 13 hours gives 46800 / 21600 = 2 by integer division, so two
        // tasks are added.
        while (count > 0 && AppData.Instance.taskInfos.Count < 3)
        {
            AppData.Instance.taskInfos.Add(ConfigManager.Instance.taskConfig.GetRandomTask());
            count--;
            // curTime moves to now after each added task, so the time already used up is not
            // counted again.
            AppData.Instance.curTime = Utils.DateTimeToSeconds(System.DateTime.Now);
        }
    }

    void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            Debug.Log("OnApplicationFocus");
            AppData.Instance.SaveData();
        }
    }

    void Update()
    {
        AppData.Instance.taskTime -= Time.deltaTime;
        // Both stamps are refreshed every frame, so whenever SaveData runs from
        // OnApplicationFocus, outTime holds the current time.
        AppData.Instance.lastOutTime = Utils.DateTimeToSeconds(System.DateTime.Now);
        AppData.Instance.outTime = Utils.DateTimeToSeconds(System.DateTime.Now);
    }
}
