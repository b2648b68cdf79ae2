/*
 * Plain data shapes for ranking-related JSON messages. The login, score-upload and world-rankings
 * requests each carry an rpc number and an openId. RankingData, marked Serializable, holds one
 * ranked entry as strings.
 */
using LitJson;
using UnityEngine;

public class LoginJson
{
    public int rpc;
    public string openId;
    public string avatarUrl;
    public string userName;
}

public class UploadScoreJson
{
    public int rpc;
    public string openId;
    public string score;
}

public class WorldRankings
{
    public int rpc;
    public string openId;
    public int rankStart;
    public int count;
    public bool isSelf;
}

[System.Serializable]
public class RankingData
{
    public string openId;
    public string score;
    public string userName;
    public string avatarUrl;
    public string rankIndex;
}
