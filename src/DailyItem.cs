/*
 * Draws one sign-in day slot from its 1-based index and the saved claim state. When lastDailyDay
 * is today, slots up to lastDailyAwardIndex show as claimed and the rest lose their marker image.
 * When it is yesterday, the slot right after the last claimed one keeps its marker as today's
 * claim. Any other day restarts the cycle by zeroing lastDailyAwardIndex and dailyCount, leaving
 * only slot 1 marked.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyItem : MonoBehaviour
{
    [SerializeField]
    private Text dayText;
    [SerializeField]
    private GameObject mask;
    [SerializeField]
    private Image rewardImg;
    [SerializeField]
    private Text rewardText;
    [SerializeField]
    private GameObject rewardContent;
    [SerializeField]
    private GameObject Unreward;

    public void OnShow(DailyInfo info)
    {
        if (AppData.Instance.lastDailyDay == Utils.today.Day)
        {
            if (info.index <= AppData.Instance.lastDailyAwardIndex)
            {
                mask.SetActive(true);
                rewardContent.SetActive(true);
            }
            else
            {
                mask.SetActive(false);
                rewardContent.SetActive(false);
                Unreward.GetComponent<Image>().enabled = false;
            }
        }
        else if (AppData.Instance.lastDailyDay == Utils.today.AddDays(-1).Day)
        {
            // With lastDailyAwardIndex 3, slots 1 to 3 show claimed, slot 4 stays claimable and
            // slots 5 to 7 lose their marker.
            if (info.index <= AppData.Instance.lastDailyAwardIndex)
            {
                mask.SetActive(true);
                rewardContent.SetActive(true);
            }
            else if (info.index > AppData.Instance.lastDailyAwardIndex + 1)
            {
                mask.SetActive(false);
                rewardContent.SetActive(false);
                Unreward.GetComponent<Image>().enabled = false;
            }
            else
            {
                // The slot after the last claimed one is the one claimable today; it shows unmasked
                // and keeps its marker.
                mask.SetActive(false);
                rewardContent.SetActive(false);
            }
        }
        else
        {
            mask.SetActive(false);
            rewardContent.SetActive(false);
            // A gap of more than a day resets progress; every item writes the same zeros, so
            // repeating it per slot changes nothing further.
            AppData.Instance.lastDailyAwardIndex = 0;
            AppData.Instance.dailyCount = 0;
            if (info.index != 1)
            {
                Unreward.GetComponent<Image>().enabled = false;
            }
        }
    }
}
