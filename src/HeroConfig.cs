using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Table of heroes loaded from string rows, where each hero has an id, name, texture, prefab and
/// price. GetHeroInfo finds a hero by id.
/// </summary>
public class HeroConfig : AbstractConfig
{
    public List<Constants.HeroInfo> infos;

    internal override void GeneralList()
    {
        
    }

    internal override void InitDict()
    {
        
    }

    /// <summary>
    /// Clears infos without a null check, so the list must already exist. Columns are read in the
    /// order id, name, texture, prefab and price.
    /// </summary>
    internal override void ReSet(List<List<string>> data)
    {
        infos.Clear();
        foreach (var item in data)
        {
            Constants.HeroInfo heroInfo = new Constants.HeroInfo();

            heroInfo.id = int.Parse(item[0]);
            heroInfo.name = item[1];
            heroInfo.tex = item[2];
            heroInfo.prefab = item[3];
            heroInfo.price = int.Parse(item[4]);
            infos.Add(heroInfo);
        }
    }

    public Constants.HeroInfo GetHeroInfo(int id)
    {
        return infos.Find(item => {
            return item.id == id;
        });
    }
}
