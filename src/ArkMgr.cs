/*
 * Owns the ark: picks which ArkItem is visible for the saved ark level, raises and saves that
 * level, plays the door animations, and hands out random visitor points.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArkMgr : MonoSingleton<ArkMgr>
{
    public List<ArkItem> arkItems;

    [SerializeField]
    Animator arkAnim;
    public GameObject ark;
    public GameObject[] visiterPoints;

    private void Start()
    {

    }
    public void ShowArkLevel()
    {
        for (int i = 0; i < arkItems.Count; i++)
        {
            // Only the item at index arkLv is active. It is given the env directly because an
            // inactive item is not subscribed to ChangeEnv and may have missed earlier changes.
            if (i == AppData.Instance.arkLv)
            {
                arkItems[i].gameObject.SetActive(true);
                arkItems[i].ShowArk(AppData.Instance.env);
            }
            else
            {
                arkItems[i].gameObject.SetActive(false);
            }
        }
    }

    public void ArkLevelUp()
    {
        AppData.Instance.arkLv++;
        // The level is capped at the last ark item the scene holds.
        if (AppData.Instance.arkLv > arkItems.Count - 1)
        {
            AppData.Instance.arkLv = arkItems.Count - 1;
        }
        // Saving before the redraw keeps the capped level.
        AppData.Instance.SaveData();
        ShowArkLevel();
    }

    public void OpenDoor()
    {
        Debug.Log("OpenDoor");
        arkAnim.Play("OpenDoor");
    }

    public void CloseDoor()
    {
        Debug.Log("CloseDoor");
        arkAnim.Play("CloseDoor");
    }

    public GameObject GetVisiter()
    {
        // With int bounds, Random.Range leaves out the max, so any index from 0 to Length-1 can be
        // picked.
        return visiterPoints[Random.Range(0, visiterPoints.Length)];
    }

}
