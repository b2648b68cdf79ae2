/*
 * Singleton for the player's hero in the plate-crossing run. Start spawns the chosen hero model
 * and the selected pets. StartPlateScale and StopPlateScale grow a plate and hand it to its
 * rotation, and PlateRotateComplete starts HeroWalk, which measures the plate against the next
 * stage, scores it, walks the hero and records a trail of poses that pets are placed along. After
 * a good walk HeroRotation turns the hero 90 degrees and frees the next plate; after a bad one
 * physics takes over and the run ends, restarts for the tutorial or offers relive. isPlateReady
 * gates the cycle: it is cleared when a plate starts and set again only by a too-short plate,
 * HeroRotation or HeroRelive.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Hero : MonoSingleton<Hero>
{
    [SerializeField] private GameObject plateRoot;
    /// <summary>
    /// Template that each new plate is cloned from.
    /// </summary>
    [SerializeField] private Plate plate;
    /// <summary>
    /// Template for the helper plate, cloned the same way when an auxiliary is used.
    /// </summary>
    [SerializeField] private Auxiliary auxiliary;
    [SerializeField] private Transform baseScore;
    [SerializeField] public List<BasePet> pets;
    private GameObject heroObj;
    [HideInInspector] public bool isDie;
    private Plate nowPlate;
    private Auxiliary nowAuxiliary;
    /// <summary>
    /// Start sets it, a walk sets it true as it begins and false once it ends.
    /// </summary>
    [HideInInspector] public bool isRun = true; //执行移动
    [SerializeField] private float moveSpeed = 4; //移动速度
    //记录走的距离
    private float walkDis = 0.0f;
    /// <summary>
    /// Trail distance at which the next pet is placed; it starts at 1 and grows by each pet's
    /// length plus a 0.5 gap.
    /// </summary>
    private float nowPetDis = 1.0f;
    private bool isPlateReady = true;
    /// <summary>
    /// Flips after every finished walk or rescue, and chooses the turn direction in HeroRotation
    /// and the wave clip in Hello.
    /// </summary>
    private bool isRight = true;

    private float heroHelloTime;
    private float petHelloTime;
    private Animation heroAnim;
    private Rigidbody heroRigidbody;
    private Coroutine coroutineHello;
    /// <summary>
    /// Trail of hero poses, one per walk frame, capped from GetPetLength.
    /// </summary>
    public List<Constants.TransInfo> posList;
    
    //距离score的位置
    public Vector2 scorePoint => Camera.main.WorldToScreenPoint(baseScore.position + new Vector3(0, 2, 0));
    public override void Awake()
    {
        base.Awake();
        // Reset in Awake so the count starts from zero before this object's Start.
        Stage.petCount = 0;
    }


    void Start()
    {
        isRun = true;
        isDie = false;
        Constants.HeroInfo info =MonoSingleton<ConfigManager>.Instance.heroConfig.GetHeroInfo(AppData.Instance.selectHero);
        heroObj = Instantiate(MonoSingleton<PrefabMgr>.Instance.GetPrefab(info.prefab), transform);
        // The model sits 0.04 above the root; HeroWalk puts it back at this offset on each walk
        // frame.
        heroObj.transform.localPosition = Vector3.up * 0.04f;
        heroObj.transform.localEulerAngles = Vector3.zero;
        heroAnim = heroObj.GetComponent<Animation>();
        heroRigidbody=heroObj.GetComponent<Rigidbody>();
        coroutineHello=StartCoroutine(Hello());
        Debug.Log("selectPet:"+AppData.Instance.selectPet.Count);
        foreach (var item in AppData.Instance.selectPet)
        {
            Constants.PetData data=AppData.Instance.GetPetData(item);
            Constants.PetInfo petInfo=MonoSingleton<ConfigManager>.Instance.petConfig.GetPetInfo(data.id,data.lv);
            BasePet pet = Instantiate(MonoSingleton<PrefabMgr>.Instance.GetPrefab(petInfo.prefab)).GetComponent<BasePet>();
            pet.InitData(data);
            // Pets only join the list here; HeroWalk later calls FollowHero for each one whose
            // isOut is false.
            pets.Add(pet);
            var layerGame= (GameLayer)MonoSingleton<UIMgr>.Instance.GetLayer(Enums.LayerId.LayerGame);
            layerGame.CollectPet(pet);
        }
    }

    //英雄放置木板
    public void StartPlateScale()
    {
        // Works only when no plate is in play and the hero is alive; isPlateReady is cleared
        // below, so repeated presses while a plate grows do nothing.
        if (isPlateReady&&!isDie)
        {
            //放置
            if (nowPlate == null)
            {
                //实例化
                nowPlate = Instantiate(plate.gameObject, plate.transform.parent).GetComponent<Plate>();
                Debug.Log("nowPlate");
            }
            nowPlate.Reset();
            nowPlate.gameObject.SetActive(true);
            MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundUpPlate);
            //使用了辅助板
            if (AppData.Instance.isAuxUse && AppData.Instance.isAux)
            {
                if (nowAuxiliary == null)
                {
                    nowAuxiliary = Instantiate(auxiliary.gameObject, auxiliary.transform.parent).GetComponent<Auxiliary>();
                }
                else
                {
                    nowAuxiliary.Reset();
                }
                // isAux is cleared, so one auxiliary is spent per grant until the flag is set
                // again.
                AppData.Instance.isAux = false;
                var layerGame= (GameLayer)MonoSingleton<UIMgr>.Instance.GetLayer(Enums.LayerId.LayerGame);
                layerGame.UseAuxiliary();
                nowAuxiliary.isScale = true;
                nowAuxiliary.gameObject.SetActive(true);
            }
            
            nowPlate.isScale = true;
            isPlateReady = false;
            // Cleared for every new plate, so HeroWalk treats the plate as a miss unless the flag
            // is set again before the walk.
            isCollisionStage = false;
        }
    }
    
    private IEnumerator Hello()
    {
        yield return null;
        petHelloTime = 0;
        heroHelloTime = 0;
        yield return null;
        // Int ranges exclude the top, so pets cheer every 2 or 3 seconds and the hero waves every
        // 3 to 5; the values are drawn once per start of this coroutine.
        int petTime = Random.Range(2, 4);
        int heroTime = Random.Range(3, 6);
        while (true)
        {
            petHelloTime += Time.deltaTime;
            if (petHelloTime >= petTime)
            {
                if (pets.Count > 0)
                {
                    int petIndex = Random.Range(0, pets.Count);
                    pets[petIndex].SetHappy();
                    // While a pet cheers for 1.5 seconds the loop is suspended, so neither timer
                    // advances.
                    yield return new WaitForSeconds(1.5f);
                    pets[petIndex].SetIdle();
                }
                petHelloTime = 0;
            }
            heroHelloTime += Time.deltaTime;
            if (heroHelloTime >= heroTime)
            {
                if (isRight)
                {
                    heroAnim.Play("LeftHello");
                }
                else
                {
                    heroAnim.Play("RightHello");
                }
                yield return new WaitForSeconds(2.7f);
                heroAnim.Play("Idle");
                Debug.Log("播放人物休闲动画");
                heroHelloTime = 0;
            }
            yield return null;
        }
    }

    //放置木板结束
    public void StopPlateScale()
    {
        if (isDie)
        {
            return;
        }
        // The release is ignored unless a plate is still growing, so a second release, or one
        // after death, has no effect.
        if (nowPlate == null||!nowPlate.isScale)
        {
            return;
        }
        Debug.Log("StopPlateScale");
        nowPlate.isScale = false;
        //音效
        MonoSingleton<SoundManager>.Instance.Stop(Constants.SoundId.SoundUpPlate);
        if (nowAuxiliary != null)
        {
            nowAuxiliary.isScale = false;
            nowAuxiliary.gameObject.SetActive(false);
        }
        //长度过短　直接清除，释放权限
        if (nowPlate.GetLength() <1.5f)
        {
            nowPlate.Reset();
            isPlateReady = true;
            return;
        }
        
        isCollisionStage = false;
        // Longer plates are handed to the plate's own rotation through isRotate; the walk starts
        // in PlateRotateComplete.
        nowPlate.isRotate = true;
    }

    //木板转换成功
    public void PlateRotateComplete(float length)
    {
        // Stopping Hello keeps waves and pet cheers from playing over the walk; HeroRotation
        // starts it again.
        if (coroutineHello != null)
        {
            StopCoroutine(coroutineHello);
            coroutineHello = null;
        }
        // Under plateRoot the plate no longer sits under the template's parent.
        nowPlate.transform.SetParent(plateRoot.transform);
        //人物移动到木板后端
        //End
        heroAnim.Play("Walk");
        StartCoroutine(HeroWalk(length));
    }

    //英雄使用了辅助板
    public void HeroBeSave()
    {
        heroAnim.Play("JumpFit");
        // The old plate starts falling under physics and is forgotten, so the next press clones a
        // new one.
        nowPlate.GetComponent<Rigidbody>().isKinematic = false;
        nowPlate = null;
        Vector3 nextPos=Vector3.zero;
        //如果在stage脚本添加的时候
        if (MonoSingleton<StageControl>.Instance.nowStage == null)
        {
            nextPos = Vector3.up * 0.04f;
        }
        else
        {
            nextPos= MonoSingleton<StageControl>.Instance.nowStage.transform.position;
        }
        // Over 0.667 seconds the hero slides back to the current stage, or to the start when there
        // is none, and then turns as after a normal walk.
        transform.DOMove(nextPos, 0.667f).OnComplete((() =>
        {
            isRight = !isRight;
            StartCoroutine(HeroRotation());
        }));
    }

    //人物移动 dis木板长度
    public IEnumerator HeroWalk(float dis)
    {
        //需要暂停一下
        yield return null;
        yield return null;
        bool isDead = false;
        int deadReason = 0;
        //下个Stage的距离
        float nextDis = MonoSingleton<StageControl>.Instance.GetNextDis();
        //当前Trigger的大小
        float stageSize = MonoSingleton<StageControl>.Instance.nextStage.GetSize().z;
        
        // Captured before MakeNextStage is called, so the checks below use the stage that was
        // measured.
        Stage nextStage = MonoSingleton<StageControl>.Instance.nextStage;

        MonoSingleton<StageControl>.Instance.MakeNextStage(!isRight);
        Debug.Log("isCollisionStage执行");
        if (isCollisionStage)
        {
            // Overshoot test: the plate end plus 0.4 must not pass the far edge of the next stage.
            // With nextDis 5 and stageSize 2 the edge is 6, so a 5.7 plate dies (6.1) and a 5.5
            // plate lands (5.9).
            Debug.Log("isCollisionStage");
            //判断是否死亡
            
            //木板的长度不够,
            if (dis + 0.4f > nextDis + stageSize / 2)
            {
                isDead = true;
                dis += 0.5f;
                deadReason = 2;
                MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundPlank0);
            }
            else
            {
                // Score grade from the gap between the plate end plus 0.4 and nextDis: under 0.08
                // gives 4, under 0.24 gives 3, under 0.4 gives 2, anything else gives 1. With
                // nextDis 5, a 4.65 plate leaves a gap of 0.05 and scores 4.
                float disGap = Mathf.Abs(nextDis - (dis + 0.4f));
                AppData.Instance.plateCount++;
                //动态数据增加
                DynamicData.Instance.plateCount++;
                Debug.Log(AppData.Instance.plateCount+"plateCount...");
                if (disGap < 0.08f)
                {
                    Debug.Log("best");
                    GameLayer.AddScoreUp.Invoke(4);
                    MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundPlank0);
                }
                else if (disGap < 0.24f)
                {
                    Debug.Log("good");
                    GameLayer.AddScoreUp.Invoke(3);
                    MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundPlank0);
                }
                else if (disGap < 0.4)
                {
                    Debug.Log("---");
                    GameLayer.AddScoreUp.Invoke(2);
                    MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundPlank0);
                }
                else
                {
                    GameLayer.AddScoreUp.Invoke(1);
                    MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundPlank0);
                }
                //good--0.24=dis
                //best--0.08=dis
            }
        }
        else
        {
            // Without a stage collision the walk fails with deadReason 1, and the extra 0.5
            // carries the hero past the plate end.
            dis += 0.5f;
            isDead = true;
            deadReason = 1;
        }
        
        //如果没有死亡，人物直接移动到具体的位置，避免有误差
        if (!isDead)
        {
            dis = nextDis;
            foreach (var item in pets)
            {
                if (item.isOut)
                {
                    item.SetWalk();
                }
            }
        }
        //移动的距离
        float moveDis = dis;
        isRun = true;
        bool isBeSave = false;
        if (isDead)
        {
            if (deadReason == 1)
            {
                // Falling short drops the whole pet list, so no pet follows any more.
                pets.Clear();
            }
        }

        if (nextStage.IsPet()&&!isDead)
        {
            //开心
            nextStage.pet.SetHappy();
            nextStage.SetFireworks();
            Invoke(nameof(GuideSavePet),1f);
        }

        if (nextStage.IsHeart()&&!isDead)
        {
            var layerGame= (GameLayer)MonoSingleton<UIMgr>.Instance.GetLayer(Enums.LayerId.LayerGame);
            layerGame.CollectHeart(nextStage.GetHeart().transform.position);
            nextStage.DestroyHeart();
        }
        //循环移动
        while (dis > 0)
        {
            // Each frame moves deltaTime times moveSpeed, capped at what remains; at speed 4 and
            // 60 frames per second that is about 0.067 units, so a 5-unit walk takes about 75
            // frames.
            float tmpDis = Time.deltaTime * moveSpeed;
            if (dis < tmpDis)
            {
                tmpDis = dis;
            }

            //人物自己移动
            transform.Translate(Vector3.forward * tmpDis,Space.Self);
            heroObj.transform.localPosition = Vector3.up * 0.04f;
            //记录人物的点
            if (posList.Count > GetPetLength() + 1.0f)
            {
                // When the count exceeds GetPetLength plus 1, the oldest pose is dropped before
                // the new one is added; with nowPetDis 1 the limit is 38.5, so the list holds at
                // most 39 poses.
                posList.RemoveAt(0);
            }
            Constants.TransInfo transInfo = new Constants.TransInfo();
            transInfo.pos = transform.position;
            transInfo.rotat = transform.rotation;
            posList.Add(transInfo);
            dis -= tmpDis;
            walkDis += tmpDis;
            // Pets that are already out are passed over. The others join in list order: a pet
            // starts following once the trail has more than (nowPetDis + its length) / 0.08 poses,
            // and the first pet that is not ready stops the loop so later ones wait. With
            // nowPetDis 1 and length 0.6 that needs over 20 poses; the pet follows at 1.3 and
            // nowPetDis becomes 2.1.
            for (int i = 0; i < pets.Count; i++)
            {
                //出生
                if (!pets[i].isOut)
                {
                    if (posList.Count > (nowPetDis + pets[i].GetSize().z) / 0.08f)
                    {
                        nowPetDis += pets[i].GetSize().z / 2;
                        //开始移动
                        pets[i].FollowHero(this, i, nowPetDis);
                        nowPetDis += pets[i].GetSize().z / 2 + 0.5f;
                        continue;
                    }
                    break;
                }
            }
            yield return null;
        }
        isRun = false;
        if (isDead)
        {
            MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundManDead,false);
            //死亡，继续移动
            if (!isBeSave)
            {
                // With the rigidbody no longer kinematic, physics moves the model from here on.
                heroRigidbody.isKinematic = false;
                //添加力
                if (deadReason == 1)
                {
                    nowPlate.GetComponent<Rigidbody>().isKinematic = false;
                    Debug.Log("deadReason");
                    nowPlate = null;
                    // A short plate pushes the hero backward only if it walked past the near edge
                    // of the stage, that is moveDis + 0.4 above nextDis minus half the stage size;
                    // an overshoot pushes it forward.
                    if (moveDis + 0.4f > nextDis - stageSize / 2)
                    {
                        heroRigidbody.AddForce(-100 * heroRigidbody.transform.forward);
                    }
                }
                else if (deadReason == 2)
                {
                    nowPlate = null;
                    heroRigidbody.AddForce(100*heroRigidbody.transform.forward);
                }
                isDie = true;
                MonoSingleton<EventCenter>.Instance.TriggerEvent(EventCenter.EventKey.HeroDie, null);
                // Tutorial retry: dying with at most one plate laid, after the SetPlate guide but
                // before Auxiliy, un-completes SetPlate and reloads the scene. Dying with at most
                // two plates, after Auxiliy but before SavePet, does the same for Auxiliy. Any
                // other death shows the relive dialog after one second.
                if(DynamicData.Instance.plateCount<=1&&!AppData.Instance.completeGuids.Contains(Constants.GuideId.Auxiliy)&&AppData.Instance.completeGuids.Contains(Constants.GuideId.SetPlate))
                {
                    AppData.Instance.completeGuids.Remove(Constants.GuideId.SetPlate);
                    StartCoroutine(ReStartGame());
                }
                else if (DynamicData.Instance.plateCount<=2&&!AppData.Instance.completeGuids.Contains(Constants.GuideId.SavePet)&&AppData.Instance.completeGuids.Contains(Constants.GuideId.Auxiliy))
                {
                    AppData.Instance.completeGuids.Remove(Constants.GuideId.Auxiliy);
                    StartCoroutine(ReStartGame());

                }
                else
                {
                    Invoke(nameof(ShowResultDlg),1f);
                }

            }
        }
        else
        {
            //没死亡
            isRight = !isRight;
            // The turn direction flips after every successful walk, so consecutive turns alternate
            // between +90 and -90 degrees.
            StartCoroutine(HeroRotation());
        }
        //动画状态
        foreach (var item in pets)
        {
            if (item.isOut)
            {
                item.SetIdle();
            }
        }

        if (nextStage.IsPet()&&!isDead)
        {
            var pet=nextStage.GetPet();
            // Reaching a pet stage marks SavePet complete, which also stops GuideSavePet from
            // firing after this point.
            if (!AppData.Instance.completeGuids.Contains(Constants.GuideId.SavePet))
            {
                AppData.Instance.completeGuids.Add(Constants.GuideId.SavePet);
            }
            // Only a pet whose data is not saved yet is stored and announced; its id joins the
            // selection while that holds fewer than 8 ids.
            if (!AppData.Instance.petDatas.Contains(pet.GetPetData()))
            {
                AppData.Instance.petDatas.Add(pet.GetPetData());
                //添加到selectPet
                if (AppData.Instance.selectPet.Count<8)
                {
                    AppData.Instance.selectPet.Add(pet.GetPetData().id);
                }
                AppData.Instance.SaveData();
                //动画
                MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundSavePet);
                MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgShowPet, pet.GetPetInfo(),pet.GetPetData());
            }
            // Detached so it no longer moves with the stage object.
            pet.transform.parent = null;
            bool isIns = false;
            // The rescued pet is inserted before the first pet not yet out, so it walks right
            // behind those already following; FollowHero gets i + 1 while its list index is i. If
            // every pet is out, it is appended and gets the new count.
            for (int i = 0; i < pets.Count; i++)
            {
                if (!pets[i].isOut)
                {
                    nowPetDis += pet.GetSize().z / 2;
                    isIns = true;
                    pets.Insert(i, pet);
                    pet.FollowHero(this, i + 1, nowPetDis);
                    nowPetDis += pet.GetSize().z / 2 + 0.5f;
                    break;
                }
            }

            if (isIns == false)
            {
                
                nowPetDis += pet.GetSize().z / 2;
                pets.Add(pet);
                pet.FollowHero(this, pets.Count, nowPetDis);
                nowPetDis += pet.GetSize().z / 2 + 0.5f;
            }
            
            //调整宠物的位置
            pet.Adjustment();
            var layerGame= (GameLayer)MonoSingleton<UIMgr>.Instance.GetLayer(Enums.LayerId.LayerGame);
            layerGame.CollectPet(pet);
        }
    }

    /// <summary>
    /// HeroWalk schedules this one second after reaching a pet stage. Because HeroWalk marks
    /// SavePet complete when the walk ends, the Auxiliy event fires only for a first rescue whose
    /// walk is still running at that moment.
    /// </summary>
    public void GuideSavePet()
    {
        if(!AppData.Instance.completeGuids.Contains(Constants.GuideId.SavePet))
        {
            MonoSingleton<EventCenter>.Instance.TriggerEvent(EventCenter.EventKey.Auxiliy, Constants.GuideId.Auxiliy);
        }
    }
        //人物打开/朝向
    public IEnumerator HeroRotation()
    {
        yield return null;
        heroAnim.Play("JumpFit");
        float nowTimer = 0.0f;
        Vector3 nowRota = transform.localEulerAngles;
        // Adds 90 degrees of y when isRight and subtracts 90 otherwise; Lerp clamps its factor, so
        // the last frame lands exactly on the target.
        Vector3 targetRota = nowRota + (isRight ? Vector3.up : Vector3.down) * 90;
        
        while (true)
        {
            transform.localEulerAngles = Vector3.Lerp(nowRota, targetRota, nowTimer / 0.67f);
            if (nowTimer >= 0.67f)
            {
                break;
            }
            nowTimer += Time.deltaTime;
            yield return null;
        }

        heroAnim.Play("Idle");
        //禁止点击层
        var layerGame = (GameLayer)MonoSingleton<UIMgr>.Instance.GetLayer(Enums.LayerId.LayerGame);
        layerGame.bgTouch.SetActive(false);
        if (MonoSingleton<StageControl>.Instance.nowStage != null)
        {
            MonoSingleton<StageControl>.Instance.nowStage.SetInvaild();
        }

        // Only after the turn is input released and isPlateReady set, so a new plate cannot start
        // mid-turn.
        nowPlate = null;
        isPlateReady = true;
        if (coroutineHello != null)
        {
            StopCoroutine(coroutineHello);
            coroutineHello = null;
        }
        // Any running Hello is stopped first, so a single copy runs.
        coroutineHello = StartCoroutine(Hello());
    }

    public void ShowResultDlg()
    {
        MonoSingleton<UIMgr>.Instance.ShowDlg(Enums.DlgId.DlgRelive);
    }
    //英雄复活
    public void HeroRelive()
    {
        // Resets the plate cycle and the trail spacing, so pets gathered later start again at
        // distance 1.
        isDie = false;
        isPlateReady = true;
        nowPetDis = 1;
        heroAnim.Play("Idle");
        // Without a current stage the hero stands at the start and keeps its facing.
        if (MonoSingleton<StageControl>.Instance.nowStage == null)
        {
            transform.position = Vector3.up*0.04f;
        }
        else
        {
            transform.position = MonoSingleton<StageControl>.Instance.nowStage.transform.position;
            MonoSingleton<StageControl>.Instance.nowStage.DestroyHeart();
            MonoSingleton<StageControl>.Instance.nowStage.DestroyPet();
            // Facing comes from the stage: isRight is the opposite of the stage's flag, and the y
            // angle is set to -45 or 45 from it.
            isRight = !MonoSingleton<StageControl>.Instance.nowStage.isRight;
            transform.eulerAngles = MonoSingleton<StageControl>.Instance.nowStage.isRight ? Vector3.down * 45 : Vector3.up * 45;
        }
        //设置人物移动
        heroRigidbody.isKinematic = true;
        // The model goes back to kinematic and to the root's origin with no rotation, undoing the
        // physics fall.
        heroRigidbody.transform.localPosition = Vector3.zero;
        heroRigidbody.transform.localEulerAngles = Vector3.zero;
        MonoSingleton<EventCenter>.Instance.TriggerEvent(EventCenter.EventKey.HeroRelive, null);


        //初始化没有人宠物
        pets.Clear();
    }

    /// <summary>
    /// 需要记录的总长度
    /// </summary>
    /// <returns></returns>
    public float GetPetLength()
    {
        // Converts trail distance to a pose count at 0.08 units per pose, with 2 units spare;
        // nowPetDis 1 gives 37.5.
        return (nowPetDis + 2)/0.08f;
    }
    
    
    //游戏再来一次
    public IEnumerator ReStartGame()
    {
        yield return null;
        // Resets per-run data and the auxiliary count, hides the game layer object and shows the
        // layer again, then waits for GameScene to load.
        DynamicData.Instance.Reset();
        AppData.Instance.auxiliaryCount = 0;
        ((GameLayer)MonoSingleton<UIMgr>.Instance.GetLayer(Enums.LayerId.LayerGame)).gameObject.SetActive(false);
        MonoSingleton<UIMgr>.Instance.ShowLayer(Enums.LayerId.LayerGame);
        yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("GameScene");
    }
    
    //动画监听 动画结束后执行回调,isLoop是否监听循环 动画最好为循环
    public  IEnumerator AnimListener(Animation anim, string animName, System.Action act = null, bool isLoop = false)
    {
        //等待动画结束
        bool isPlaying = false;//判断动画是否在进行
        // Polls once per frame: the callback runs when the named clip stops after it was seen
        // playing. With isLoop the watch rearms and never ends, and a clip that never plays never
        // triggers it.
        while (true)
        {
            yield return null;
            if (anim.IsPlaying(animName))
            {
                isPlaying = true;
            }
            else if (isPlaying)
            {
                //动画结束
                if (act != null)
                {
                    act();
                }
                if (isLoop)
                {
                    //再次监听动画
                    isPlaying = false;
                }
                else
                {
                    break;
                }
            }
        }
        animCoroutine = null;
    }

    private Coroutine animCoroutine;
    [HideInInspector] public bool isCollisionStage = false;
}
