/*
 * Fills the pet tab of the upgrade center and acts on its buttons. SetParam stores the pet id, and
 * OnRefresh rebuilds the whole panel from AppData and the pet config: name, head image and colour
 * by level, cost, saved count and follow state. Each button handler changes AppData (hearts,
 * level, follow list or shown pet) and then calls OnRefresh to redraw. The shown pet's farm object
 * gets FarmMgr's shared selectMask and a camera lock, and OnDisable hides that mask when the panel
 * closes.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;


public class PetUpgrade : BaseUpgrade
{
    [SerializeField] [Header("宠物名称")] private Text petName;

    [SerializeField] [Header("宠物提示语")] private Text petTip;

    [SerializeField] [Header("宠物升级消耗爱心数量")] private Text petUpHeart;

    [SerializeField] [Header("宠物头像")] private Image petHeadImage;

    [SerializeField] [Header("拯救宠物数量")] private Text petSaveCount;

    [SerializeField] private Button upPetBtn;

    [SerializeField] private GameObject upgradeContent;

    [SerializeField] private GameObject emptyTip;

    [SerializeField] private Image petHeadBg;

    [SerializeField] private GameObject startBtn;

    [SerializeField] private GameObject rideBtn;

    [SerializeField] [Header("宠物门票数")] private Text petTicket;

    [SerializeField] private Text followCount;

    [SerializeField] private Text follow;

    [SerializeField] private GameObject followImg;

    [SerializeField] private GameObject img;

    /// <summary>
    /// The shown pet's id; -1 means none chosen yet.
    /// </summary>
    private int petId = -1;

    /// <summary>
    /// Whether the shown pet is in the follow list; it drives followImg.
    /// </summary>
    private bool isFollow;

    /// <summary>
    /// Saved state of the shown pet, or null when GetPetData finds none.
    /// </summary>
    private Constants.PetData petData;

    /// <summary>
    /// Config row for the pet's id and level, which supplies the name, image, tip and heart cost.
    /// </summary>
    private Constants.PetInfo petInfo;

    /// <summary>
    /// Name prefixes indexed by petData.period, so period must be 0 to 2.
    /// </summary>
    private readonly string[] periods = {"幼年期", "成长期", "成熟期"};

    /// <summary>
    /// Head background per level, indexed by lv - 1, so levels 1 to 6 map onto these six colours.
    /// </summary>
    private readonly Color[] bgColor = new Color[]
    {
        new Color(0.8705882f, 0.5450981f, 0.5450981f),
        new Color(0.3019608f, 0.8470588f, 0.8f),
        new Color(0.6784314f, 0.6509804f, 0.8980392f),
        new Color(0.9176471f, 0.6509804f, 0.4666667f),
        new Color(0.4941176f, 0.7215686f, 0.8745098f),
        new Color(0.7215686f, 0.7764706f, 0.4627451f)
    };

    /// <summary>
    /// Farm object of the shown pet, or null when FarmMgr has none.
    /// </summary>
    BasePet pet;

    void Awake()
    {
    }

    void Start()
    {
    }

    public override void SetParam(object _param)
    {
        base.SetParam(_param);
        // The param must be a boxed int pet id or the cast throws.
        petId = (int) _param;
    }

    public override void OnRefresh()
    {
        Debug.Log("OnRefresh:" + petId);
        base.OnRefresh();

        // With no pet chosen yet, the first owned pet is shown.
        if (petId == -1 && AppData.Instance.petDatas.Count > 0)
        {
            petId = AppData.Instance.petDatas[0].id;
        }

        petData = AppData.Instance.GetPetData(petId);
        // The mask comes off the previous pet before another pet may take it.
        if (pet != null)
        {
            pet.SetSelect(null);
        }
        if (petData == null)
        {
            // With nothing to show, only the empty tip and the start button remain.
            emptyTip.SetActive(true);
            upgradeContent.SetActive(false);
            rideBtn.SetActive(false);
            startBtn.SetActive(true);
        }
        else
        {
            // Level 6 is the top level, matching the six background colours.
            if (petData.lv >= 6)
                upPetBtn.interactable = false;
            else
                upPetBtn.interactable = true;
            emptyTip.SetActive(false);
            upgradeContent.SetActive(true);
            petInfo = ConfigManager.Instance.petConfig.GetPetInfo(petData.id, petData.lv);
            petName.text = string.Format("{0}{1}", periods[petData.period], petInfo.name);
            Debug.Log(string.Format("{0}_{1}", petInfo.img, petData.lv / 2 + 1));
            // The sprite suffix steps every two levels: levels 1-2 use _1, levels 3-4 use _2 and
            // levels 5-6 use _3.
            petHeadImage.sprite =
                AtlasManager.Instance.GetSprite(string.Format("{0}_{1}", petInfo.img, (petData.lv - 1) / 2 + 1));
            petHeadBg.color = bgColor[petData.lv - 1];
            petHeadImage.SetNativeSize();
            petTip.text = petInfo.nextTip;
            petUpHeart.text = "升级 " + petInfo.heart;
            // Shows owned pets over the configured total.
            petSaveCount.text = string.Format("{0}/{1}已拯救", AppData.Instance.petDatas.Count,
                ConfigManager.Instance.petConfig.petCount);

            pet = FarmMgr.Instance.GetPet(petId);

            FarmMgr.Instance.selectMask.SetActive(true);
            Debug.Log("petInde:" + petId + ",pet == null:" + (pet == null));
            if (pet != null)
            {
                // The camera follows the pet from 10 up and 10 back, and the pet turns to face -z,
                // toward the camera.
                MainCamera.Instance.LockPos(pet.transform, new Vector3(0, 10f, -10));
                Vector3 pos = new Vector3(0, 0, -5.116466f);
                pet.transform.rotation = Quaternion.LookRotation(pos);
                pet.SetSelect(FarmMgr.Instance.selectMask);
            }

            // Followed pets show the start button; others show the ride button.
            if (AppData.Instance.selectPet.Contains(petData.id))
            {
                follow.text = "取消跟随";
                isFollow = true;
                rideBtn.SetActive(false);
                startBtn.SetActive(true);
            }
            else
            {
                isFollow = false;
                follow.text = "立即跟随";
                rideBtn.SetActive(true);
                startBtn.SetActive(false);
            }

            // The follow buttons admit up to 8, the cap shown here.
            followCount.text = "(" + AppData.Instance.selectPet.Count.ToString() + "/8)";
            followImg.SetActive(isFollow);
        }
    }

    public void OnBtnListener(GameObject btn)
    {
        SoundManager.Instance.Play(Constants.SoundId.SoundBtn);
        Debug.Log(btn.name);
        switch (btn.name)
        {
            case "UpgragePetBtn":
            {
                Debug.Log("UpgragePetBtn");
                // The upgrade only happens when hearts cover petInfo.heart; HeartUp carries the
                // new total to listeners such as MainLayer's text.
                if (AppData.Instance.heartCount >= petInfo.heart)
                {
                    AppData.Instance.heartCount -= petInfo.heart;
                    EventCenter.Instance.TriggerEvent(EventCenter.EventKey.HeartUp, AppData.Instance.heartCount);
                    // AppData raises the level before OnRefresh below reads the next config row.
                    AppData.Instance.PetUpgrade(petData.id);
                    // The farm may hold no object for this pet, as OnRefresh allows.
                    if (pet != null)
                    {
                        pet.PetUpgrade();
                        pet.SetHappy();
                    }
                    SoundManager.Instance.Play(Constants.SoundId.SoundPetUp);
                    UIMgr.Instance.ShowDlg(Enums.DlgId.DlgUpSuccess, "Pet");
                    img.GetComponent<Animator>().Play("UpPetSuccess");
                    if (pet != null)
                    {
                        pet.SetFarmIdle();
                    }
                    OnRefresh();
                }
                else
                {
                    UIMgr.Instance.ShowDlg(Enums.DlgId.DlgTip, "金币不足，无法升级");
                }

                // This guide check runs whether or not the upgrade succeeded.
                if (AppData.Instance.completeGuids.Contains(Constants.GuideId.UpgradePet)
                    && !AppData.Instance.completeGuids.Contains(Constants.GuideId.RidePet))
                {
                    EventCenter.Instance.TriggerEvent(EventCenter.EventKey.UpgradePet, Constants.GuideId.UpgradePet);
                }
            }
                break;
            case "PetLeftImage":
            {
                // The left image moves forward in owned order and the right image moves back.
                petId = GetNextPet();
                OnRefresh();
            }
                break;
            case "PetRightImage":
            {
                petId = GetLastPet();
                OnRefresh();
            }
                break;
            case "PetTipBtn":
            {
                UIMgr.Instance.ShowDlg(Enums.DlgId.DlgPetTip);
            }
                break;
            case "RideBtn":
            {
                // rideBtn is active only for pets that are not followed, so this adds a new id; at
                // 8 followers it just redraws.
                if (AppData.Instance.selectPet.Count < 8)
                {
                    AppData.Instance.selectPet.Add(petId);
                }

                OnRefresh();
            }
                break;
            case "FollowBtn":
            {
                SoundManager.Instance.Play(Constants.SoundId.SoundBtn);
                // Toggles follow for the shown pet and refuses with a tip once 8 are following.
                if (AppData.Instance.selectPet.Contains(petData.id))
                {
                    AppData.Instance.selectPet.Remove(petData.id);
                    isFollow = false;
                } 
                else
                {
                    if (AppData.Instance.selectPet.Count < 8)
                    {
                        AppData.Instance.selectPet.Add(petData.id);
                        isFollow = true;
                    }
                    else
                    {
                        UIMgr.Instance.ShowDlg(Enums.DlgId.DlgTip, "跟随已达上限");
                        isFollow = false;
                    }
                }

                OnRefresh();
                if (AppData.Instance.completeGuids.Contains(Constants.GuideId.RidePet)
                    && !AppData.Instance.completeGuids.Contains(Constants.GuideId.SetOut_1))
                {
                    EventCenter.Instance.TriggerEvent(EventCenter.EventKey.PetPoint, Constants.GuideId.RidePet);
                }

                break;
            }
            case "StartBtn":
            {
                StartCoroutine(StartGame());
                break;
            }
        }
    }

    /// <summary>
    /// Returns the id after petId in owned order, wrapping to the start. If petId is not
    /// owned it returns the first pet's id, and an empty list throws.
    /// </summary>
    public int GetNextPet()
    {
        int index = 0;
        for (var i = 0; i < AppData.Instance.petDatas.Count; i++)
        {
            if (AppData.Instance.petDatas[i].id == petId)
            {
                // Example: with ids [4, 7, 9] and petId 9, the loop finds i 2, steps to 3 and
                // wraps to 0, returning 4.
                i++;
                if (i == AppData.Instance.petDatas.Count)
                {
                    i = 0;
                }

                index = i;
                break;
            }
        }

        return AppData.Instance.petDatas[index].id;
    }

    /// <summary>
    /// Returns the id before petId, wrapping to the end. The not-found and empty cases behave as
    /// in GetNextPet.
    /// </summary>
    public int GetLastPet()
    {
        int index = 0;
        for (var i = 0; i < AppData.Instance.petDatas.Count; i++)
        {
            if (AppData.Instance.petDatas[i].id == petId)
            {
                // Example: with ids [4, 7, 9] and petId 4, the loop steps to -1 and wraps to 2,
                // returning 9.
                i--;
                if (i == -1)
                {
                    i = AppData.Instance.petDatas.Count - 1;
                }

                index = i;
                break;
            }
        }

        return AppData.Instance.petDatas[index].id;
    }

    public IEnumerator StartGame()
    {
        // Unlike MainLayer.StartGame, this waits a frame before resetting DynamicData and loading.
        yield return null;
        DynamicData.Instance.Reset();
        yield return SceneManager.LoadSceneAsync("GameScene");
        yield return null;
        UIMgr.Instance.ShowLayer(Enums.LayerId.LayerGame);
    }

    private void OnDisable()
    {
        // Unity's bool test is false for destroyed objects, so closing during teardown skips the
        // mask.
        if (FarmMgr.Instance && FarmMgr.Instance.selectMask)
        {
            FarmMgr.Instance.selectMask.SetActive(false);
        }
    }
}
