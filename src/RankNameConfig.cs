using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// List of names taken from the second column of each row, with GetRandomName picking one of them
/// at random.
/// </summary>
public class RankNameConfig : AbstractConfig
{
    public List<string> nameInfos;

    internal override void GeneralList()
    {
        
    }

    internal override void InitDict()
    {
        
    }

    internal override void ReSet(List<List<string>> data)
    {
        if (nameInfos == null)
        {
            nameInfos = new List<string>();
        }
        nameInfos.Clear();
        foreach (var item in data)
        {
            nameInfos.Add(item[1]);
        }
    }

    /// <summary>
    /// The integer Range excludes its upper bound, so every index is valid. On an empty list it
    /// yields 0, and the indexer then throws.
    /// </summary>
    public string GetRandomName()
    {
        return nameInfos[UnityEngine.Random.Range(0, nameInfos.Count)];
    }
}
