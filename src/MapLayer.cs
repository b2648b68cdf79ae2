/*
 * A vertically scrolled map picker with three stops, 1, 0.5 and 0, for map indices 0, 1 and 2. The
 * field index is the map being viewed; OnRefresh turns it into lockEnv and lockMapInfo, which
 * drive the buttons, the tip text and each MapItem. Drags measure a speed, OnEndDrag picks a stop
 * from position and speed, and ScrollToValue animates to it; arrow buttons and OnShow go through
 * OnMapSelect instead. Viewing an unlocked map also makes it AppData's destination env, and the
 * explore button buys a locked map with hearts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Constants;

public class MapLayer : BaseLayer
{
    [SerializeField]
    public MapItem[] items;

    [SerializeField]
    public MapTaskItem taskItem;

    [SerializeField]
    Text mapTip;

    [SerializeField]
    Text mapTipEnd;

    [SerializeField]
    GameObject exploreBtnBg;

    [SerializeField]
    GameObject unlockBtn;

    [SerializeField]
    GameObject startBtn;

    [SerializeField]
    Text unlockCoinText;

    [SerializeField]
    GameObject lockImg;
    Coroutine lockCoroutine;

    [SerializeField]
    public ScrollRect mapScroller;

    [SerializeField]
    Text heartCount;

    [SerializeField]
    GameObject effectSnow;

    [SerializeField]
    GameObject effectMapUnLock;

    /// <summary>
    /// Change in vertical normalized position per real second, set by OnDrag and read by OnEndDrag.
    /// </summary>
    float scrollSpeed;
    float scrollPos;
    float lastScrollTimer;

    /// <summary>
    /// Map being viewed, from 0 to 2; it can be a locked map, whereas env is only set to unlocked
    /// ones in this class.
    /// </summary>
    int index;

    List<MapTaskItem> taskItems = new List<MapTaskItem>();

    /// <summary>
    /// Non-null while a ScrollToValue run is active; OnEndDrag starts no new run until it is
    /// cleared.
    /// </summary>
    Coroutine scrollCorotinue;

    EnvType lockEnv;
    MapInfo lockMapInfo;

    bool isCompleteTask = true;
    public override void OnShow(object[] objs)
    {
        base.OnShow(objs);

        taskItem.gameObject.SetActive(false);
        
        // ChangeEnv is raised with null here and with the current env in OnHide.
        EventCenter.Instance.TriggerEvent(EventCenter.EventKey.ChangeEnv, null);
        // OnMapSelect's refresh reads the field index before it is assigned below, so the refresh
        // after that assignment is the one that shows the current map.
        OnMapSelect((int)AppData.Instance.env);
        index = (int)AppData.Instance.env;
        OnRefresh();
    }

    public override void OnRefresh()
    {
        base.OnRefresh();

        // The viewed map, locked or not, is what the unlock cost, buttons and tip describe.
        lockEnv = (EnvType)index;
        lockMapInfo = ConfigManager.Instance.mapConfig.GetMapInfo(lockEnv);
        unlockCoinText.text = lockMapInfo.unlockCoin.ToString();

        if (AppData.Instance.unlockEnvs.Contains(lockEnv))
        {
            unlockBtn.SetActive(false);
            startBtn.SetActive(true);
            mapTip.text = "当前目的地：" + lockMapInfo.mapTip;
          
        }
        else
        {
            unlockBtn.SetActive(true);
            startBtn.SetActive(false);
            mapTip.text = "当前目的地：" + lockMapInfo.mapTip + "(未解锁)";

        }

        heartCount.text = AppData.Instance.heartCount.ToString();

        for (int i = 0; i < items.Length; ++i)
        {
            items[i].OnShow(lockEnv);
        }
    }


    public override void OnHide()
    {
       
        EventCenter.Instance.TriggerEvent(EventCenter.EventKey.ChangeEnv, AppData.Instance.env);

        base.OnHide();
    }

    public void OnBtnLisitener(string obj)
    {
        SoundManager.Instance.Play(SoundId.SoundBtn);
        switch (obj)
        {
            case "BackBtn":
            case "StartBtn":

                UIMgr.Instance.ShowLayer(Enums.LayerId.LayerMain);
              
                break;
            case "SelectBtn":
               
                if (AppData.Instance.unlockEnvs.Contains((EnvType)index))
                {
                    UIMgr.Instance.ShowLayer(Enums.LayerId.LayerMain);
                 
                }
                else
                    UIMgr.Instance.ShowDlg(Enums.DlgId.DlgTip, "该地图尚未解锁");
                
                break;
            case "HeartBtn":
                UIMgr.Instance.ShowDlg(Enums.DlgId.DlgCoin);
                break;
            case "ExploreBtn":
                // A map already unlocked, even one whose lock is still opening, is not paid for again.
                if (AppData.Instance.unlockEnvs.Contains(lockEnv))
                    break;
                // No purchase happens when lockMapInfo is null or hearts fall short; only the
                // second case shows a tip.
                if (isCompleteTask && lockMapInfo!=null && AppData.Instance.heartCount >= lockMapInfo.unlockCoin)
                {

                    items[(int)lockEnv].lockImg.GetComponent<Animator>().Play("Lock");
                    SoundManager.Instance.Play(SoundId.SoundUnLockMap);
                    
                    AppData.Instance.unlockEnvs.Add(lockEnv);
                    AppData.Instance.lockMaps.Remove(lockEnv);
                    // A map just unlocked is viewed, so it becomes the destination, as in OnMapSelect.
                    AppData.Instance.env = lockEnv;
                    AppData.Instance.heartCount -= lockMapInfo.unlockCoin;
                    // UnLockMap finishes the reveal after the lock animation and then refreshes
                    // this layer.
                    StartCoroutine(UnLockMap());
                    Debug.Log("isCompleteTask...");

                }
                else if(lockMapInfo != null && AppData.Instance.heartCount < lockMapInfo.unlockCoin)
                {
                    UIMgr.Instance.ShowDlg(Enums.DlgId.DlgTip, "金币不足");
                }
                Debug.Log("isCompleteTask++++++++" + isCompleteTask);



                break;
            default:
                break;
        }
    }

    IEnumerator UnLockMap()
    {
        // The map unlocked now, since lockEnv follows the view while this waits.
        EnvType env = lockEnv;
        yield return new WaitForSeconds(1f);

        // After a second for the lock animation, the item drops its lock and shows its button; the
        // effect then runs 1.6 seconds before the refresh redraws the layer with the map unlocked.
        items[(int)env].lockImg.SetActive(false);
        items[(int)env].startBtn.SetActive(true);

        yield return null;
        effectMapUnLock.SetActive(true);
        Debug.Log(effectMapUnLock.activeSelf + "...effectMapUnLock.activeSelf");
        yield return new WaitForSeconds(1.6f);
        effectMapUnLock.SetActive(false);
        OnRefresh();
    }

    public void OnScrollListener(Vector2 delta)
    {
        for (int i = 0; i < items.Length; ++i)
        {
            // delta.y is taken as the vertical position that each item compares with its
            // targetRate.
            items[i].UpdateRate(delta.y);
         
        }

    }

    public void OnStopScroll(GameObject obj)
    {


    }

    public void OnEndDrag(BaseEventData eventData)
    {
        Debug.Log("OnEndDrag:" + scrollSpeed);

        var nowValue = mapScroller.verticalNormalizedPosition;

        // Within 0.05 of a stop, the drag ends on that stop, as a release with no speed does.
        if (Mathf.Abs(nowValue) < 0.05f || Mathf.Abs(nowValue - 0.5f) < 0.05f || Mathf.Abs(nowValue - 1f) < 0.05f)
        {
            scrollSpeed = 0f;
        }

        float targetPos = 0f;

        // Negative speed means the list moved toward 0. Example: at 0.6 with speed −4, a fast
        // flick, the target is 0; with speed −2 it settles at 0.5. Below 0.35 this branch always
        // picks 0.
        if(scrollSpeed < 0f)
        {
            if(nowValue < 0.35f)
            {
                targetPos = 0f;
            }
            else if(nowValue < 0.85f)
            {
                if (Mathf.Abs(scrollSpeed) > 3f)
                {
                    targetPos = 0f;
                }
                else
                    targetPos = 0.5f;
            }
            else
            {
                if (Mathf.Abs(scrollSpeed) > 3f)
                {
                    targetPos = 0.5f;
                }
                else
                    targetPos = 1f;
            }
        }
        else
        {
            // Zero or positive speed mirrors this toward 1: at 0.4 with speed 4 the target is 1,
            // with speed 2 it is 0.5. A release near a stop, whose speed was zeroed above, lands
            // here too, so 0.52 gives 0.5 and 0.03 gives 0.
            if(nowValue > 0.65f)
            {
                targetPos = 1f;
            }
            else if (nowValue > 0.15f)
            {
                if (Mathf.Abs(scrollSpeed) > 3f)
                {
                    targetPos = 1f;
                }
                else
                    targetPos = 0.5f;

            }
            else
            {
                if (Mathf.Abs(scrollSpeed) > 3f)
                {
                    targetPos = 0.5f;
                }
                else
                    targetPos = 0f;
            }
        }

        // While a scroll is running the new target is dropped, and env, index and the view are
        // left as they were.
        if (scrollCorotinue != null)
        {
            return;
        }
       
        // Thresholds at 0.9 and 0.1 map the stop back to an index: 1 is snow (0), 0.5 desert (1),
        // 0 oasis (2). index follows the view even to a locked map, while env and the snow effect
        // change only for unlocked ones.
        if (targetPos > 0.9f)
        {
            if (AppData.Instance.unlockEnvs.Contains(EnvType.EnvSnow))
               
            {
                AppData.Instance.env = EnvType.EnvSnow;
                effectSnow.SetActive(true);

            }
            index = 0;

           
        }
           
        else if (targetPos < 0.1f)
        {
            if(AppData.Instance.unlockEnvs.Contains(EnvType.EnvOasis))
            {
                AppData.Instance.env = EnvType.EnvOasis;
                effectSnow.SetActive(false);
            }
            
            index = 2;

            
        }
            
        else
        {
            if (AppData.Instance.unlockEnvs.Contains(EnvType.EnvDesert))
            {
                AppData.Instance.env = EnvType.EnvDesert;
                effectSnow.SetActive(false);
            }

            index = 1;

            
        }

        scrollCorotinue = StartCoroutine(ScrollToValue(targetPos, scrollSpeed));


        OnRefresh();
    }


    public void OnDrag(BaseEventData eventData)
    {
        // Speed is normalized position per real second: moving from 0.60 to 0.55 in 0.01 s gives
        // −5; realtimeSinceStartup keeps it independent of timeScale.
        float deltaTime = Time.realtimeSinceStartup - lastScrollTimer;
        scrollSpeed = (mapScroller.verticalNormalizedPosition - scrollPos) / deltaTime;
        lastScrollTimer = Time.realtimeSinceStartup;
        scrollPos = mapScroller.verticalNormalizedPosition;
    }


    public void OnStartDrag(BaseEventData eventData)
    {
        // Seeds the time and position that the first OnDrag measures against.
        lastScrollTimer = Time.realtimeSinceStartup;
        scrollPos = mapScroller.verticalNormalizedPosition;
    }

    public IEnumerator ScrollToValue(float value, float speed = 2f)
    {
        yield return null;


        // The magnitude is held between 1 and 2, and anything above 2 becomes +2. Travel time is
        // distance over half the speed: from 0.5 to 0 at speed 2 takes 0.5 s, and at speed 1 a
        // full second.
        if (Mathf.Abs(speed) > 2f) speed = 2f;
        if (Mathf.Abs(speed) < 1f) speed = 1f;

        var nowValue = mapScroller.verticalNormalizedPosition;

        // If the target equals the current value, maxTimer is 0 and the position is the target at
        // once.
        float maxTimer = Mathf.Abs(value - nowValue) / Mathf.Abs(speed / 2f);

        float timer = 0f;
        while(true)
        {
            // Lerp clamps past 1, so the last pass, which runs once timer exceeds maxTimer, lands
            // exactly on the target and updates the items there.
            mapScroller.verticalNormalizedPosition = Mathf.Lerp(nowValue, value, maxTimer > 0f ? timer / maxTimer : 1f);

            for (int i = 0; i < items.Length; ++i)
            {
                items[i].UpdateRate(mapScroller.verticalNormalizedPosition);
            }

            if (timer > maxTimer)
                break;

            

            timer += Time.deltaTime;

            yield return null;
        }

        // Cleared only when a run completes; OnMapSelect stops a run and stores a new one in its
        // place.
        scrollCorotinue = null;

    }

    public void OnMapSelect(int index)
    {
        if(AppData.Instance.env == EnvType.EnvSnow)
            effectSnow.SetActive(true);
        else
            effectSnow.SetActive(false);

        if (scrollCorotinue != null)
            StopCoroutine(scrollCorotinue);

        // Locked maps are scrolled to and shown but don't become the destination.
        if (AppData.Instance.unlockEnvs.Contains((EnvType)index))
        {
            AppData.Instance.env = (EnvType)index;
        }

        Debug.Log("index..." + index);
        // Index 0 goes to 1, index 1 to 0.5 and any other index to 0.
        scrollCorotinue = StartCoroutine(ScrollToValue(index == 0 ? 1f : (index == 1 ? 0.5f : 0), 2f));

        OnRefresh();
    }

    public void OnTopBtnMapSelectLisitener()
    {
        

        // Up moves toward index 0, the top stop, and stops there; down below moves toward index 2.
        index--;
        if (index < 0) index = 0;

        OnMapSelect(index);
    }

    public void OnBottomBtnMapSelectLisitener()
    {
        
        index++;
        if (index > 2) index = 2;

        OnMapSelect(index);
    }

    IEnumerator LockImgTip()
    {
        if (lockCoroutine != null)
            StopCoroutine(lockCoroutine);
        yield return new WaitForSeconds(1f);

        lockImg.SetActive(false);
        yield return null;
    }
}
