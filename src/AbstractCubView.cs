/*
 * While enabled, the view tracks one cub through the static CubSystem.OnCubStatUpdate event.
 * OnEnable subscribes and then draws every stat once from CubSystem.GetCubeById. Later events
 * redraw only the bar their TimerType names, and OnDisable unsubscribes.
 */
using UnityEngine;

/// <summary>
/// A view of one cub's stats. While enabled it shows the cub's current data and follows
/// CubSystem.OnCubStatUpdate for that cub.
/// </summary>
public abstract class AbstractCubView : MonoBehaviour
{
    public int memberId;

    public virtual int GetCubId()
    {
        return memberId;
    }

    public abstract void UpdateHungerBar(float level);
    public abstract void UpdateJoyBar(float level);
    public abstract void UpdateHealthBar(float level);
    public abstract void UpdateGeneralBar(float level);
    public abstract void UpdateOtherStats(CubData data);

    private void OnEnable()
    {
        CubSystem.OnCubStatUpdate += OnCubStatUpdate;

        // The cub is looked up by GetCubId, so a subclass that overrides it chooses which cub this
        // view shows.
        CubData data = CubSystem.GetCubeById(GetCubId());
        UpdateHungerBar(data.hungerLevel);
        UpdateJoyBar(data.joyLevel);
        UpdateHealthBar(data.health);
        UpdateGeneralBar(data.progress);
        UpdateOtherStats(data);
    }

    private void OnDisable()
    {
        CubSystem.OnCubStatUpdate -= OnCubStatUpdate;
    }

    private void OnCubStatUpdate(CubData data, TimerType type)
    {
        // The event is shared by every cub view, so updates about other cubs are dropped here.
        if (data.id != GetCubId())
            return;

        switch (type)
        {
            case TimerType.TIMER_HUNGER:
                UpdateHungerBar(data.hungerLevel);
                break;
            case TimerType.TIMER_JOY:
                UpdateJoyBar(data.joyLevel);
                break;
            case TimerType.TIMER_HEALTH:
                UpdateHealthBar(data.health);
                break;
            case TimerType.TIMER_GENERAL:
                UpdateGeneralBar(data.progress);
                break;
        }
        // Runs after every matching update, whichever bar changed.
        UpdateOtherStats(data);
    }
}
