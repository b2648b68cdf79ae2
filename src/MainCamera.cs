/*
 * Drives the main boat camera: drag scrolling with inertia along world z, smooth moves to named
 * poses, locks onto farms or transforms, DOTween door flights and field-of-view changes. Three
 * coroutine handles track pose moves, locks and ark-view FOV changes, and each starter stops the
 * coroutine already running in its handle. Poses come from the inspector list infos and from
 * farmsDic, which is keyed by farm ids 1 to 3.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MainCamera : MonoSingleton<MainCamera>
{
    [SerializeField]
    List<Constants.CameraInfo> infos;

    public Camera boatCamera;

    /// <summary>
    /// 惯性系数
    /// </summary>
    [SerializeField,Header("惯性系数")]
    float inertia;
    /// <summary>
    /// Camera positions for farm ids 1 to 3, filled in the constructor. Any other id makes LookFarm
    /// throw KeyNotFoundException.
    /// </summary>
    public Dictionary<int, Vector3> farmsDic;
    Coroutine cameraCoroutine;
    Coroutine cameraLockCoroutine;
    Coroutine cameraLockArkCoroutine;


    /// <summary>
    /// Unity applies serialized fields after the constructor runs, so an inertia value saved in the
    /// scene replaces the 1.5 set here.
    /// </summary>
    public MainCamera()
    {
        inertia = 1.5f;

        Dictionary<int, Vector3> dic = new Dictionary<int, Vector3>();
        dic.Add(1, new Vector3(-5f, 43.7f,-34f));
        dic.Add(2, new Vector3(0f, 43.7f, -21f));
        dic.Add(3, new Vector3(5f, 43.7f, -8f));

        farmsDic = dic;
    }

    public void OnScroll(float yOffset)
    {
        // Translate moves back by yOffset, so a positive offset lowers z. A swipe is refused only where
        // it would take the camera further out of -60..10.
        if ((transform.position.z < -60 && yOffset > 0) || (transform.position.z > 10 && yOffset < 0)) return;

        // A new drag cancels any pose move in progress, so the two do not fight over the position.
        if (cameraCoroutine != null)
        {
            StopCoroutine(cameraCoroutine);
            cameraCoroutine = null;
        }

        transform.Translate(Vector3.back * yOffset, Space.World);
    }

    /// <summary>
    /// Called with the drag's speed when a drag ends. Each frame it moves z by speed * deltaTime *
    /// 0.1 and steps the speed toward zero by inertia, stopping once the absolute speed is at most
    /// inertia or z leaves -60..10. For example, speed 6 with inertia 1.5 moves on frames at 6, 4.5
    /// and 3, then stops at 1.5.
    /// </summary>
    public IEnumerator OnScrollComplete(float scrollSpeed)
    {
        yield return null;
        while (Mathf.Abs(scrollSpeed) > inertia && transform.position.z > -60f && transform.position.z < 10f)
        {
            transform.Translate(Vector3.back * scrollSpeed * Time.deltaTime * 0.1f, Space.World);
            scrollSpeed += scrollSpeed > 0 ? -inertia : inertia;
            yield return null;
        }
    }

    /// <summary>
    /// 切换相机
    /// </summary>
    public void ChangeCamera(Constants.CameraType type)
    {
        // Cancels any lock first so that a lock lerp does not override the new pose.
        if (cameraLockCoroutine != null)
        {
            StopCoroutine(cameraLockCoroutine);
            Debug.Log("cameraLockCoroutine");
            cameraLockCoroutine = null;
        }

        // Find returns null when no entry has this type, and info.pos then throws.
        var info = infos.Find(item => item.type == type);
        if (cameraCoroutine != null)
        {
            StopCoroutine(cameraCoroutine);
        }
        cameraCoroutine = StartCoroutine(SetCameraTarget(info.pos, info.rotat));
    }


    public IEnumerator SetCameraTarget(Vector3 pos, Vector3 rotate)
    {
        float timer = 0f;
        while (true)
        {
            // Each step lerps from the current value with t = timer / 3, so the camera lands on
            // the target once timer reaches 3 seconds.
            transform.position = Vector3.Lerp(transform.position, pos, timer / 3f);
            transform.eulerAngles = Vector3.Lerp(transform.eulerAngles, rotate, timer / 3f);
            boatCamera.fieldOfView = Mathf.Lerp(boatCamera.fieldOfView, 60, timer / 3f);
            if (timer > 3f)
            {
                break;
            }
            timer += Time.deltaTime;
            yield return null;
        }
        // Clearing the handle shows the other methods that no pose move is running.
        cameraCoroutine = null;
    }

    public void LookFarm(int id)
    {
        if (cameraCoroutine != null)
        {
            StopCoroutine(cameraCoroutine);
            cameraCoroutine = null;
        }

        if (cameraLockCoroutine != null)
        {
            Debug.Log("LookFarm");
            // The handle is overwritten just below, so it is not cleared here.
            StopCoroutine(cameraLockCoroutine);
        }

        cameraLockCoroutine = StartCoroutine(SetCameraLock(farmsDic[id]));
    }

    public void LockPos(Transform trans, Vector3 offsetPos)
    {
        if (cameraCoroutine != null)
        {
            StopCoroutine(cameraCoroutine);
            cameraCoroutine = null;
        }

        if (cameraLockCoroutine != null)
        {
            Debug.Log("LockPos");
            StopCoroutine(cameraLockCoroutine);
        }

        cameraLockCoroutine = StartCoroutine(SetCameraLock(trans, offsetPos));
    }

    /// <summary>
    /// Tracks the transform's current position each frame, so the camera follows a moving target
    /// for one second while the FOV eases to 50.
    /// </summary>
    public IEnumerator SetCameraLock(Transform trans, Vector3 offsetPos)
    {
        float timer = 0f;
        while (true)
        {
            this.transform.position = Vector3.Lerp(this.transform.position, trans.position + offsetPos, timer / 1f);
            boatCamera.fieldOfView = Mathf.Lerp(boatCamera.fieldOfView, 50, timer / 1f);
            timer += Time.deltaTime;
            if (timer > 1f)
            {
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Used by LookFarm. It lerps to a fixed point with FOV 50 over one second, then clears the
    /// lock handle.
    /// </summary>
    public IEnumerator SetCameraLock(Vector3 pos)
    {
        Debug.Log("SetCameraLock:"+pos);
        float timer = 0f;
        while (true)
        {
            this.transform.position = Vector3.Lerp(this.transform.position, pos, timer / 1f);
            boatCamera.fieldOfView = Mathf.Lerp(boatCamera.fieldOfView, 50, timer / 1f);
            if (timer > 1f)
            {
                break;
            }
            timer += Time.deltaTime;
            yield return null;
        }
        cameraLockCoroutine = null;
    }

    internal void LockPetCamera(Vector3 v)
    {
        // A fixed offset puts the camera 10.33 higher than the pet and 9.28 back along z.
        v += new Vector3(-0.55f, 10.33f, -9.28f);

        transform.DOMove(v, 0.5f).OnComplete(()=> { });
    }

    public void SetOpenDoorCamera()
    {
        if (cameraCoroutine != null)
        {
            StopCoroutine(cameraCoroutine);
            cameraCoroutine = null;
        }

        // Two legs: one second to the first point, then four seconds to the second. The sequence
        // plays on its own because DOTween autoplays by default.
        var sequence = DOTween.Sequence();
        sequence.Append(transform.DOMove(new Vector3(3.66f, 43.7f, 3.51f), 1f).OnComplete(() => { }));
        sequence.Append(transform.DOMove(new Vector3(-21.52f, 43.7f, -71.34f), 4f).OnComplete(() => { }));
    }

    public void SetCloseDoorCamera()
    {
        // Returns to the CameraBoat pose over four seconds. When it arrives, it closes the door,
        // shows the main layer and fires MainHeartAnim, in that order.
        var pos = infos.Find(item => item.type == Constants.CameraType.CameraBoat).pos;
        transform.DOMove(pos, 4f).OnComplete(() => {
            ArkMgr.Instance.CloseDoor();
            UIMgr.Instance.ShowLayer(Enums.LayerId.LayerMain);
            EventCenter.Instance.TriggerEvent(EventCenter.EventKey.MainHeartAnim);
        });
    }

    /// <summary>
    /// Has its own handle, so it stops only an earlier ark-view change and no pose move or lock.
    /// </summary>
    public void SetCameraArkView(float view)
    {
        if (cameraLockArkCoroutine != null)
        {
            StopCoroutine(cameraLockArkCoroutine);
        }
        cameraLockArkCoroutine = StartCoroutine(SetCameraLockArk(view));
    }

    public IEnumerator SetCameraLockArk(float view)
    {
        float timer = 0f;
        while (true)
        {
            boatCamera.fieldOfView = Mathf.Lerp(boatCamera.fieldOfView, view, timer / 1f);
            if (timer > 1f)
            {
                break;
            }
            timer += Time.deltaTime;
            yield return null;
        }
        cameraLockArkCoroutine = null;
    }
}
