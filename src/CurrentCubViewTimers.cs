/*
 * Current-cub view that first runs the base stat refresh and then passes the cub data to three UI
 * timers, one each for hunger, joy and health.
 */
using UnityEngine;

public class CurrentCubViewTimers : CurrentCubView
{
    public UITimer hungerTimer;
    public UITimer joyTimer;
    public UITimer healthTimer;

    public override void UpdateOtherStats(CubData data)
    {
        base.UpdateOtherStats(data);
        hungerTimer.SetData(data, TimerType.TIMER_HUNGER);
        joyTimer.SetData(data, TimerType.TIMER_JOY);
        healthTimer.SetData(data, TimerType.TIMER_HEALTH);
    }
}
