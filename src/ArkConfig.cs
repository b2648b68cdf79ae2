/*
 * Table of ark levels. ReSet fills the list from rows of strings, and GetArkInfo looks rows up by
 * level.
 */
using System.Collections.Generic;

public class ArkConfig : AbstractConfig
{
    public List<Constants.ArkInfo> infos;

    /// <summary>
    /// Matches on lv, not id. It returns the first row with that level, or null.
    /// </summary>
    public Constants.ArkInfo GetArkInfo(int level)
    {
        return infos.Find(item => { 
            return item.lv == level;
        });
    }

    /// <summary>
    /// Each row is read as id, lv, name, tip, heart cost and ticket count. int.Parse throws on any
    /// non-numeric cell, and any existing rows are cleared first.
    /// </summary>
    internal override void ReSet(List<List<string>> data)
    {
        if (infos == null)
        {
            infos = new List<Constants.ArkInfo>();
        }
        else
        {
            infos.Clear();
        }

        foreach (var item in data)
        {
            Constants.ArkInfo info = new Constants.ArkInfo();

            info.id = int.Parse(item[0]);
            info.lv = int.Parse(item[1]);
            info.name = item[2];
            info.arkTip = item[3];
            info.arkUpHeart = int.Parse(item[4]);
            info.arkTicket = int.Parse(item[5]);
            infos.Add(info);
        }
    }

    internal override void InitDict()
    {
        
    }

    internal override void GeneralList()
    {
        
    }
}
