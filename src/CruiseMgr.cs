/*
 * Runs the cruise that brings visitors to the ark. LoadVisiter picks random visitor points and
 * shows their followers, OnShore opens the ark door and moves those visitors under the ark, and
 * BackToVisiter puts them back on empty points and clears the list. nowVisiters is the state these
 * steps share, and isRun is true while the visitors are on the ark.
 */
using System.Collections.Generic;
using UnityEngine;

public class CruiseMgr : MonoSingleton<CruiseMgr>
{
    [SerializeField]
    GameObject[] visiterPoints;
    [SerializeField]
    public List<GameObject> nowVisiters;

    [SerializeField]
    GameObject effectOpenDoor;

    Animator cruiseAnim;
    public bool isRun = false;

    bool isFirst = true;

    private void Start()
    {
        // The Animator is fetched in Start, so ShowCruise must not be called before Start has run.
        cruiseAnim = GetComponent<Animator>();
    }

    public void OnShore()
    {
        ArkMgr.Instance.OpenDoor();
        SoundManager.Instance.Play(Constants.SoundId.SoundOpenDoor);

        for (int i = 0; i < nowVisiters.Count; i++)
        {
            // Unity's bool conversion skips destroyed objects as well as null entries.
            if(nowVisiters[i])
            {
                nowVisiters[i].SetActive(true);
                nowVisiters[i].transform.SetParent(ArkMgr.Instance.ark.transform);
            }
        }
        isRun = true;
    }

    public void OffShore()
    {
        MainCamera.Instance.SetCloseDoorCamera();
    }

    public void ShowCruise()
    {
        cruiseAnim.Play("cruise");
    }


    public void LoadVisiter()
    {
        // Range(4, 6) gives 4 or 5, and 5 more are added for each unlocked environment after the
        // first. For example, three unlocked environments give 14 or 15.
        int refreshCount = UnityEngine.Random.Range(4, 6)
            +(AppData.Instance.unlockEnvs.Count-1)* 5;

        List<int> indexList = new List<int>();
        int randIndex = -1;
        for (int i = 0; i < refreshCount; i++)
        {
            // Draws distinct point numbers from 1 to 15, since the upper bound is left out, and
            // draws again whenever a number is already taken.
            do
            {
                randIndex = UnityEngine.Random.Range(1, 16);
            }
            while (indexList.Contains(randIndex));

            indexList.Add(randIndex);
        }

        foreach (var item in visiterPoints)
        {
            // Every follower is hidden first so that only the newly drawn ones end up visible. The
            // true argument lets inactive children be found.
            item.GetComponentInChildren<FollowTarget>(true).gameObject.SetActive(false);
        }

        foreach(var _index in indexList)
        {
            // The drawn numbers start at 1, so 1 is taken away to get the array index.
            GameObject visiter = visiterPoints[_index - 1].GetComponentInChildren<FollowTarget>(true).gameObject;
            visiter.SetActive(true);
            nowVisiters.Add(visiter);
        }
    }

    public void HideVisiter()
    {
        foreach (var item in nowVisiters)
        {
            item.SetActive(false);
        }
    }

    public void BackToVisiter()
    {
        isRun = false;
        for (int i = 0; i < nowVisiters.Count; i++)
        {
            // Picks a point that has no children at that moment. After a visitor is parented to
            // it, that point is no longer empty, so the next visitor gets a different one.
            GameObject point = System.Array.Find(visiterPoints, item => item.transform.childCount == 0);
            if (point != null)
            {
                nowVisiters[i].transform.SetParent(point.transform);
                nowVisiters[i].transform.localPosition = Vector3.zero;
                nowVisiters[i].GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 8f;
                nowVisiters[i].SetActive(false);
            }
        }
        nowVisiters.Clear();
    }
}
