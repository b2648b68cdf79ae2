using System.Collections.Generic;
using System;
using System.Globalization;

/// <summary>
/// Table of pets where each row is one level of one pet. ReSet loads the rows and counts the
/// distinct pet ids into petCount. GetPetInfo finds a single level, GetPetInfos returns every level
/// of a pet in table order, and GetMaxLevel scans for the highest level.
/// </summary>
public class PetConfig : AbstractConfig
{
    public List<Constants.PetInfo> infos;
    public int petCount;

    public Constants.PetInfo GetPetInfo(int id, int level)
    {
        return infos.Find(
            item => {
                return item.id == id && item.lv == level;
            }
        );
    }

    /// <summary>
    /// Returns 0 when the id has no rows. For example, rows for pet 1 at levels 1, 2 and 3 give 3,
    /// whatever order they appear in.
    /// </summary>
    public int GetMaxLevel(int id)
    {
        int max = 0;
        foreach (var item in infos)
        {
            if (item.id == id && item.lv > max)
            {
                max = item.lv;
            }
        }
        return max;
    }

    /// <summary>
    /// FindAll returns a new list, which is empty when the id is unknown.
    /// </summary>
    public List<Constants.PetInfo> GetPetInfos(int id)
    {
        return infos.FindAll(item => {
            return item.id == id;
        });
    }

    /// <summary>
    /// Clears infos without a null check, so the list must already exist.
    /// </summary>
    internal override void ReSet(List<List<string>> data)
    {
        infos.Clear();
        List<int> ids = new List<int>();

        // Expects at least 16 columns; float columns are read with a dot, whatever the culture.
        foreach (var item in data)
        {
            Constants.PetInfo info = new Constants.PetInfo();

            info.id = int.Parse(item[0]);
            info.name = item[1];
            info.lv = int.Parse(item[2]);
            info.heart = int.Parse(item[3]);
            info.img = item[4];
            info.petRefresh = float.Parse(item[5], CultureInfo.InvariantCulture);
            info.ticketBuff = float.Parse(item[6], CultureInfo.InvariantCulture);
            info.bestBuff = float.Parse(item[7], CultureInfo.InvariantCulture);
            info.heartBuff = float.Parse(item[8], CultureInfo.InvariantCulture);
            info.prefab = item[9];
            info.env = (Constants.EnvType)int.Parse(item[10]);
            info.scoreTarget = int.Parse(item[11]);
            info.stageRate = float.Parse(item[12], CultureInfo.InvariantCulture);
            info.conditionType = int.Parse(item[13]);
            info.conditionCount = int.Parse(item[14]);
            info.nextTip = item[15];
            infos.Add(info);
            // Tracks ids so that petCount counts pets, not rows. For example, rows (1,lv1),
            // (1,lv2), (2,lv1) give petCount 2.
            if (!ids.Contains(info.id))
            {
                ids.Add(info.id);
            }
        }
        petCount = ids.Count;
    }

    internal override void InitDict()
    {
        
    }

    internal override void GeneralList()
    {
        
    }
}
