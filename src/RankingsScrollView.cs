/*
 * Logs an error message when a drag ends with the scrollbar value at or below zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RankingsScrollView : MonoBehaviour, IEndDragHandler
{
    public RankDlg rankingsDlg;
    public Scrollbar bar;
    public ScrollRect scrollRect;

    public void OnEndDrag(PointerEventData eventData)
    {
        if (bar.value <= 0.0f)
        {
            Debug.LogError("到底了...");
        }
    }
}
