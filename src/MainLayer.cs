/*
 * Drives the main home screen: drags scroll the camera, and taps on 3D objects tagged Ark, Farm or
 * Pet open the matching upgrade panel. Named buttons lead to dialogs, layers or the game scene,
 * and the screen shows the heart total and a countdown to the next visitors. The pointer handlers
 * share pointCount, _dragDis and _lastDragTimer, so a press, its drags and the final release must
 * arrive in that order for tap picking and coasting to work. ShowUpgrade and HideUpgrade swap the
 * two panels and set canMove, which gates dragging. OnShow subscribes two EventCenter handlers
 * that OnHide removes, and OnRefresh and Update both derive the countdown from AppData times.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainLayer : BaseLayer
{
    [SerializeField] [Header("拥有爱心总数")] private Text heartCount;

    [SerializeField] [Header("开门营业倒计时")] private Text visitBackTime;

    [SerializeField] [Header("爱心动画")] private Animation heartAnim;

    [SerializeField] private GameObject heartPrefab;

    [SerializeField] private Button openBtn;

    [SerializeField] private GameObject homePanel;

    [SerializeField] private GameObject downPanel;

    [SerializeField] private UpgradeCenter upgradeCenter;

    [SerializeField] private GameObject coinObj;
    [SerializeField] private GameObject[] guideFarms;

    [SerializeField] private GameObject redDot;

    /// <summary>
    /// Last drag velocity in camera scroll units per second; it is handed to MainCamera on the
    /// final release and then zeroed.
    /// </summary>
    private float _scrollSpeed;

    /// <summary>
    /// Screen distance dragged since all pointers were last released; a press only tries to pick an
    /// object while this is under 2.
    /// </summary>
    private float _dragDis;

    /// <summary>
    /// Real time of the last press or drag event, used as the base for the elapsed time in
    /// _scrollSpeed.
    /// </summary>
    private float _lastDragTimer;

    /// <summary>
    /// True until the first OnShow, which opens farm 1's upgrade instead of the boat view.
    /// </summary>
    private bool isFirst = true;

    private bool
        canMove =
            true;   //是否能滑动镜头  UI操作时可能会导致这个值不正确  如果4个button没有正常通过OnShow OnHide设置下可能会导致该值不正确

    public void OnDragListener(BaseEventData eventData)
    {
        // Dragging is off while an upgrade panel is open, because ShowUpgrade clears canMove and
        // HideUpgrade sets it again.
        if (!canMove)
            return;
        // With two or more pointers down, drags are ignored so they do not scroll.
        if (pointCount > 1)
            return;
        PointerEventData data = eventData as PointerEventData;
        _dragDis += data.delta.magnitude;
        // Upward drags scroll negatively: a delta.y of 20 scrolls by -0.6.
        MainCamera.Instance.OnScroll(-0.03f * data.delta.y);
        float time = Time.realtimeSinceStartup;
        // Speed is this step's scroll divided by the time since the previous press or drag; for
        // example, -0.6 over 0.02 s gives -30 per second.
        _scrollSpeed = -0.03f * data.delta.y / (time - _lastDragTimer);
        _lastDragTimer = time;
    }

    /// <summary>
    /// Seconds until the next visitors, cut to whole seconds by OnRefresh and Update.
    /// </summary>
    private float timeLeft;

    /// <summary>
    /// Farm whose selection renderer is on, kept so a new pick or HideUpgrade can turn it off.
    /// </summary>
    private GameObject lastSelectObj;

    /// <summary>
    /// Pointers currently down; OnPointerDown adds one and OnPointerUp subtracts one, and only the
    /// release that brings it back to 0 ends the gesture.
    /// </summary>
    public int pointCount;

    /// <summary>
    /// Object hit by the last press ray.
    /// </summary>
    private GameObject go;

    public void OnPointerDown(BaseEventData eventData)
    {
        // The count rises before picking, so a second finger is counted even when it picks
        // nothing.
        pointCount++;
        Debug.Log("_dragDis:" + _dragDis);
        // After a full release _dragDis is 0, so a first press always tries to pick; a press added
        // while another pointer has dragged 2 or more units skips picking.
        if (_dragDis < 2)
        {
            PointerEventData data = eventData as PointerEventData;
            RaycastResult result = data.pointerPressRaycast;
            Debug.Log(result.screenPosition);
            // The press position becomes a ray from the main camera into the 3D scene, so only
            // objects with colliders can be hit.
            Ray ray = UnityEngine.Camera.main.ScreenPointToRay(result.screenPosition);
            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo))
            {
                Debug.DrawLine(ray.origin, hitInfo.point, Color.black);
                go = hitInfo.collider.gameObject;
                if (go.CompareTag("Ark"))
                {
                    Debug.Log("Ark....");
                    SwitchPanel(false, go.tag);
                    ShowUpgrade(Constants.UpgradeType.UpgradeArk, 0);
                    // Opening the ark clears the selection highlight on every farm.
                    for (int i = 0; i < FarmMgr.Instance.farms.Count; i++)
                    {
                        FarmMgr.Instance.farms[i].selectFarm.GetComponent<MeshRenderer>().enabled = false;
                    }
                }
                else if (go.CompareTag("Farm"))
                {
                    // Guide step: once farm pointing is done but the farm upgrade is not, the tap
                    // advances the GuideFarmUp component and then fires UpgradeFarm.
                    if (AppData.Instance.completeGuids.Contains(Constants.GuideId.FarmPoint)
                        && !AppData.Instance.completeGuids.Contains(Constants.GuideId.UpgradeFarm))
                    {
                        GetComponent<GuideFarmUp>().OnClickListener();
                    }

                    if (AppData.Instance.completeGuids.Contains(Constants.GuideId.FarmPoint)
                        && !AppData.Instance.completeGuids.Contains(Constants.GuideId.UpgradeFarm))
                    {
                        EventCenter.Instance.TriggerEvent(EventCenter.EventKey.UpgradeFarm,
                            Constants.GuideId.FarmPoint);
                    }

                    if (lastSelectObj != null)
                    {
                        lastSelectObj.transform.GetComponent<MeshRenderer>().enabled = false;
                    }

                    SwitchPanel(false, go.tag);
                    // The farm number is the last character of the object's name, so "Farm3" opens
                    // farm 3; names must end in one digit or int.Parse throws.
                    ShowUpgrade(Constants.UpgradeType.UpgradeFarm,
                        int.Parse(go.name[go.name.Length - 1].ToString()));
                    Debug.Log(go.name);
                    // The farm object's own renderer serves as its selection highlight.
                    go.transform.GetComponent<MeshRenderer>().enabled = true;
                    lastSelectObj = go;
                }
                else if (go.CompareTag("Pet"))
                {
                    SwitchPanel(false, go.tag);
                    // A pet collider sits on a child object; the id comes from the BasePet on its
                    // parent, and the camera then locks on the hit object's position.
                    ShowUpgrade(Constants.UpgradeType.UpgradePet,
                        go.transform.parent.GetComponent<BasePet>().GetPetData().id);
                    MainCamera.Instance.LockPetCamera(go.transform.position);
                }
                else
                {
                    // A hit on anything else closes the upgrade panel, returns to the boat camera
                    // and clears all farm highlights.
                    HideUpgrade();
                    MainCamera.Instance.ChangeCamera(Constants.CameraType.CameraBoat);
                    for (int i = 0; i < FarmMgr.Instance.farms.Count; i++)
                    {
                        FarmMgr.Instance.farms[i].selectFarm.GetComponent<MeshRenderer>().enabled = false;
                    }
                }
            }
        }

        // Stamping the press time makes the first drag's speed measure from the press.
        _lastDragTimer = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// On the last pointer released, it clears the drag distance and lets the camera coast at the
    /// last drag speed, which is then spent, so a later tap does not coast again.
    /// </summary>
    public void OnPointerUp(BaseEventData eventData)
    {
        pointCount--;
        if (pointCount > 0)
            return;
        _dragDis = 0;
        MainCamera.Instance.StartCoroutine(MainCamera.Instance.OnScrollComplete(_scrollSpeed));
        _scrollSpeed = 0;
    }

    public void OnBtnListener(GameObject obj)
    {
        SoundManager.Instance.Play(Constants.SoundId.SoundBtn);
        // Buttons are told apart by GameObject name, so a renamed button in the scene matches no
        // case and does nothing.
        switch (obj.name)
        {
            case "TaskBtn":
            {
                UIMgr.Instance.ShowDlg(Enums.DlgId.DlgTask);
            }
                break;
            case "RankBtn":
            {
                UIMgr.Instance.ShowDlg(Enums.DlgId.DlgTip, "排行榜暂未开, 敬请期待");
            }
                break;
            case "RoleBtn":
            {
                UIMgr.Instance.ShowLayer(Enums.LayerId.LayerHero);
            }
                break;
            case "HeartBtn":
            {
                // Clearing isCoinFirst stops OnShow from replaying the coin scale animation.
                AppData.Instance.isCoinFirst = false;
                coinObj.GetComponent<Animator>().Play("CoinScale_Idle");
                UIMgr.Instance.ShowDlg(Enums.DlgId.DlgCoin);
            }
                break;
            case "BackDownPanelBtn":
            {
                HideUpgrade();
                MainCamera.Instance.ChangeCamera(Constants.CameraType.CameraBoat);
            }
                break;
            case "BackSignBtn":
            {
                UIMgr.Instance.ShowLayer(Enums.LayerId.LayerSign);
                MainCamera.Instance.ChangeCamera(Constants.CameraType.CameraGlobal);
            }
                break;
            case "OpenDoorBtn":
            {
                obj.SetActive(false);
                // OnHide removes the heart handlers while the open-door sequence and ticket dialog
                // run.
                OnHide();
                CruiseMgr.Instance.BackToVisiter();
                MainCamera.Instance.SetOpenDoorCamera();
                visitBackTime.transform.gameObject.SetActive(true);
                UIMgr.Instance.ShowDlg(Enums.DlgId.DlgTicket);
                FarmMgr.Instance.OpenDoorCoinAnim();
                SoundManager.Instance.Stop(Constants.SoundId.SoundMain);
                // The open-door track plays once, and its completion callback restarts the main
                // track looped.
                SoundManager.Instance.Play(Constants.SoundId.SoundBgOpenDoor, false, () =>
                {
                    SoundManager.Instance.Play(Constants.SoundId.SoundMain, true, null);
                });
            }
                break;
            case "MapBtn":
            {
                UIMgr.Instance.ShowLayer(Enums.LayerId.LayerMap);
            }
                break;
            case "StartGameBtn":
            {
                // Loading runs as a coroutine on this layer.
                StartCoroutine(StartGame());
            }
                break;
        }
    }

    public override void OnShow(params object[] objs)
    {
        heartCount.text = AppData.Instance.heartCount.ToString();
        // These two subscriptions pair with the DelEvent calls in OnHide.
        EventCenter.Instance.AddEvent(EventCenter.EventKey.HeartUp, HeartShow);
        EventCenter.Instance.AddEvent(EventCenter.EventKey.MainHeartAnim, HeartAnim);
        // The first show opens farm 1's upgrade; later shows close it and return to the boat
        // camera.
        if (isFirst)
        {
            ShowUpgrade(Constants.UpgradeType.UpgradeFarm, 1);
            isFirst = false;
        }
        else
        {
            HideUpgrade();
            MainCamera.Instance.ChangeCamera(Constants.CameraType.CameraBoat);
        }

        FarmMgr.Instance.RefreshFarm();
        base.OnShow(objs);
        // The red dot pulses while a new hero is pending and rests otherwise.
        if (AppData.Instance.isNewHero)
        {
            redDot.GetComponent<Animator>().Play("RedDot_Scale");
        }
        else
        {
            redDot.GetComponent<Animator>().Play("RedDot_Idle");
        }

        OnRefresh();
        if (AppData.Instance.isCoinFirst)
        {
            coinObj.GetComponent<Animator>().Play("CoinScale_Scale");
        }

        // Guide step: after SavePet and before OpenDoor, the down panel is forced open and
        // PetPoint fires.
        if (AppData.Instance.completeGuids.Contains(Constants.GuideId.SavePet)
            && !AppData.Instance.completeGuids.Contains(Constants.GuideId.OpenDoor))
        {
            downPanel.SetActive(true);
            homePanel.SetActive(false);
            EventCenter.Instance.TriggerEvent(EventCenter.EventKey.PetPoint, Constants.GuideId.SavePet);
        }

        // Guide step: after OpenDoor2 and before FarmPoint, FarmUp fires; ShowUpgrade repeats this
        // check when farm 2 is picked.
        if (AppData.Instance.completeGuids.Contains(Constants.GuideId.OpenDoor2)
            && !AppData.Instance.completeGuids.Contains(Constants.GuideId.FarmPoint))
        {
            EventCenter.Instance.TriggerEvent(EventCenter.EventKey.FarmUp, Constants.GuideId.OpenDoor2);
        }
    }

    public override void OnHide()
    {
        base.OnHide();
        // Hides the heart prefab object along with removing the handlers.
        heartPrefab.SetActive(false);
        EventCenter.Instance.DelEvent(EventCenter.EventKey.HeartUp, HeartShow);
        EventCenter.Instance.DelEvent(EventCenter.EventKey.MainHeartAnim, HeartAnim);
    }

    public void HeartShow(object obj)
    {
        // Writes whatever value the HeartUp event carries, such as the new total PetUpgrade sends
        // after spending hearts.
        heartCount.text = obj.ToString();
    }

    public void HeartAnim(object obj)
    {
        StartCoroutine(HeartAnimPlay());
    }

    IEnumerator HeartAnimPlay()
    {
        // Moves the pending tickets into the heart total and zeroes them, so a repeated
        // MainHeartAnim adds nothing until tickets build up again.
        AppData.Instance.heartCount += DynamicData.Instance.tempTickets;
        DynamicData.Instance.tempTickets = 0;
        heartCount.text = AppData.Instance.heartCount.ToString();
        yield return null;
    }

    public IEnumerator StartGame()
    {
        // DynamicData is reset before the scene loads, and one more frame passes after loading
        // before the game layer is shown.
        DynamicData.Instance.Reset();
        yield return SceneManager.LoadSceneAsync("GameScene");
        yield return null;
        UIMgr.Instance.ShowLayer(Enums.LayerId.LayerGame);
    }

    public void SwitchPanel(bool isDown, string tag = "")
    {
        if (isDown)
        {
            // A true isDown shows the down panel; false shows the home panel and refreshes the
            // hearts and countdown.
            downPanel.SetActive(true);
            homePanel.SetActive(false);
        }
        else
        {
            downPanel.SetActive(false);
            homePanel.SetActive(true);
            OnRefresh();
        }
    }

    public void HideUpgrade()
    {
        // Re-enables camera dragging and clears the farm highlight; lastSelectObj is then nulled
        // so the next pick does not touch it.
        canMove = true;
        downPanel.SetActive(true);
        homePanel.SetActive(false);
        if (lastSelectObj != null)
        {
            lastSelectObj.transform.GetComponent<MeshRenderer>().enabled = false;
        }

        lastSelectObj = null;
    }

    public void ShowUpgrade(Constants.UpgradeType type, object param)
    {
        canMove = false;
        downPanel.SetActive(false);
        homePanel.SetActive(true);
        // Order matters here: SetSelect makes the type's tab current, and SetParam then targets
        // that tab's panel.
        upgradeCenter.SetSelect(type);
        upgradeCenter.SetParam(param);

        // Short-circuit evaluation keeps the unboxing cast last; when it runs, param must be a
        // boxed int, and picking farm 2 fires the FarmUp guide event.
        if (AppData.Instance.completeGuids.Contains(Constants.GuideId.OpenDoor2)
            && !AppData.Instance.completeGuids.Contains(Constants.GuideId.FarmPoint)
            && (int) param == 2)
        {
            EventCenter.Instance.TriggerEvent(EventCenter.EventKey.FarmUp, Constants.GuideId.OpenDoor2);
        }
    }

    public override void OnRefresh()
    {
        base.OnRefresh();
        heartCount.text = AppData.Instance.heartCount.ToString();
        // The elapsed span is lastOutTime minus totalTime, both turned from seconds into DateTime
        // by Utils.
        AppData.Instance.tempSpan = (Utils.SecondsToDateTime(AppData.Instance.lastOutTime) -
                                     Utils.SecondsToDateTime(AppData.Instance.totalTime));
        // Remaining time is tempTime minus that span, cut to whole seconds: tempTime 300 with a
        // 170-second span leaves 130, shown as 2 minutes 10 seconds.
        timeLeft = (int) (AppData.Instance.tempTime - AppData.Instance.tempSpan.TotalSeconds);
        // Positive time shows the countdown and hides the open button; otherwise the button shows
        // and CruiseMgr brings the visitors back.
        if (timeLeft > 0)
        {
            visitBackTime.text = string.Format("下一批游客到来还有:{0}分钟{1}秒", (int) timeLeft / 60,
                (int) timeLeft % 60);
            visitBackTime.transform.gameObject.SetActive(true);
            openBtn.gameObject.SetActive(false);
        }
        else
        {
            visitBackTime.transform.gameObject.SetActive(false);
            openBtn.transform.gameObject.SetActive(true);
            CruiseMgr.Instance.BackToVisiter();
        }
    }

    void Update()
    {
        // Recomputes the same countdown every frame and updates the text even while it is hidden.
        AppData.Instance.tempSpan = (Utils.SecondsToDateTime(AppData.Instance.lastOutTime) -
                                     Utils.SecondsToDateTime(AppData.Instance.totalTime));
        timeLeft = (int) (AppData.Instance.tempTime - AppData.Instance.tempSpan.TotalSeconds);
        visitBackTime.text = string.Format("下一批游客到来还有:{0}分钟{1}秒", (int) timeLeft / 60,
            (int) timeLeft % 60);
        // Since timeLeft holds whole seconds, this fires once it reaches 0 or less and only while
        // the countdown is visible, so the swap happens once per countdown.
        if (timeLeft < 0.5f && visitBackTime.transform.gameObject.activeSelf)
        {
            visitBackTime.transform.gameObject.SetActive(false);
            openBtn.transform.gameObject.SetActive(true);
            CruiseMgr.Instance.HideVisiter();
        }
    }

    public void ShowGuide()
    {
        // Deactivates every guideFarms object; HideGuide below reactivates them.
        foreach (var farm in guideFarms)
        {
            farm.SetActive(false);
        }
    }

    public void HideGuide()
    {
        foreach (var farm in guideFarms)
        {
            farm.SetActive(true);
        }
    }
}
