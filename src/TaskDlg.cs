/*
 * Task list dialog with a refill timer. Each frame, Update recomputes the seconds left in a
 * six-hour window and shows them as hours and minutes. Once the window has passed while there are
 * fewer than three tasks, it adds a random task and restarts the window. OnRefresh binds the
 * stored tasks to pooled TaskItem clones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaskDlg : BaseDlg 
{
    [SerializeField]
    GameObject obj;
    [SerializeField]
    Text timeBack;

    [SerializeField]
    TaskItem taskItem;

    List<TaskItem> items = new List<TaskItem>();

    private void Update()
    {      
        // 21600 s is six hours; taskTime is that minus the seconds from curTime to outTime. For
        // example, 3000 s elapsed leaves 18600 s, shown as 5 hours 10 minutes.
        AppData.Instance.taskTime = 21600 - (int)(Utils.SecondsToDateTime(AppData.Instance.outTime) - Utils.SecondsToDateTime(AppData.Instance.curTime)).TotalSeconds;
        string str = string.Format("{0}小时{1}分后刷新",
               Mathf.FloorToInt(AppData.Instance.taskTime / 3600f),
               Mathf.FloorToInt((AppData.Instance.taskTime - Mathf.FloorToInt(AppData.Instance.taskTime / 3600f) * 3600) / 60f));

        if (str != timeBack.text)
        {
            timeBack.text = str;
        }

        // Adding a task resets curTime to now, which starts a new window; at three tasks nothing
        // is added and taskTime keeps falling below zero.
        if(AppData.Instance.taskTime < 0 && AppData.Instance.taskInfos.Count < 3)
        {
            AppData.Instance.taskInfos.Add(ConfigManager.Instance.taskConfig.GetRandomTask());
            AppData.Instance.curTime = Utils.DateTimeToSeconds(System.DateTime.Now);
        }
    }

    public override void OnShow(object objs)
    {
        taskItem.gameObject.SetActive(false);
        base.OnShow(objs);
        OnRefresh();
    }

    public void OnBtnListener(GameObject obj)
    {
        SoundManager.Instance.Play(Constants.SoundId.SoundBtn);
        switch (obj.name)
        {
            case "HideBtn":
                OnHide();
                break;
        }
    }

    public override void OnRefresh()
    {
        base.OnRefresh();
        int i = 0; ;
        for (i = 0; i < AppData.Instance.taskInfos.Count; i++)
        {
            if (items.Count > i)
            {
                items[i].OnShow(AppData.Instance.taskInfos[i]);
                items[i].gameObject.SetActive(true);
            }
            else
            {
                var item = Instantiate(taskItem.gameObject, taskItem.transform.parent).GetComponent<TaskItem>();
                item.OnShow(AppData.Instance.taskInfos[i]);
                items.Add(item);
                item.gameObject.SetActive(true);
            }
        }
        for (; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(false);
        }
        // Each clone is appended as its parent's last child, so this runs afterwards to place obj
        // after the clones when it shares their parent.
        obj.transform.SetAsLastSibling();
    }

}
