using System.Collections.Generic;

/// <summary>
/// Table of maps keyed by environment type. ReSet reads the rows, and GetMapInfo returns the first
/// map whose mapType matches, or null.
/// </summary>
public class MapConfig : AbstractConfig
{
    public List<Constants.MapInfo> infos;
    public Constants.MapInfo GetMapInfo(Constants.EnvType env)
    {
        return infos.Find(item => {
            return item.mapType == env;
        });
    }
    internal override void ReSet(List<List<string>> data)
    {
        if (infos == null)
        {
            infos = new List<Constants.MapInfo>();
        }
        else
        {
            infos.Clear();
        }

        foreach (var item in data)
        {
            Constants.MapInfo info = new Constants.MapInfo();

            // The first column is an integer that is cast straight to EnvType, so values outside
            // the enum are kept without complaint.
            info.mapType = (Constants.EnvType)int.Parse(item[0]);
            info.mapTip = item[1];
            info.target = int.Parse(item[2]);
            info.sceneName = item[3];
            info.unlockCoin = int.Parse(item[4]);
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
