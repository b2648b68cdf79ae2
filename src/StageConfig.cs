using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Table of stage layouts per environment, each tied to a plate count. ReSet parses comma-separated
/// distance and stage-type lists, and GetStageInfo picks the layout for the current number of
/// plates.
/// </summary>
public class StageConfig : AbstractConfig
{
    public List<Constants.StageInfo> infos;
    internal override void GeneralList()
    {

    }

    internal override void InitDict()
    {

    }

    /// <summary>
    /// Returns the first row, in table order, for env whose plate is at least plateCount. If there
    /// is none, it falls back to that env's row with the largest plate. For example, with rows at
    /// plates 10, 20 and 30, plateCount 15 gives 20 and 35 gives 30. It returns null only when the
    /// env has no rows.
    /// </summary>
    public Constants.StageInfo GetStageInfo(int plateCount, Constants.EnvType env)
    {
        Constants.StageInfo stageInfo = infos.Find(item => {
            return item.env == env && item.plate >= plateCount;
            });
        if (stageInfo == null)
        {
            foreach (var item in infos)
            {
                if (item.env == env)
                {
                    if (stageInfo == null)
                    {
                        stageInfo = item;
                    }
                    else if (item.plate > stageInfo.plate)
                    {
                        stageInfo = item;
                    }
                }
            }
        }
        return stageInfo;
    }

    internal override void ReSet(List<List<string>> data)
    {
        if (infos == null)
        {
            infos = new List<Constants.StageInfo>();
        }
        infos.Clear();
        foreach (var item in data)
        {
            Constants.StageInfo info = new Constants.StageInfo();
            // The index uses TryParse, so a bad cell leaves it at 0, while the other numeric cells
            // throw.
            int.TryParse(item[0], out info.index);
            info.env = (Constants.EnvType)int.Parse(item[1]);
            info.plate = int.Parse(item[2]);
            // Cells 3 and 4 are comma-separated lists. Distances are read with the invariant
            // culture, and the integers are cast to StageType.
            info.dis = new List<float>(Array.ConvertAll(item[3].Split(','), s => float.Parse(s, CultureInfo.InvariantCulture)));
            info.stageTypes = new List<Constants.StageType>(Array.ConvertAll(item[4].Split(','), s => (Constants.StageType)int.Parse(s)));

            infos.Add(info);
        }
    }
}
