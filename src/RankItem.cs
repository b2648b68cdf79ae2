/*
 * Displays one leaderboard row from a RankInfo and slides its content in. OnShow stores the info
 * and calls OnRefresh, which writes the one-based rank, its colour, the avatar, name, score and
 * background sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class RankItem : MonoBehaviour 
{
    [SerializeField]
    Text rankIndex;
    [SerializeField]
    Image headImage;
    [SerializeField]
    Text nickName;
    [SerializeField]
    Text rankScore;
    [SerializeField]
    Image rankBg;

    [SerializeField]
    GameObject content;

    Constants.RankInfo _info;

    public void OnShow(Constants.RankInfo info)
    {
        // Passing the same info again returns early, so the row neither refreshes nor replays its
        // slide-in.
        if (_info == info)
            return;

        UnityEngine.Debug.Log(UnityEngine.JsonUtility.ToJson(info));
        _info = info;
        OnRefresh();
        gameObject.SetActive(true);
        // The content starts 600 units to the left and tweens to 0 over 0.5 s, with a delay of 0.1
        // s per rank, so rank index 5 starts after 0.5 s and the rows cascade.
        content.GetComponent<RectTransform>().anchoredPosition = new UnityEngine.Vector2(-600, 0);
        content.transform.DOLocalMoveX(0, 0.5f).SetDelay(_info.rankIndex * 0.1f);
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    internal void OnRefresh()
    {
        rankIndex.text = (_info.rankIndex + 1).ToString();
        // Only the first three rank indices get their own colours; every later rank shares the
        // last one.
        if (_info.rankIndex == 0)
            rankIndex.color = new UnityEngine.Color32(34, 172, 30, 255);
        else if (_info.rankIndex == 1)
            rankIndex.color = new UnityEngine.Color32(220, 134, 96, 255);
        else if (_info.rankIndex == 2)
            rankIndex.color = new UnityEngine.Color32(79, 130, 222, 255);
        else
            rankIndex.color = new UnityEngine.Color32(97, 116, 149, 255);
        headImage.sprite = AtlasManager.Instance.GetSprite(_info.headImage);
        nickName.text = _info.nickName;
        rankScore.text = _info.rankScore.ToString();
        rankBg.sprite = AtlasManager.Instance.GetSprite(_info.rankBg);
    }
}
