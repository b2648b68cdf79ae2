using System.Collections.Generic;


/// <summary>
/// Table of preset ranking entries. Rows are loaded in file order, GetRank finds an entry by its
/// rank number, and GetRanks slices a range by list position.
/// </summary>
public class RankConfig : AbstractConfig
{
    public List<Constants.RankInfo> infos;

    internal override void GeneralList()
    {
        
    }

    internal override void InitDict()
    {
        
    }

    /// <summary>
    /// Clears infos without a null check. Columns are read as rank number, head image, nickname,
    /// score and background.
    /// </summary>
    internal override void ReSet(List<List<string>> data)
    {
        infos.Clear();
        foreach (var item in data)
        {
            Constants.RankInfo rankInfo = new Constants.RankInfo();

            rankInfo.rankIndex = int.Parse(item[0]);
            rankInfo.headImage = item[1];
            rankInfo.nickName = item[2];
            rankInfo.rankScore = int.Parse(item[3]);
            rankInfo.rankBg = item[4];
            infos.Add(rankInfo);
        }
    }

    public Constants.RankInfo GetRank(int rankIndex)
    {
        return infos.Find(item => {
            return item.rankIndex == rankIndex;
        });
    }

    /// <summary>
    /// Takes list positions, not rankIndex values. GetRange throws when rankStart plus count passes
    /// the end, so 0 and 10 on a table of 8 rows fails.
    /// </summary>
    public List<Constants.RankInfo> GetRanks(int rankStart, int count)
    {
        return infos.GetRange(rankStart, count);
    }
}
