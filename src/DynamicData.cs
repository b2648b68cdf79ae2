using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-run state kept in a lazily created singleton. It is never saved. Reset clears it between
/// runs but leaves petCoin and tempTickets unchanged.
/// </summary>
public class DynamicData
{
    public List<int> createPet = new List<int>();

    public int petCoin;

    public int plateCount;

    public int reliveCount;

    public int tempTickets = 0;

    private int _score;
    /// <summary>
    /// Assigning a score also raises AppData's maxScore when the new value is higher. For example,
    /// with maxScore 120, setting 150 stores 150 in both, and a later reset to 0 leaves maxScore at
    /// 150.
    /// </summary>
    public int score {
        set {
            _score = value;
            if (_score > AppData.Instance.maxScore)
            {
                AppData.Instance.maxScore = _score;
            }
        }
        get { return _score; }
    }

    public int rateTip;

    private static DynamicData _sInstance;
    public static DynamicData Instance
    {
        get
        {
            if (_sInstance == null)
            {
                _sInstance = new DynamicData();
            }
            return _sInstance;
        }
    }

    private DynamicData()
    {

    }

    /// <summary>
    /// Goes through the score setter, so resetting to 0 never lowers the saved best.
    /// </summary>
    public void Reset()
    {
        createPet.Clear();
        score = 0;
        plateCount = 0;
        reliveCount = 0;
        rateTip = 0;
    }
}
