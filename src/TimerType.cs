/// <summary>
/// Names the cub stat that a CubSystem update or a UI timer is about.
/// </summary>
public enum TimerType
{
    TIMER_HUNGER,
    TIMER_JOY,
    TIMER_HEALTH,
    TIMER_GENERAL,
}
