/*
 * Shows one task row and settles its completion. OnShow stores the TaskInfo and calls OnRefresh.
 * OnRefresh fills the reward label and formats the task text from the matching AppData counter.
 * Once that counter reaches the target, it adds the task id to AppData.Instance.completeTasks.
 * Completion here only records the id; this row pays no hearts. After completion, every task type
 * formats its text with the target in all three slots.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Enums;
using Constants;

public class TaskItem : MonoBehaviour
{
    [SerializeField, Header("任务文本")]
    private Text taskText = null;
    [SerializeField, Header("完成标识刷新按钮")]
    private Image heartImage = null;
    [SerializeField, Header("背景图片")]
    private Image taskBg = null;
    [SerializeField, Header("爱心奖励")]
    private Text heartReward = null;
    [SerializeField]
    private GameObject content = null;

    /// <summary>
    /// Task shown by this row. OnShow sets it, and OnRefresh reads it, so OnShow must run first.
    /// </summary>
    private TaskInfo _info;


    public void OnShow(TaskInfo info)
    {
        _info = info;
        // The refresh runs before the object is activated, so the row first appears already
        // filled.
        OnRefresh();

        this.gameObject.SetActive(true);
    }

    public void OnRefresh()
    {
        
        // The reward label is a plus sign followed by the reward; for example, a reward of 5 gives
        // "+5".
        heartReward.text = "+"+_info.heartReward.ToString();
        switch (_info.taskType)
        {
            //农场最大搬动
            case TaskType.PlateCount:
                // Format slots 0 and 1 get the current count and slot 2 gets the target. With
                // plateCount 3 and target 10, a template using {1}/{2} reads 3/10.
                taskText.text = string.Format(_info.taskText, AppData.Instance.plateCount, AppData.Instance.plateCount, _info.target);
                // Only the first pass that meets the target records the id. The nested OnRefresh
                // then finds the id already in completeTasks and skips this branch, so the
                // recursion is one level deep.
                if(AppData.Instance.plateCount >= _info.target && !AppData.Instance.completeTasks.Contains(_info.taskId))
                {
                  
                    AppData.Instance.completeTasks.Add(_info.taskId);
                    OnRefresh();
   
                } else
                {
                   
                }
                // A completed task shows the target in every slot, so its progress reads as
                // target/target whatever the counter now holds.
                if (AppData.Instance.completeTasks.Contains(_info.taskId))
                {

                    taskText.text = string.Format(_info.taskText, _info.target, _info.target, _info.target);
                }
                break;
            //农场拯救小动物
            case TaskType.SavePetCount:
                taskText.text = string.Format(_info.taskText, AppData.Instance.petDatas.Count, AppData.Instance.petDatas.Count, _info.target);
                if (AppData.Instance.petDatas.Count >= _info.target && !AppData.Instance.completeTasks.Contains(_info.taskId))
                {
                    
                    AppData.Instance.completeTasks.Add(_info.taskId);
                    OnRefresh();
                }
                else
                {
                    // Only this task type turns heartImage on, and only when this pass is not
                    // recording completion.
                    heartImage.gameObject.SetActive(true);
                }
                if (AppData.Instance.completeTasks.Contains(_info.taskId))
                {
                    taskText.text = string.Format(_info.taskText, _info.target, _info.target, _info.target);
                }
                break;
            //最高分数
            case TaskType.BestScore:
                // BestScore passes only the target, so its template can use slot 0 alone. maxScore
                // decides completion but is never formatted into the text.
                taskText.text = string.Format(_info.taskText, _info.target);
                if (AppData.Instance.maxScore >= _info.target && !AppData.Instance.completeTasks.Contains(_info.taskId))
                {
                   
                    AppData.Instance.completeTasks.Add(_info.taskId);
                    OnRefresh();
                }
                else
                {
                }
                if (AppData.Instance.completeTasks.Contains(_info.taskId))
                {
                    taskText.text = string.Format(_info.taskText, _info.target, _info.target, _info.target);
                }
                break;
            //英雄个数
            case TaskType.HeroCount:
                taskText.text = string.Format(_info.taskText, AppData.Instance.heroDatas.Count, AppData.Instance.heroDatas.Count, _info.target);
                if (AppData.Instance.heroDatas.Count >= _info.target && !AppData.Instance.completeTasks.Contains(_info.taskId))
                {
                
                    AppData.Instance.completeTasks.Add(_info.taskId);
                    OnRefresh();
                }
                else
                {
                }
                if (AppData.Instance.completeTasks.Contains(_info.taskId))
                {
                    taskText.text = string.Format(_info.taskText, _info.target, _info.target, _info.target);
                }
                break;
            //提升方舟等级任务
            case TaskType.UpArk:
                taskText.text = string.Format(_info.taskText, AppData.Instance.arkLv, AppData.Instance.arkLv, _info.target);
                if (AppData.Instance.arkLv >= _info.target && !AppData.Instance.completeTasks.Contains(_info.taskId))
                {
                
                    AppData.Instance.completeTasks.Add(_info.taskId);
                    OnRefresh();
                }
                else
                {
                }
                if (AppData.Instance.completeTasks.Contains(_info.taskId))
                {
                    taskText.text = string.Format(_info.taskText, _info.target, _info.target, _info.target);
                }
                break;
            default:
                break;
        }
    }
}
