/*
 * One row in the task pop-up: it checks its task on refresh and pays the reward. OnRefresh formats
 * the text from AppData counters. When the target is met and the id is not yet in completeTasks,
 * it starts HeartAnimPlay. That coroutine records completion, adds the hearts, plays the heart
 * animation, removes the task from AppData.Instance.taskInfos, raises HeartUp with the new total
 * and refreshes the row into its completed text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Enums;
using Constants;

public class TaskTipItem : MonoBehaviour
{
    [SerializeField]
    private Text taskTip = null;
    [SerializeField, Header("爱心奖励")]
    private Text heartReward = null;
    [SerializeField, Header("爱心动画")]
    private Animation heartAnim = null;
    [SerializeField]
    private GameObject heartPrefab = null;
    [SerializeField]
    private GameObject content = null;

    /// <summary>
    /// Task shown by this row. OnShow must set it before OnRefresh or HeartAnimPlay runs.
    /// </summary>
    private TaskInfo _info;



    public void OnShow(TaskInfo info)
    {
        _info = info;

        // Activation comes before OnRefresh because Unity cannot start a coroutine on an inactive
        // GameObject, and OnRefresh may start HeartAnimPlay.
        this.gameObject.SetActive(true);
        OnRefresh();

        
    }

    public void OnRefresh()
    {
        Debug.Log("tasktipdlg...");
        // The reward label is a plus sign followed by the reward; for example, a reward of 5 gives
        // "+5".
        heartReward.text = "+" + _info.heartReward.ToString();

        switch (_info.taskType)
        {
            //农场最大搬动
            case TaskType.PlateCount:
                // For PlateCount, slot 0 gets the target and slot 1 the current plateCount. The
                // other counter types pass the counter in both slot 0 and slot 1.
                taskTip.text = string.Format(_info.taskText, _info.target, AppData.Instance.plateCount, _info.target);
                // Meeting the target only starts the coroutine; the id is added inside it, before
                // its first wait.
                if (AppData.Instance.plateCount >= _info.target && !AppData.Instance.completeTasks.Contains(_info.taskId))
                {
                   
                    Debug.Log("PlateCount complete");

                    StartCoroutine(HeartAnimPlay());
                }
                else
                {
                }
                if (AppData.Instance.completeTasks.Contains(_info.taskId))
                {

                    taskTip.text = string.Format(_info.taskText, _info.target, _info.target, _info.target);
                }
                break;
            //农场拯救小动物
            case TaskType.SavePetCount:
                taskTip.text = string.Format(_info.taskText, AppData.Instance.petDatas.Count, AppData.Instance.petDatas.Count, _info.target);
                if (AppData.Instance.petDatas.Count >= _info.target && !AppData.Instance.completeTasks.Contains(_info.taskId))
                {
                  
                    Debug.Log("SavePetCount complete");
                    StartCoroutine(HeartAnimPlay());
                }
                else
                {
                }
                if (AppData.Instance.completeTasks.Contains(_info.taskId))
                {
                    taskTip.text = string.Format(_info.taskText, _info.target, _info.target, _info.target);
                }
                break;
            //最高分数
            case TaskType.BestScore:
                // BestScore shows only the target; maxScore decides completion but is not
                // formatted into the text.
                taskTip.text = string.Format(_info.taskText, _info.target);
                if (AppData.Instance.maxScore >= _info.target && !AppData.Instance.completeTasks.Contains(_info.taskId))
                {
              
                    Debug.Log("BestScore complete");
                    StartCoroutine(HeartAnimPlay());
                }
                else
                {
                }
                if (AppData.Instance.completeTasks.Contains(_info.taskId))
                {
                    taskTip.text = string.Format(_info.taskText, _info.target, _info.target, _info.target);
                }
                break;
            //英雄个数
            case TaskType.HeroCount:
                taskTip.text = string.Format(_info.taskText, AppData.Instance.heroDatas.Count, AppData.Instance.heroDatas.Count, _info.target);
                if (AppData.Instance.heroDatas.Count >= _info.target && !AppData.Instance.completeTasks.Contains(_info.taskId))
                {
                   
                    Debug.Log("HeroCount complete");
                    StartCoroutine(HeartAnimPlay());
                }
                else
                {
                }
                if (AppData.Instance.completeTasks.Contains(_info.taskId))
                {
                    taskTip.text = string.Format(_info.taskText, _info.target, _info.target, _info.target);
                }
                break;
            //提升方舟等级任务
            case TaskType.UpArk:
                taskTip.text = string.Format(_info.taskText, AppData.Instance.arkLv, AppData.Instance.arkLv, _info.target);
                if (AppData.Instance.arkLv >= _info.target && !AppData.Instance.completeTasks.Contains(_info.taskId))
                {
                   
                    Debug.Log("UpArk complete");
                    StartCoroutine(HeartAnimPlay());
                }
                else
                {
                }
                if (AppData.Instance.completeTasks.Contains(_info.taskId))
                {
                    taskTip.text = string.Format(_info.taskText, _info.target, _info.target, _info.target);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The order matters. Completion is recorded and the hearts are paid first, so a row closed
    /// during the 1.5-second animation still pays; after it the task is removed from the shared
    /// list and the HeartUp listeners are told.
    /// </summary>
    IEnumerator HeartAnimPlay()
    {
        // The id is added before the first yield, so any OnRefresh during the wait finds it in
        // completeTasks and starts no second payout.
        AppData.Instance.completeTasks.Add(_info.taskId);
        // Hearts grow by the task's reward; for example, 40 hearts with a reward of 5 become 45.
        AppData.Instance.heartCount += _info.heartReward;
        heartPrefab.SetActive(true);
        heartAnim.Play("AddDiamondAnim");
        yield return new WaitForSeconds(1.5f);
        MonoSingleton<SoundManager>.Instance.Play(SoundId.SoundPetCoin);
        heartPrefab.SetActive(false);
        // The task leaves the shared list here, but this row is not hidden; it is only refreshed
        // below.
        AppData.Instance.taskInfos.Remove(_info);
        // HeartUp carries the new heart total as its argument.
        MonoSingleton<EventCenter>.Instance.TriggerEvent(EventCenter.EventKey.HeartUp, AppData.Instance.heartCount);
        yield return null;
        // With the id now in completeTasks, this refresh takes only the completed branch and
        // writes the target into every slot.
        OnRefresh();
        yield return null;
    }
}
