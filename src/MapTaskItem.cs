/*
 * Shows one task line with a check mark. OnShow stores the TaskInfo and activates the object, then
 * OnRefresh fills the text from the AppData counter that matches the task type, so OnShow must run
 * before any OnRefresh. Each format receives the counter twice and the target third, and a
 * completed task shows the target in all three places.
 */
using UnityEngine;
using UnityEngine.UI;
using Constants;

public class MapTaskItem : MonoBehaviour
{
    [SerializeField]
    Text taskText;

    [SerializeField]
    GameObject check;

    
    TaskInfo _info;
    

    public void OnShow(TaskInfo info)
    {
        _info = info;

        this.gameObject.SetActive(true);

        OnRefresh();
    }

    public void OnRefresh()
    {
        // Task types with no case leave the text and check as they were.
        switch (_info.taskType)
        {
            case TaskType.PlateCount:
                // With a format of {0}/{2}, 3 plates and a target of 5 read 3/5; once the task id
                // is in completeTasks the line reads 5/5 and the check shows.
                taskText.text = string.Format(_info.taskText, AppData.Instance.plateCount, AppData.Instance.plateCount, _info.target);
                if (AppData.Instance.completeTasks.Contains(_info.taskId))
                {
                    check.SetActive(true);
                    taskText.text = string.Format(_info.taskText, _info.target, _info.target, _info.target);
                }
                else
                {
                    check.SetActive(false);
                    taskText.color = new Color32(97, 116, 149, 255);
                }

                break;
            case TaskType.SavePetCount:
                // Saved pets are counted as entries in petDatas, as heroes are in heroDatas below.
                taskText.text = string.Format(_info.taskText, AppData.Instance.petDatas.Count, AppData.Instance.petDatas.Count, _info.target);
                if (AppData.Instance.completeTasks.Contains(_info.taskId))
                {
                    check.SetActive(true);
                    taskText.text = string.Format(_info.taskText, _info.target, _info.target, _info.target);
                }
                else
                {
                    check.SetActive(false);
                    taskText.color = new Color32(97, 116, 149, 255);
                }
                break;
            case TaskType.BestScore:
                // Only the target is passed while the task is incomplete, so this format may use
                // {0} alone; string.Format throws on a placeholder with no argument.
                taskText.text = string.Format(_info.taskText, _info.target);
                if (AppData.Instance.completeTasks.Contains(_info.taskId))
                {
                    check.SetActive(true);
                    taskText.text = string.Format(_info.taskText, _info.target, _info.target, _info.target);
                }
                else
                {
                    check.SetActive(false);
                    taskText.color = new Color32(97, 116, 149, 255);
                }
                break;
            case TaskType.HeroCount:
                taskText.text = string.Format(_info.taskText, AppData.Instance.heroDatas.Count, AppData.Instance.heroDatas.Count, _info.target);
                
                if (AppData.Instance.completeTasks.Contains(_info.taskId))
                {
                    check.SetActive(true);
                    taskText.text = string.Format(_info.taskText, _info.target, _info.target, _info.target);

                }
                else
                {
                    check.SetActive(false);
                    taskText.color = new Color32(97, 116, 149, 255);
                }
                break;
            case TaskType.UpArk:
                // Progress here is the ark level against the target.
                taskText.text = string.Format(_info.taskText, AppData.Instance.arkLv, AppData.Instance.arkLv, _info.target);
                if (AppData.Instance.completeTasks.Contains(_info.taskId))
                {
                    check.SetActive(true);
                    taskText.text = string.Format(_info.taskText, _info.target, _info.target, _info.target);
                }
                else
                {
                    check.SetActive(false);
                    taskText.color = new Color32(97, 116, 149, 255);
                }
                break;
            default:
                break;
        }
    }
}
