/*
 * Sets its text label to a fixed refresh-countdown message whenever OnRefresh is called.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Enums;
using Constants;

public class TaskRefresh : MonoBehaviour
{
    [SerializeField, Header("任务文本")]
    private Text taskText = null;


    public void OnRefresh()
    {
        taskText.text = "06:30分后刷新";
    }
}
