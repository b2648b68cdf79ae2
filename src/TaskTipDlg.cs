/*
 * Task pop-up that tops up the shared task list and shows it briefly. OnShow adds random tasks for
 * the elapsed time and rebuilds the rows through OnRefresh. It then starts ShowTaskList, which
 * plays the enter animation, hides the panel after three seconds and re-shows the auxiliary button
 * on the game layer. Rows are TaskTipItem clones of the taskItem template, kept in items and
 * reused across refreshes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Enums;
using Constants;

public class TaskTipDlg : BaseDlg
{


    [SerializeField]
    private TaskTipItem taskItem = null;
    [SerializeField]
    private GameObject taskEcd = null;

    /// <summary>
    /// Row pool. After OnRefresh, items[i] shows AppData.Instance.taskInfos[i], and pooled rows
    /// past the list's length are hidden, not destroyed.
    /// </summary>
    private List<TaskTipItem> items = new List<TaskTipItem>();

    private Coroutine showTaskCoroutine = null;




    public override void OnShow(object objs)
    {
        base.OnShow(objs);

        Debug.Log(objs);
        // Each full 21600 seconds (6 hours) between curTime and outTime earns one new task. For
        // example, a 13-hour gap gives newTaskCount = 2.
        int newTaskCount = (int)((Utils.SecondsToDateTime(AppData.Instance.outTime) - Utils.SecondsToDateTime(AppData.Instance.curTime)).TotalSeconds / 21600);
        Debug.Log("OnShow:" + newTaskCount);
        // The list is capped at three tasks. With one task held and newTaskCount 5, two tasks are
        // added and the rest of the count is dropped.
        while (newTaskCount > 0 && AppData.Instance.taskInfos.Count < 3)
        {

            AppData.Instance.taskInfos.Add(MonoSingleton<ConfigManager>.Instance.taskConfig.GetRandomTask());
            newTaskCount--;
            // curTime moves to now only when a task is added, so while the list is full the
            // measured gap keeps growing.
            AppData.Instance.curTime = Utils.DateTimeToSeconds(System.DateTime.Now);


        }
        OnRefresh();

        // A show still running is stopped, so only the new one hides the panel.
        if (showTaskCoroutine != null)
        {
            StopCoroutine(showTaskCoroutine);
            showTaskCoroutine = null;
        }
        showTaskCoroutine = StartCoroutine(ShowTaskList());



    }


    public override void OnRefresh()
    {
        base.OnRefresh();

        int i = 0;



        // i carries over into the second loop, which starts at the first pooled row that has no
        // task.
        for (; i < AppData.Instance.taskInfos.Count; i++)
        {
            Debug.Log("OnRefresh:" + i);
            if (items.Count > i)
            {
                items[i].OnShow(AppData.Instance.taskInfos[i]);
                items[i].gameObject.SetActive(true);
            }
            else
            {
                // New rows are cloned under the template's parent, so they join the same layout
                // container.
                TaskTipItem item = GameObject.Instantiate(taskItem.gameObject, taskItem.transform.parent).GetComponent<TaskTipItem>();
                item.OnShow(AppData.Instance.taskInfos[i]);
                items.Add(item);
                item.gameObject.SetActive(true);

            }

        }

        for (; i < items.Count; i++)
        {
            Debug.Log("OnRefresh while:" + i);

            items[i].gameObject.SetActive(false);
        }

        // The taskEcd object is shown only when the task list is empty.
        if (AppData.Instance.taskInfos.Count == 0)
        {
            taskEcd.SetActive(true);
        }
        else
        {
            taskEcd.SetActive(false);
        }
    }


    /// <summary>
    /// Buttons are told apart by their GameObject name; any other name does nothing.
    /// </summary>
    public void OnBtnLisitener(GameObject obj)
    {
        switch (obj.name)
        {
            case "HideTaskBtn":
                transform.GetComponent<Animator>().Play("TaskTipDlg_Hide");
                break;
            case "ShowBtn":
                transform.GetComponent<Animator>().Play("TaskTipDlg_Enter");
                break;
            default:
                break;


        }
    }


    IEnumerator ShowTaskList()
    {
        transform.GetComponent<Animator>().Play("TaskTipDlg_Enter");
        yield return new WaitForSeconds(3f);
        transform.GetComponent<Animator>().Play("TaskTipDlg_Hide");
        // The auxiliary button is shown one second after the hide animation starts.
        yield return new WaitForSeconds(1f);

        (MonoSingleton<UIMgr>.Instance.GetLayer(LayerId.LayerGame) as GameLayer).ShowAuxBtn();
    }

    public override void OnHide()
    {
        base.OnHide();

    }
}
