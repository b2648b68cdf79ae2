/*
 * Singleton that lays out the path of stages. Awake groups the inactive template stages under it
 * by environment, and MakeNextStage clones templates chosen from the stage config for the current
 * stage count and environment. It keeps nowStage where the Hero stands, nextStage as the target,
 * and a hidden pre-built tmpStage that becomes the target on the following call by sliding in from
 * the side. Each clone advances stageCount, updates the level progress bar and may show a brand
 * when plateCount reaches a milestone.
 */
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class StageControl : MonoSingleton<StageControl>
{
    [SerializeField]
    private Vector2 stageDisRange = new Vector2(3f, 10f);

    public Stage nowStage;
    public Stage nextStage;

    [HideInInspector]
    public Vector3 midPos;
    private Stage tmpStage;

    public int stageCount = 0;

    public int envTarget = 0;

    /// <summary>
    /// Milestones given as percentages of envTarget. percentIndex points at the next unreached one,
    /// so each brand appears at most once and in order.
    /// </summary>
    public List<int> percent = new List<int> { 20, 40, 60, 80, 100 };
    private int percentIndex = 0;

    /// <summary>
    /// Only these three environments are pooled. Templates with any other envType are left out, and
    /// GetStage returns null for other environments.
    /// </summary>
    Dictionary<Constants.EnvType, List<Stage>> stageDics = new Dictionary<Constants.EnvType, List<Stage>> {
        {Constants.EnvType.EnvSnow, new List<Stage>()},
        {Constants.EnvType.EnvDesert, new List<Stage>()},
        {Constants.EnvType.EnvOasis, new List<Stage>()}
    };

    public override void Awake()
    {
        base.Awake();  
        // envTarget is the plate count that completes the current map, and progress is reported as
        // plateCount / envTarget.
        envTarget =  ConfigManager.Instance.mapConfig.GetMapInfo(AppData.Instance.env).target;

        // Passing true includes inactive children. Every template is hidden after grouping, so
        // only clones appear.
        Stage[] stages = GetComponentsInChildren<Stage>(true);
        foreach (Stage stage in stages)
        {
            if (stageDics.ContainsKey(stage.envType))
            { 
                stageDics[stage.envType].Add(stage);
            }
            
            stage.gameObject.SetActive(false);
        }
    }

    void Start()
    {
        // The first call uses isRight true and builds both the first target and the hidden
        // follow-up.
        MakeNextStage(true);
    }

    public Stage MakeNextStage(bool isRight)
    {
        float dis = 0f;
        Constants.StageInfo info = null;
        Constants.StageType type;

        // Once a call has run, nextStage is non-null, so later calls only promote it to nowStage.
        // The else branch builds the very first target.
        if (nextStage != null)
        {
            nowStage = nextStage;
        }
        else
        {
            info = ConfigManager.Instance.stageConfig.GetStageInfo(stageCount, AppData.Instance.env);
            // Picks a random stage type from those the config lists for this stage count and
            // environment.
            type = info.stageTypes[UnityEngine.Random.Range(0, info.stageTypes.Count)];
            nextStage = Instantiate(GetStage(type).gameObject, transform).GetComponent<Stage>();
            stageCount++;

            if (percentIndex < percent.Count)
            {
                Debug.Log("plateCount:" + DynamicData.Instance.plateCount);
                Debug.Log("envTarget:" + percent[percentIndex] / 100f * envTarget);
                // Example: with envTarget 50 and percentIndex 0, the brand appears once plateCount
                // reaches 20% of 50, which is 10. Only one milestone can be passed per check.
                if (DynamicData.Instance.plateCount >= (percent[percentIndex] / 100f * envTarget))
                {
                    nextStage.ShowBrand(percentIndex);
                    percentIndex++;
                }
            }
            
            (UIMgr.Instance.GetLayer(Enums.LayerId.LayerGame) as GameLayer).UpdateLevelRate(DynamicData.Instance.plateCount * 1f / envTarget);

            nextStage.name += stageCount;
            dis = UnityEngine.Random.Range(info.dis[0], info.dis[1]);
            if (nowStage == null)
            {
                // The first target is placed dis units from the control's origin, along +z when
                // isRight and along -x otherwise.
                nextStage.transform.localPosition = isRight ? Vector3.forward * dis : Vector3.left * dis;
            }
            else
            {
                nextStage.transform.localPosition = nowStage.transform.localPosition +
                    (isRight ? Vector3.forward * dis : Vector3.left * dis);
            }
            nextStage.isRight = isRight;
            nextStage.transform.localEulerAngles = isRight ? Vector3.zero : Vector3.up * 90;
            nextStage.SetScale(Vector3.one);
            nextStage.gameObject.SetActive(true);
        }

        Vector3 nextLocalPos = nextStage.transform.localPosition;
        Vector3 nextPos = nextStage.transform.position;

        if (tmpStage != null)
        {
            nextStage = tmpStage;
            nextLocalPos = nextStage.transform.localPosition;
            nextPos = nextStage.transform.position;
            Vector3 targetPos = nextStage.transform.position;
            // The pre-built stage is moved 4 units sideways in world space, shown, then tweened
            // back over 1 second so it slides in.
            Vector3 movePos = targetPos + (nextStage.isRight ? Vector3.right * 4 : Vector3.left * 4);
            nextStage.transform.position = movePos;
            nextStage.gameObject.SetActive(true);
            nextStage.transform.DOMove(targetPos, 1);
        }

        // Always pre-builds the next hidden stage from the current target. When isRight is true it
        // goes dis along -x, and otherwise dis along +z, so directions alternate.
        info = ConfigManager.Instance.stageConfig.GetStageInfo(stageCount, AppData.Instance.env);
        type = info.stageTypes[UnityEngine.Random.Range(0, info.stageTypes.Count)];
        tmpStage = Instantiate(GetStage(type).gameObject, transform).GetComponent<Stage>();
        stageCount++;
        if (percentIndex < percent.Count)
        {
            Debug.Log("plateCount:" + DynamicData.Instance.plateCount);
            Debug.Log("envTarget:" + percent[percentIndex] / 100f * envTarget);
            if (DynamicData.Instance.plateCount >= (percent[percentIndex] / 100f * envTarget))
            {
                // Here the brand goes on the stage that just became the target, not on tmpStage.
                nextStage.ShowBrand(percentIndex);
                percentIndex++;
            }
        }

        (UIMgr.Instance.GetLayer(Enums.LayerId.LayerGame) as GameLayer).UpdateLevelRate(DynamicData.Instance.plateCount * 1f / envTarget);
        tmpStage.name += stageCount;
        dis = UnityEngine.Random.Range(info.dis[0], info.dis[1]);
        tmpStage.transform.localPosition = nextLocalPos + (isRight ?
            Vector3.left * dis : Vector3.forward * dis);
        // The flipped isRight and a yaw of -90 or 0 match the direction the stage was placed in.
        tmpStage.isRight = !isRight;
        tmpStage.transform.localEulerAngles = isRight ? Vector3.down * 90 : Vector3.zero;
        tmpStage.SetScale(Vector3.one);
        // Stays hidden until a later call promotes it into nextStage.
        tmpStage.gameObject.SetActive(false);

        if (nowStage == null)
        {
            // Before the first stage is reached, the world origin is treated as the start, so the
            // midpoint is half the target's position.
            midPos = nextPos / 2; 
        }
        else
        {
            midPos = (nowStage.transform.position + nextPos) / 2;
        }

        return nextStage;
    }

    public float GetNextDis()
    {
        if (nowStage != null)
        {
            // Local distance between the current and target stages. Plate stops growing once its
            // length exceeds this value plus 1.
            return Vector3.Distance(nowStage.transform.localPosition, nextStage.transform.localPosition);
        }

        return Vector3.Distance(Vector3.zero, nextStage.transform.localPosition);
    }

    public float GetNextDisX()
    {
        if (nowStage != null)
        {
            // World x gap only. For example, stages at x 0 and -4.5 give 4.5.
            return Mathf.Abs(nowStage.transform.position.x - nextStage.transform.position.x);
        }

        return Mathf.Abs(nextStage.transform.position.x);
    }

    public Stage GetStage(Constants.StageType type)
    {
        // Looks up templates by the current environment. Find returns null when no template has
        // this type.
        if (stageDics.ContainsKey(AppData.Instance.env))
        {
            return stageDics[AppData.Instance.env].Find(item => item.type == type);
        }
        return null;
    }
}
