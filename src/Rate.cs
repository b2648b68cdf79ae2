/*
 * Draws a rating as a row of bars: Rate sets each RateBar's state from one number, and RateBar
 * shows its normal child, its bokeh child or neither.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Rate : MonoBehaviour
{
    [SerializeField]
    private List<RateBar> bars;

    public void SetRate(int rate)
    {
        // Out-of-range ratings leave the bars as they were.
        if(rate >= bars.Count)
            return;
        // With 5 bars and rate 2, bars 0-2 are normal, bar 3 is bokeh and bar 4 is off; rate -1
        // makes bar 0 bokeh and turns the rest off.
        for (var i = 0; i < bars.Count; i++)
        {
            if (i <= rate)
            {
                bars[i].SetState(Constants.BarState.Normal);
            }
            else if (i == rate + 1)
            {
                bars[i].SetState(Constants.BarState.Bokeh);
            }
            else
            {
                bars[i].SetState(Constants.BarState.None);
            }
        }
    }
}

public class RateBar : MonoBehaviour
{
    [SerializeField]
    private GameObject normal;

    [SerializeField]
    private GameObject bokeh;

    public void SetState(Constants.BarState state)
    {
        // Each state sets both children, so the result does not depend on the previous state.
        switch (state)
        {
            case Constants.BarState.Normal:
                normal.SetActive(true);
                bokeh.SetActive(false);
                break;
            case Constants.BarState.Bokeh:
                bokeh.SetActive(true);
                normal.SetActive(false);
                break;
            case Constants.BarState.None:
                bokeh.SetActive(false);
                normal.SetActive(false);
                break;
        }
    }
}
