/*
 * Shows the leaderboard. OnShow binds each entry of the network ranking list to a pooled RankItem
 * cloned from a hidden template, hides any leftover pooled rows, then fills in the local player's
 * own rank, avatar, nickname and best score.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankDlg : BaseDlg 
{
    [SerializeField]
    [Header("玩家排名")]
    Text playerId;

    [SerializeField]
    [Header("玩家头像")]
    Image playerHeadImage;

    [SerializeField]
    [Header("玩家昵称")]
    Text nickName;

    [SerializeField]
    [Header("玩家分数")]
    Text playerScore;

    [SerializeField]
    RankItem rankItem;

    List<RankItem> items = new List<RankItem>();

    public override void OnShow(object objs)
    {
        // The template stays hidden; clones are made under its parent and reused across shows.
        rankItem.gameObject.SetActive(false);
        base.OnShow(objs);
        var rankInfos = Net.Instance.rankingDataList;
        int i = 0; 
        for (i = 0; i < rankInfos.Count; i++)
        {
            if (items.Count > i)
            {
                items[i].OnShow(rankInfos[i]);
                items[i].gameObject.SetActive(true);
            }
            else
            {
                var item = Instantiate(rankItem.gameObject, rankItem.transform.parent).GetComponent<RankItem>();
                item.OnShow(rankInfos[i]);
                items.Add(item);
                item.gameObject.SetActive(true);
            }
        }
        // i carries on from the last bound index, so with 3 entries and 5 pooled rows, rows 3 and
        // 4 are hidden.
        for (;i< items.Count; i++)
        {
            items[i].gameObject.SetActive(false);
        }

        // rankIndex is a zero-based string and must parse as an integer; "0" is shown as 1.
        playerId.text = (int.Parse(AppData.Instance.rankIndex) + 1).ToString();
        playerHeadImage.sprite = AtlasManager.Instance.GetSprite(AppData.Instance.avatarID);
        nickName.text = AppData.Instance.nickName;
        playerScore.text = AppData.Instance.maxScore.ToString();
    }

    public void OnBtnListener(GameObject obj)
    {
        SoundManager.Instance.Play(Constants.SoundId.SoundBtn);
        switch (obj.name)
        {
            case "HideBtn":
                OnHide();
                break;
        }
    }
}
