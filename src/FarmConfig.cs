using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Table of farm stats keyed by the pair of id and level. ReSet builds the rows from string cells,
/// and GetFarmInfo finds the first row that matches both values.
/// </summary>
public class FarmConfig : AbstractConfig
{
    public List<Constants.FarmInfo> infos;

    /// <summary>
    /// Needs an exact level match: asking for a level that has no row returns null, not the nearest
    /// level.
    /// </summary>
    public Constants.FarmInfo GetFarmInfo(int id, int level)
    {
        return infos.Find(item => {
            return item.id == id && item.lv == level;
        });
    }

    /// <summary>
    /// Expects at least 11 columns per row. Column 5 is a float read with the invariant culture, so
    /// "1.5" parses the same in every locale, while the other numeric columns are integers and
    /// throw if malformed.
    /// </summary>
    internal override void ReSet(List<List<string>> data)
    {
        if (infos == null)
        {
            infos = new List<Constants.FarmInfo>();
        }
        else
        {
            infos.Clear();
        }

        foreach (var item in data)
        {
            Constants.FarmInfo info = new Constants.FarmInfo();

            info.id = int.Parse(item[0]);
            info.name = item[1];
            info.lv = int.Parse(item[2]);
            info.heart = int.Parse(item[3]);
            info.petCount = int.Parse(item[4]);
            info.stageCoinBuff = float.Parse(item[5], CultureInfo.InvariantCulture);
            info.ticketBuff = int.Parse(item[6]);
            info.scoreGrowBuff = int.Parse(item[7]);
            info.scoreBuff = int.Parse(item[8]);
            info.nextTip = item[9];
            info.heartUp = int.Parse(item[10]);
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
