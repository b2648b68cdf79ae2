using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Table of tasks loaded from string rows. GetTask looks a task up by id, GetTasks slices by list
/// position, and GetRandomTask draws a task the player does not already hold, checked against
/// AppData's current taskInfos.
/// </summary>
public class TaskConfig : AbstractConfig
{
    public List<Constants.TaskInfo> infos;

    internal override void GeneralList()
    {
        
    }

    internal override void InitDict()
    {
        
    }

    /// <summary>
    /// Clears infos without a null check. Columns 6 and 8 are integers cast to TaskType and
    /// LimitType.
    /// </summary>
    internal override void ReSet(List<List<string>> data)
    {
        infos.Clear();
        foreach (var item in data)
        {
            Constants.TaskInfo taskInfo = new Constants.TaskInfo();

            taskInfo.taskId = int.Parse(item[0]);
            taskInfo.taskText = item[1];
            taskInfo.heartImage = item[2];
            taskInfo.hookImage = item[3];
            taskInfo.taskBg = item[4];
            taskInfo.target = int.Parse(item[5]);
            taskInfo.taskType = (Constants.TaskType)int.Parse(item[6]);
            taskInfo.heartReward = int.Parse(item[7]);
            taskInfo.limitType = (Constants.LimitType)int.Parse(item[8]);
            infos.Add(taskInfo);
        }
    }
    public Constants.TaskInfo GetTask(int taskId)
    {
        return infos.Find(item => {
            return item.taskId == taskId;
        });
    }

    /// <summary>
    /// Range(int, int) excludes the upper bound, so any row can be returned.
    /// </summary>
    public Constants.TaskInfo GetRandomTask()
    {
        // The loop ends when the draw lands on a task the player does not hold, or as soon as the
        // player holds at least as many tasks as the table has rows. In that second case a held
        // task can be returned.
        int rand = UnityEngine.Random.Range(0, infos.Count);
        // Rerolls while the chosen task is held and some task of the table is not.
        while (AppData.Instance.taskInfos.Contains(infos[rand]) && AppData.Instance.taskInfos.Count < infos.Count)
        {
            rand = UnityEngine.Random.Range(0, infos.Count);
        }
        return infos[rand];
    }

    /// <summary>
    /// Positions, not task ids. GetRange throws if taskStart plus count passes the end, which
    /// matters for the GetTasks(0, 3) call that creates a new profile.
    /// </summary>
    public List<Constants.TaskInfo> GetTasks(int taskStart, int count)
    {
        return infos.GetRange(taskStart, count);
    }
}
