/*
 * One landing platform. On Start it may spawn a pet chosen from the pet config, and if none is
 * spawned it shows a heart pickup with a 20% chance. It listens for Hero death and revival events
 * to switch its box collider between solid and trigger, and while it is a trigger it reports plate
 * contact to the Hero through isCollisionStage. StageControl positions and scales each instance
 * and can show a progress brand texture on it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Stage : MonoBehaviour
{
    /// <summary>
    /// Shared by all stages and incremented for each pet CheckPet spawns.
    /// </summary>
    public static int petCount = 0;

    [SerializeField]
    private float stageSize = 2;
    [SerializeField]
    private GameObject heartObj;
    [SerializeField]
    private GameObject fangkuai;
    [SerializeField]
    private GameObject petBeSaveEffect;

    public Constants.StageType type;
    public Constants.EnvType envType;

    public GameObject brand;
    public Material brandMat;
    public Texture2D[] brandTexs;

    public bool isRight;
    public Transform scoreArea;

    [HideInInspector]
    public BasePet pet;

    void Start()
    {
        CheckPet();
        CheckHeart();
    }

    public void OnEnable()
    {
        // Paired with OnDisable, so only enabled stages respond to Hero death and revival.
        if (MonoSingleton<EventCenter>.Instance != null)
        {
            MonoSingleton<EventCenter>.Instance.AddEvent(EventCenter.EventKey.HeroDie, OnEventHeroDie);
            MonoSingleton<EventCenter>.Instance.AddEvent(EventCenter.EventKey.HeroRelive, OnEventHeroRelive);
        }
    }

    public void OnDisable()
    {
        if (MonoSingleton<EventCenter>.Instance != null)
        {
            MonoSingleton<EventCenter>.Instance.DelEvent(EventCenter.EventKey.HeroDie, OnEventHeroDie);
            MonoSingleton<EventCenter>.Instance.DelEvent(EventCenter.EventKey.HeroRelive, OnEventHeroRelive);
        }
    }

    /// <summary>
    /// Removes only the HeroDie handler. HeroRelive stays registered until OnDisable runs.
    /// </summary>
    public void OnBecameInvisible()
    {
        MonoSingleton<EventCenter>.Instance.DelEvent(EventCenter.EventKey.HeroDie, OnEventHeroDie);
    }

    private void OnCollisionEnter(Collision collision)
    {
        
    }

    void OnTriggerEnter(Collider other)
    {
        Debug.Log(other.tag);
        Debug.Log(gameObject.name);
        Debug.Log(other.name);
        // Because of |=, the flag stays set once any plate touches a stage, and this method never
        // clears it.
        Hero.Instance.isCollisionStage |= other.CompareTag("Plate");
        if (other.CompareTag("Plate")) {
            fangkuai.SetActive(true);
        }
    }

    public Vector3 GetSize()
    {
        // A cube of stageSize per side, which does not reflect SetScale.
        return Vector3.one * stageSize;
    }

    public void OnEventHeroDie(object obj)
    {
        Debug.Log("OnEventHeroDie");
        SetInvaild();
    }

    public void OnEventHeroRelive(object obj)
    {
        // On revival, every stage except the current one becomes a trigger again so OnTriggerEnter
        // can fire. The current stage stays solid.
        if (this == StageControl.Instance.nowStage)
        {
            return;
        }
        GetComponent<BoxCollider>().isTrigger = true;
    }

    public void SetInvaild()
    {
        // With a solid collider, OnTriggerEnter is not called until the collider is made a trigger
        // again.
        GetComponent<BoxCollider>().isTrigger = false;
    }

    public void SetScale(Vector3 scaler)
    {
        transform.localScale = scaler;
        if (scoreArea != null)
        {
            // Counter-scales scoreArea on x and z so it keeps its size. For example, a stage scale
            // of 2 gives the area 0.5.
            scoreArea.localScale = new Vector3(1 / scaler.x, 1, 1 / scaler.z);
        }
    }

    public void SetFireworks() {
        petBeSaveEffect.SetActive(true);
    }

    public bool IsPet()
    {
        // A pet counts only after SetOut, so a pet that exists but is not out returns false.
        return pet != null && pet.isOut;
    }

    public BasePet GetPet()
    {
        return pet;
    }

    /// <summary>
    /// Walks the pet config in order and spawns at most one pet. Entries with conditionType -1,
    /// owned pets and ids already in DynamicData.createPet are skipped. Type 0 needs stageCount to
    /// equal conditionCount exactly; types 1 and 2 need maxScore or perfectCount of at least
    /// conditionCount plus a 20% roll. Other condition values never match, and the first match ends
    /// the loop.
    /// </summary>
    public void CheckPet() {
        pet = null;
        List<Constants.PetInfo> infos = ConfigManager.Instance.petConfig.infos;
        Constants.PetData data = null;
        Constants.PetInfo spawnInfo = null;
        foreach (Constants.PetInfo info in infos)
        {
            if (info.conditionType == -1 || AppData.Instance.IsOwnPet(info.id) || DynamicData.Instance.createPet.Contains(info.id))
            {
                continue;
            }
            switch (info.conditionType)
            {
                case 0:
                    if (StageControl.Instance.stageCount == info.conditionCount)
                    {
                        data = new Constants.PetData(info.id, info.lv);
                        // The id is recorded at selection, so the same pet is skipped by stages
                        // checked later.
                        DynamicData.Instance.createPet.Add(info.id);

                        spawnInfo = info;
                    }
                    break;
                case 1:
                    if (AppData.Instance.maxScore >= info.conditionCount && UnityEngine.Random.Range(0f, 1f) < 0.2f)
                    {
                        data = new Constants.PetData(info.id, info.lv);
                        DynamicData.Instance.createPet.Add(info.id);

                        spawnInfo = info;
                    }
                    break;
                case 2:
                    if (AppData.Instance.perfectCount >= info.conditionCount && UnityEngine.Random.Range(0f, 1f) < 0.2f)
                    {
                        data = new Constants.PetData(info.id, info.lv);
                        DynamicData.Instance.createPet.Add(info.id);

                        spawnInfo = info;
                    }
                    break;
            }
            if (data != null)
            {
                break;
            }
        }

        if (data != null)
        {
            pet = Instantiate(PrefabMgr.Instance.GetPrefab(spawnInfo.prefab), transform).GetComponent<BasePet>();
            pet.transform.localPosition = Vector3.zero;
            pet.transform.localScale = Vector3.one;
            // A yaw of -180 turns the pet round relative to the stage.
            pet.transform.localEulerAngles = Vector3.down * 180;
            // Toggling the active state runs OnDisable and OnEnable on its components before
            // InitData replaces the default data set in Awake.
            pet.gameObject.SetActive(false);
            pet.gameObject.SetActive(true);
            pet.InitData(data);
            pet.SetOut();
            pet.SetIdle();
            petCount++;
        }
    }
    public void CheckHeart()
    {
        // Start runs CheckPet first, so a heart can appear only on a stage with no spawned pet,
        // with a 20% chance.
        if (pet == null && UnityEngine.Random.Range(0f, 1f) < 0.2f)
        {
            heartObj.SetActive(true);
        }
        else
        {
            heartObj.SetActive(false);
        }
    }
    public bool IsHeart()
    {
        return heartObj != null && heartObj.activeSelf;
    }

    public GameObject GetHeart()
    {
        return heartObj;
    }
    /// <summary>
    /// Clears the reference, so IsHeart then returns false and a second call does nothing.
    /// </summary>
    public void DestroyHeart()
    {
        if (heartObj != null)
        {
            Destroy(heartObj);
            heartObj = null;
        }
    }
    public void DestroyPet()
    {
        if (pet != null)
        {
            Destroy(pet.gameObject);
            pet = null;
        }
    }

    public void ShowBrand(int brandIndex)
    {
        brand.SetActive(true);
        // brandIndex selects a texture. StageControl passes the milestone index, which runs 0 to 4
        // with its default percent list.
        brandMat.SetTexture("_MainTex", brandTexs[brandIndex]);
    }
}
