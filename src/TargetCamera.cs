using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives a preview camera that slides objects into view with DOTween. ShowObj with an object moves
/// a boat out and back in carrying that object, and ShowObj with a hero id slides a hero model in
/// and then cycles its idle and show animations. Both overloads set lastShowObj, so each one also
/// slides out or hides whatever the other showed last. isMoving blocks a new object while the boat
/// is moving, and the coroutine handle ensures only one animation loop runs at a time.
/// </summary>
public class TargetCamera : MonoSingleton<TargetCamera>
{
    [SerializeField]
    GameObject[] heroObjs;

    [SerializeField]
    GameObject boat;

    [SerializeField]
    GameObject targetRoot;

    [SerializeField]
    GameObject heroRoot;

    [SerializeField]
    GameObject boatRoot;

    GameObject lastShowObj;
    bool isShow = false;
    bool isMoving = false;
    protected string[] _AniName = { "UIIdle", "UI_Show" };
    int aniIndex;
    Coroutine uiHeroCoroutine;
    /// <summary>
    /// The roots are toggled before the guard, so they change even when the call returns false.
    /// isMoving is cleared only when MoveBoat's tween completes.
    /// </summary>
    public bool ShowObj(GameObject obj, bool isShowBoat = true)
    {
        boatRoot.SetActive(isShowBoat);
        heroRoot.SetActive(!isShowBoat);
        if (obj == lastShowObj || isMoving)
        {
            return false;
        }
        isMoving = true;
        // Pauses any tween still running on the boat so the exit move does not fight it.
        boat.transform.DOPause();
        if (isShow)
        {
            // When something is already shown, the boat first slides out to x -6.5 over 0.5
            // seconds, then hides the old object and brings the new one in.
            boat.transform.DOLocalMoveX(-6.5f, 0.5f).OnComplete(() =>
                {
                    lastShowObj.SetActive(false);
                    MoveBoat(obj);
                }
            );
        }
        else
        {
            MoveBoat(obj);
        }
        return true;
    }

    /// <summary>
    /// Always returns true. Unlike the object overload, it has no guard against repeat calls or
    /// moves in progress.
    /// </summary>
    public bool ShowObj(int heroId, bool isShowBoat = true)
    {
        boatRoot.SetActive(isShowBoat);
        heroRoot.SetActive(!isShowBoat);
        GetComponent<Camera>().backgroundColor = new Color32(49, 77, 121, 255);

        Debug.Log("heroId:" + heroId);
        if (lastShowObj != null)
        {
            lastShowObj.transform.DOLocalMoveX(-6.5f, 0.5f);
            lastShowObj.GetComponent<Animation>().Play("UIIdle");
        }
        // Hero ids start at 1, so hero 1 is heroObjs[0]. An id of 0 or above the array length
        // throws.
        lastShowObj = heroObjs[heroId - 1];
        lastShowObj.SetActive(true);
        // Starts off-screen at x 6.5 and slides to x 0.2 over 0.5 seconds, playing UI_Enter on the
        // way.
        lastShowObj.transform.localPosition = new Vector3(6.5f, 0.3f, 20.1f);
        lastShowObj.GetComponent<Animation>().Play("UI_Enter");
        lastShowObj.transform.DOLocalMoveX(.2f, 0.5f).OnComplete(() =>
        {
            // Cross-fades to idle only if the enter clip is still running, so it does not cut into
            // a clip that has already finished.
            if (lastShowObj.GetComponent<Animation>().IsPlaying("UI_Enter"))
            {
                lastShowObj.GetComponent<Animation>().CrossFade("UIIdle",0.5f);
            }
            // Stops the previous loop before starting a new one, so two coroutines never alternate
            // animations on screen.
            if (uiHeroCoroutine != null)
            {
                StopCoroutine(uiHeroCoroutine);
                uiHeroCoroutine = null;
            }
            uiHeroCoroutine = StartCoroutine(PetAnim(lastShowObj));
        }
        );
        return true;
    }

    /// <summary>
    /// Waits 0.5 seconds, then alternates UIIdle and UI_Show every 3 seconds. aniIndex wraps from 2
    /// back to 0, and the loop runs until the coroutine is stopped.
    /// </summary>
    IEnumerator PetAnim(GameObject obj)
    {
        yield return new WaitForSeconds(0.5f);
        aniIndex = 0;
        while (true)
        {
            if (aniIndex > 1)
            {
                aniIndex = 0;
            }
            obj.GetComponent<Animation>().CrossFade(_AniName[aniIndex]);
            yield return new WaitForSeconds(3f);
            aniIndex += 1;
        }
    }

    /// <summary>
    /// Uses a background alpha of 0, where the other paths use 255, and snaps the hero to the
    /// origin of heroRoot with no tween.
    /// </summary>
    public void ShowHero(GameObject heroObj, bool isShowBoat = false)
    {
        GetComponent<Camera>().backgroundColor = new Color32(49, 77, 121, 0);
        boatRoot.SetActive(isShowBoat);
        heroRoot.SetActive(!isShowBoat);
        heroObj.transform.SetParent(heroRoot.transform);
        heroObj.transform.localPosition = Vector3.zero;
        heroObj.transform.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Places the boat at x 6.5, parents the object to targetRoot with its scale set to 1.4, and
    /// slides the boat to x 0.8 over 0.5 seconds. Only then does it clear isMoving.
    /// </summary>
    void MoveBoat(GameObject obj)
    {
        GetComponent<Camera>().backgroundColor = new Color32(49, 77, 121, 255);
        isShow = true;
        lastShowObj = obj;
        boat.transform.localPosition = new Vector3(6.5f, 0.3f, 20.1f);
        obj.SetActive(true);
        obj.transform.SetParent(targetRoot.transform);
        obj.transform.localPosition = Vector3.up * 0.04f;
        Debug.Log(obj.transform.localPosition);
        Debug.Log(obj.name);
        obj.transform.localEulerAngles = Vector3.zero;
        obj.transform.localScale = Vector3.one * 1.4f;
        boat.transform.DOLocalMoveX(0.8f, 0.5f).OnComplete(() =>
        {
            isMoving = false;
        }
        );
    }
}
