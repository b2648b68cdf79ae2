/*
 * Seven-day sign-in dialog. OnShow hides every chest and calls OnRefresh, which redraws the day
 * items from the fixed infos list and sets the sign button from whether lastDailyDay equals
 * today's day of month. Pressing DailyBtn records the day, advances lastDailyAwardIndex, saves,
 * and plays the box animation, whose end reveals the chest for the current dailyCount. HideBtn,
 * UserBtn and DoubleChestBtn then pay that chest through ChestOpen, which advances dailyCount
 * around seven slots and saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyDlg : BaseDlg
{
    [SerializeField]
    [Header("签到按钮")]
    private GameObject signBtn;
    [SerializeField]
    private List<DailyItem> items;
    [SerializeField]
    private List<GameObject> dailyChests;
    [SerializeField]
    [Header("礼盒动画")]
    private Animation boxAnim;
    [SerializeField]
    private GameObject box;
    [SerializeField]
    private GameObject showBox;
    /// <summary>
    /// Handle of the box-animation listener that DailyBtn starts.
    /// </summary>
    private Coroutine animCoroutine;
    /// <summary>
    /// 爱心数
    /// </summary>
    [SerializeField]
    private Text heartCount;
    /// <summary>
    /// One entry per day slot with index 1 to 7; OnRefresh pairs infos[i] with items[i], so items
    /// may hold at most seven entries.
    /// </summary>
    private readonly List<DailyInfo> infos = new List<DailyInfo>
    {
        new DailyInfo
        {
            index = 1,
        },
        new DailyInfo
        {
            index = 2,
        },
        new DailyInfo
        {
            index = 3,
        },
        new DailyInfo
        {
            index = 4,
        },
        new DailyInfo
        {
            index = 5,
        },
        new DailyInfo
        {
            index = 6,
        },
        new DailyInfo
        {
            index = 7,
        },
    };
    /// <summary>
    /// Set for one chest; ChestOpen clears both once it has paid.
    /// </summary>
    private bool isDouble;
    /// <summary>
    /// Set only by UserBtn before ChestOpen, so a newly won hero also becomes the selected hero;
    /// ChestOpen clears it.
    /// </summary>
    private bool isUse;

    private void Update()
    {
    }

    public override void OnRefresh()
    {
        base.OnRefresh();
        for (int i = 0; i < items.Count; i++)
        {
            // Item i receives the entry whose index is i + 1, e.g. the first item gets index 1.
            items[i].OnShow(infos[i]);
        }
        // lastDailyDay holds only a day of month, so this compares days, not full dates.
        if (AppData.Instance.lastDailyDay == Utils.today.Day)
        {
            signBtn.GetComponent<Button>().interactable = false;
            signBtn.GetComponentInChildren<Text>().text = "今日已领";
            signBtn.GetComponentInChildren<Animator>().Play("Btn_Idle");
        }
        else
        {
            signBtn.GetComponent<Button>().interactable = true;
            signBtn.GetComponentInChildren<Text>().text = "领取奖励";
            signBtn.GetComponentInChildren<Animator>().Play("Btn_Breath");
        }
        heartCount.text = AppData.Instance.heartCount.ToString();
    }

    public void OnBtnListener(GameObject obj)
    {
        MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundBtn);
        switch (obj.name)
        {
            case "BackBtn":
                OnHide();
                break;
            case "HideBtn":
                // HideBtn pays the plain reward without selecting a newly won hero.
                ChestOpen();
                MonoSingleton<EventCenter>.Instance.TriggerEvent(EventCenter.EventKey.HeartAnim);
                OnHide();
                break;
            case "UserBtn":
                isUse = true;
                ChestOpen();
                MonoSingleton<EventCenter>.Instance.TriggerEvent(EventCenter.EventKey.HeartAnim);
                OnHide();
                break;
            case "DoubleChestBtn":
                // The chest is paid only when the ad callback reports true; a failed ad leaves
                // dailyCount unchanged and the dialog open.
                MonoSingleton<SDKManager>.Instance.ShowAdUnity(SDKManager.VIDEO, SDKManager.AdID.AdDoubleVisitor, result =>
                {
                    if (result)
                    {
                        isDouble = true;
                        ChestOpen();
                        MonoSingleton<EventCenter>.Instance.TriggerEvent(EventCenter.EventKey.HeartAnim);
                        OnHide();
                    }
                });
                break;
            case "DailyBtn":
                // Storing today's day of month makes OnRefresh disable this button until the day
                // changes.
                AppData.Instance.lastDailyDay = Utils.today.Day;
                showBox.SetActive(true);
                box.SetActive(true);
                boxAnim.Play("ShowNewAnim");
                MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundChest);
                // With isLoop true, Chest runs every time ShowNewAnim finishes while this
                // coroutine is alive.
                animCoroutine = StartCoroutine(AnimListener(boxAnim, "ShowNewAnim", Chest, true));
                // Advancing the claimed index before OnRefresh makes today's item redraw as
                // claimed.
                AppData.Instance.lastDailyAwardIndex++;
                AppData.Instance.SaveData();
                OnRefresh();
                break;
            default:
                break;
        }
    }

    public void Chest()
    {
        // dailyCount indexes dailyChests directly, so it must stay below dailyChests.Count;
        // ChestOpen wraps it to 0 through 6.
        dailyChests[AppData.Instance.dailyCount].SetActive(true);
    }

    private void ChestOpen()
    {
        // isDouble is set only after a successful ad; every amount in this branch is twice the
        // matching amount in the plain branch.
        if (isDouble)
        {
            // Only the slot equal to dailyCount pays, so a dailyCount at or beyond
            // dailyChests.Count pays nothing but is still advanced below.
            for (int i = 0; i < dailyChests.Count; i++)
            {
                if (i == AppData.Instance.dailyCount)
                {
                    switch (i)
                    {
                        case 0:
                            AppData.Instance.heartCount += 200;
                            break;
                        case 1:
                            AppData.Instance.heartCount += 600;
                            break;
                        case 2:
                            //钻石大奖-恐龙，已有则补偿双倍
                            if (AppData.Instance.heroDatas.Contains(3))
                            {
                                AppData.Instance.heartCount += 400;
                            }
                            else
                            {
                                AppData.Instance.heroDatas.Add(3);
                                // isNewHero marks that a hero was just added; selectHero changes
                                // only on the UserBtn path.
                                AppData.Instance.isNewHero = true;
                                if (isUse)
                                {
                                    AppData.Instance.selectHero = 3;
                                }
                            }
                            break;
                        case 3:
                            AppData.Instance.heartCount += 1000;
                            break;
                        case 4:
                            AppData.Instance.heartCount += 1600;
                            break;
                        case 5:
                            AppData.Instance.heartCount += 2000;
                            break;
                        case 6:
                            // Slot 6 pays 2000 hearts plus hero 14, or, if hero 14 is owned, a
                            // further 400 for 2400 in all.
                            AppData.Instance.heartCount += 2000;
                            //钻石大奖-大白鲨，已有则补偿双倍
                            if (AppData.Instance.heroDatas.Contains(14))
                            {
                                AppData.Instance.heartCount += 400;
                            }
                            else
                            {
                                AppData.Instance.heroDatas.Add(14);
                                AppData.Instance.isNewHero = true;
                                if (isUse)
                                {
                                    AppData.Instance.selectHero = 14;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < dailyChests.Count; i++)
            {
                if (i == AppData.Instance.dailyCount)
                {
                    switch (i)
                    {
                        case 0:
                            AppData.Instance.heartCount += 100;
                            break;
                        case 1:
                            AppData.Instance.heartCount += 300;
                            break;
                        case 2:
                            //钻石大奖-恐龙
                            if (AppData.Instance.heroDatas.Contains(3))
                            {
                                AppData.Instance.heartCount += 200;
                            }
                            else
                            {
                                AppData.Instance.heroDatas.Add(3);
                                AppData.Instance.isNewHero = true;
                                if (isUse)
                                {
                                    AppData.Instance.selectHero = 3;
                                }
                            }
                            break;
                        case 3:
                            AppData.Instance.heartCount += 500;
                            break;
                        case 4:
                            AppData.Instance.heartCount += 800;
                            break;
                        case 5:
                            AppData.Instance.heartCount += 1000;
                            break;
                        case 6:
                            // Plain slot 6 pays 1000 hearts plus hero 14, or 1200 in all when hero
                            // 14 is already owned.
                            AppData.Instance.heartCount += 1000;
                            //钻石大奖-大白鲨
                            if (AppData.Instance.heroDatas.Contains(14))
                            {
                                AppData.Instance.heartCount += 200;
                            }
                            else
                            {
                                AppData.Instance.heroDatas.Add(14);
                                AppData.Instance.isNewHero = true;
                                if (isUse)
                                {
                                    AppData.Instance.selectHero = 14;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        // Advances and wraps the slot: after slot 6, 6 + 1 = 7 and 7 % 7 = 0, so the next chest is
        // slot 0 again.
        AppData.Instance.dailyCount++;
        AppData.Instance.dailyCount %= 7;
        AppData.Instance.SaveData();
        // Clearing both flags keeps a doubled or hero-selecting claim from carrying into the next
        // claim.
        isDouble = false;
        isUse = false;
    }

    /// <summary>
    /// 动画监听
    /// </summary>
    /// <param name="anim"></param>
    /// <param name="animName">动画状态名</param>
    /// <param name="act"></param>
    /// <param name="isLoop"></param>
    /// <returns></returns>
    public System.Collections.IEnumerator AnimListener(Animation anim, string animName, System.Action act = null, bool isLoop = false)
    {
        // Same frame-polling end detection as ChestDlg's AnimListener, but it also clears
        // animCoroutine when it stops.
        bool isPlaying = false;
        while (true)
        {
            yield return null;
            if (anim.IsPlaying(animName))
            {
                isPlaying = true;
            }
            else
            {
                if (isPlaying)
                {
                    act?.Invoke();

                    if (isLoop)
                    {
                        isPlaying = false;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
        // Reached only in non-looping mode, after act has fired once.
        animCoroutine = null;
    }

    public override void OnShow(object objs)
    {
        base.OnShow(objs);
        // All chests start hidden; Chest reveals only the current slot's chest once the box
        // animation ends.
        for (int i = 0; i < dailyChests.Count; i++)
        {
            dailyChests[i].SetActive(false);
        }
        OnRefresh();
    }

    public override void OnHide()
    {
        // Hiding showBox and box with the dialog means the next DailyBtn press starts them from
        // hidden.
        base.OnHide();
        showBox.SetActive(false);
        box.SetActive(false);
    }
}

/// <summary>
/// Data handed to each DailyItem; only index is set by DailyDlg, so sp and tip stay null.
/// </summary>
public class DailyInfo
{
    public int index;
    public string sp;
    public string tip;
}
