/*
 * Mirrors the player's running state in the button tint: InitOnStart subscribes to the RPG
 * system's running-state event, each change sets the active or inactive colour, and OnDisable
 * unsubscribes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RunButtonRuleController : ActionButtonRule
{
    public override void InitOnStart()
    {
        RpgPlayerController.Instance.RPGSYS.OnRunningStateChanged += OnRunningStateChanged;
    }

    private void OnDisable()
    {
        RpgPlayerController.Instance.RPGSYS.OnRunningStateChanged -= OnRunningStateChanged;
    }

    private void OnRunningStateChanged()
    {
        SetSprite(RpgPlayerController.Instance.RPGSYS.IsRunning);
    }
}
