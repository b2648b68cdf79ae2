/*
 * A persistent singleton that talks to a rank server by POSTing JSON wrapped under a "data" key.
 * OnEnable copies identity values from AppData, fills any still "-1" with a device id, a random
 * avatar number or a random name from config, and saves. Start logs in, and the replies chain: the
 * login reply stores the rank index and openId, then uploads the max score. The upload reply
 * stores the rank index, then loads the next ranking page into rankingDataList. Send calls the
 * receiver only on HTTP 200, so any other status ends the chain.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class Net : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. DontDestroyOnLoad keeps this object across scene loads.
    /// </summary>
    public static Net Instance;
    /// <summary>
    /// 排名起始位数
    /// </summary>
    [Header("排名起始位数")]
    public int rankStart;
    /// <summary>
    /// 是否是自己的排名
    /// </summary>
    [Header("是否是自己的排名")]
    public bool isSelf;
    /// <summary>
    /// 设备ID
    /// </summary>
    [Header("设备ID")]
    public string deviceID = "-1";
    /// <summary>
    /// 头像ID
    /// </summary>
    [Header("头像ID")]
    public string avatarID = "-1";
    /// <summary>
    /// 用户ID
    /// </summary>
    [Header("用户ID")]
    public string nickName = "-1";
    /// <summary>
    /// 排名
    /// </summary>
    [Header("排名")]
    public string rankIndex = "-1";
    /// <summary>
    /// 分数
    /// </summary>
    [Header("分数")]
    public string score = "-1";
    /// <summary>
    /// 获取排名数量
    /// </summary>
    [Header("获取排名数量")]
    public int count = 20;
    public string url = "https://wx.rankserver.example/Bridge/";
    /// <summary>
    /// Shown code only appends to it, and its length is the offset for the next page.
    /// </summary>
    public List<Constants.RankInfo> rankingDataList = new List<Constants.RankInfo>();
    private void Awake()
    {
        DontDestroyOnLoad(this);
        Instance = this;
    }
    private void OnEnable()
    {
        deviceID = AppData.Instance.deviceID;
        avatarID = AppData.Instance.avatarID;
        nickName = AppData.Instance.nickName;
        rankIndex = AppData.Instance.rankIndex;
        score = AppData.Instance.maxScore.ToString();

        // "-1" marks a value that has never been set.
        if (deviceID == "-1")
        {
            deviceID = SystemInfo.deviceUniqueIdentifier;
            if (deviceID == SystemInfo.unsupportedIdentifier)
            {
                // If the platform has no identifier, an MD5 of the current second plus a random
                // fraction is used instead.
                deviceID = Utils.GetMD5((DateTime.Now.Second + UnityEngine.Random.Range(0f, 1f)).ToString());
                Debug.Log("deviceID:" + deviceID);
            }
            AppData.Instance.deviceID = deviceID;
        }
        if (avatarID == "-1")
        {
            // The integer Random.Range excludes 16, so avatars are numbered 1 to 15.
            avatarID = UnityEngine.Random.Range(1, 16).ToString();
            AppData.Instance.avatarID = avatarID;
        }
        if (nickName == "-1")
        {
            nickName = MonoSingleton<ConfigManager>.Instance.rankNameConfig.GetRandomName();
            AppData.Instance.nickName = nickName;
        }
        // Saves after each enable, even when nothing was filled in.
        AppData.Instance.SaveData();
    }
    void Start()
    {
        Login();
    }
    /// <summary>
    /// 登录
    /// </summary>
    public void Login()
    {
        LoginJson loginJson = new LoginJson
        {
            rpc = (int)RPC.Login,
            openId = deviceID,
            avatarUrl = avatarID,
            userName = nickName
        };
        Dictionary<string, LoginJson> data = new Dictionary<string, LoginJson>()
        {
            { "data" , loginJson }
        };
        // Produces {"data":{...}}, with the fields of the LoginJson object inside.
        var body = JsonMapper.ToJson(data);
        StartCoroutine(Send(body, LoginReciver));
    }
    /// <summary>
    /// 登录返回
    /// </summary>
    /// <param name="str"></param>
    public void LoginReciver(string str)
    {
        Debug.Log("登录返回来的数据.." + str);
        JsonData reply = JsonMapper.ToObject(str);
        JsonData data = reply["msg"].ToString();

        // MsgField returns null for a missing field, so AppData keeps its old value in that case.
        JsonData openIdNode = MsgField(reply, "openId");
        JsonData rankIndexNode = MsgField(reply, "rankIndex");
        if (data != null)
        {
            if (rankIndexNode != null)
            {
                AppData.Instance.rankIndex = rankIndexNode.ToString();
            }
            if (openIdNode != null)
            {
                // Only AppData gets the server's openId. The deviceID field used by later requests
                // keeps the value from OnEnable.
                AppData.Instance.deviceID = openIdNode.ToString();
            }
        }
        AppData.Instance.SaveData();
        // The score upload starts only after a 200 reply to the login.
        UploadScore();
    }

    /// <summary>
    /// 上传分数
    /// </summary>
    public void UploadScore()
    {
        UploadScoreJson uploadJson = new UploadScoreJson
        {
            rpc = (int)RPC.UploadMaxScore,
            openId = deviceID,
            score = AppData.Instance.maxScore.ToString(),
        };
        Dictionary<string, UploadScoreJson> data = new Dictionary<string, UploadScoreJson>()
        {
            { "data" , uploadJson }
        };
        var body = JsonMapper.ToJson(data);
        StartCoroutine(Send(body, LoadScoreReciver));
    }
    /// <summary>
    /// 上传分数返回来的数据
    /// </summary>
    /// <param name="str"></param>
    public void LoadScoreReciver(string str)
    {
        Debug.Log("上传分数返回来的数据.." + str);
        JsonData reply = JsonMapper.ToObject(str);
        JsonData data = reply["msg"].ToString();
        JsonData rankIndexNode = MsgField(reply, "rankIndex");
        if (data != null && rankIndexNode != null)
        {
            AppData.Instance.rankIndex = rankIndexNode.ToString();
        }
        AppData.Instance.SaveData();
        // The ranking load starts only after a 200 reply to the upload.
        LoadRanking();
    }

    /// <summary>
    /// The reply's msg value under key, or null when msg is not an object or has no such key.
    /// </summary>
    static JsonData MsgField(JsonData reply, string key)
    {
        JsonData msg = reply["msg"];
        // Checks that msg is an object before looking up the key. A string or array msg gives
        // null.
        return msg.IsObject && msg.ContainsKey(key) ? msg[key] : null;
    }

    public delegate void WebRequestBack(string response);
    /// <summary>
    /// 发送请求
    /// </summary>
    /// <param name="body"></param>
    /// <param name="reciver"></param>
    /// <returns></returns>
    public IEnumerator Send(string body, WebRequestBack reciver)
    {
        Debug.Log("发送的数据.." + body);
        // Every request goes to the same url as a POST.
        UnityWebRequest request = new UnityWebRequest(url, "POST");
        // The JSON body is sent as UTF-8 on every platform, so non-ASCII names arrive intact.
        byte[] postBytes = Encoding.UTF8.GetBytes(body);
        request.uploadHandler = new UploadHandlerRaw(postBytes);
        request.downloadHandler = new DownloadHandlerBuffer();
        // The JSON content type is set by hand, because UploadHandlerRaw sends raw bytes.
        request.SetRequestHeader("Content-Type", "application/json");
        request.SetRequestHeader("CLEARANCE", "YOUR_CLEARANCE_TOKEN");
        yield return request.SendWebRequest();
        // Any other status, such as 404 or 500, is logged, and the receiver is not called.
        if (request.responseCode == 200)
        {
            string text = request.downloadHandler.text;
            if (reciver != null)
            {
                reciver(text);
            }
        }
        else
        {
            Debug.LogError("错误..");
        }
        // Disposed after the receiver has read the text.
        request.Dispose();
    }
    /// <summary>
    /// 加载排行榜
    /// </summary>
    public void LoadRanking()
    {
        WorldRankings rankingsJson = new WorldRankings
        {
            rpc = (int)RPC.WorldRankings,
            openId = deviceID,
            rankStart = rankingDataList.Count,
        };
        rankingsJson.count = count;
        rankingsJson.isSelf = isSelf;
        Dictionary<string, WorldRankings> data = new Dictionary<string, WorldRankings>()
        {
            { "data" , rankingsJson }
        };

        var body = JsonMapper.ToJson(data);
        StartCoroutine(Send(body, LoadRankingReciver));
    }
    public void LoadRankingReciver(string str)
    {
        Debug.Log("排行榜返回来的数据.." + str);
        JsonData reply = JsonMapper.ToObject(str);
        // The reply has to carry msg.randsData as an array. Each entry becomes one RankInfo.
        JsonData data = reply["msg"]["randsData"];
        for (int i = 0; i < data.Count; i++)
        {
            JsonData openId = data[i]["openId"];
            JsonData score = data[i]["score"];
            JsonData userName = data[i]["userName"];
            JsonData avatarId = data[i]["avatarUrl"];
            JsonData rankIndex = data[i]["rankIndex"];

            Constants.RankInfo info = new Constants.RankInfo
            {
                rankIndex = int.Parse(rankIndex.ToString()),
                rankScore = int.Parse(score.ToString()),
                nickName = userName == null ? "未知" : userName.ToString(),
                headImage = avatarId == null ? "1" : avatarId.ToString(),
                rankBg = openId.ToString() == deviceID ? "bg_01" : "bg_02",
            };

            rankingDataList.Add(info);
        }
        AppData.Instance.SaveData();
    }
}
