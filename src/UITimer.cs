using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows how long one of the cub's stats is still held, as mm:ss.
/// </summary>
public class UITimer : MonoBehaviour
{
    public Text timerText;

    public void SetData(CubData data, TimerType type)
    {
        long holdTime;
        switch (type)
        {
            case TimerType.TIMER_HUNGER:
                holdTime = data.hungerTime;
                break;
            case TimerType.TIMER_JOY:
                holdTime = data.joyTime;
                break;
            case TimerType.TIMER_HEALTH:
            default:
                holdTime = data.healTime;
                break;
        }

        // A hold that has passed shows 00:00.
        long left = Math.Max(0, holdTime - Velnotia.TimelineUtils.CurrentTimeMilis());
        TimeSpan span = TimeSpan.FromMilliseconds(left);
        timerText.text = string.Format("{0:00}:{1:00}", (int)span.TotalMinutes, span.Seconds);
    }
}
