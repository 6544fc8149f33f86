/*
 * Gates a mana skill button on both player level and mana: the button is lit once the level
 * reaches LevelToAllowedUseThisSkill and the hero has at least the skill's mana cost. InitOnStart,
 * run from the base Start, sets the initial state and subscribes to the mana and level-up events.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(ManaSkillButton))]
public class PowerUpButtonRuleController : ActionButtonRule
{
    public int LevelToAllowedUseThisSkill;

    private ManaSkillButton manaSkill;

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (RpgPlayerController.Instance.IsGrabbing == false && IsAllowedToUseSkill() == false)
        {
            // Pressing while locked and not grabbing shows a hint keyed by the required level,
            // e.g. a requirement of 5 gives "Level5Key".
            CanvasController.Instance.ShowActionButtonActionHint("Level" + LevelToAllowedUseThisSkill + "Key");
        }
    }

    /// <summary>
    /// Check at start intial state of skills
    /// behind - Mana action button states
    /// </summary>
    public override void InitOnStart()
    {
        EnableButton(IsAllowedToUseSkill());

        RpgPlayerController.Instance.OnManaLevelChanged += OnManaLevelChanged;

        RpgPlayerController.Instance.RPGSYS.OnLevelUp += OnLevelUp;
    }

    /// <summary>
    /// A request to enable is still capped by level, so enabling below the required level leaves
    /// the button off and dimmed.
    /// </summary>
    public override void EnableState(bool state)
    {
        if (state)
        {
            _button.enabled = IsAllowedToUseSkill();
            SetSprite(IsAllowedToUseSkill());
        }
        else
        {
            _button.enabled = false;
            SetSprite(false);
        }
    }

    private bool IsAllowedToUseSkill()
    {
        return RpgPlayerController.Instance.RPGSYS.CurrentLevel >= LevelToAllowedUseThisSkill;
    }

    private void OnDisable()
    {
        RpgPlayerController.Instance.OnManaLevelChanged -= OnManaLevelChanged;
    }

    /// <summary>
    /// Check appropriate skill unlocking condition (based on lvl)
    /// </summary>
    /// <param name="level"></param>
    private void OnLevelUp(int level)
    {
        if (level >= LevelToAllowedUseThisSkill)
        {
            EnableButton(true);
        }
    }

    /// <summary>
    /// Check mana state when the hero's mana changes
    /// </summary>
    private void OnManaLevelChanged(int mana)
    {
        // Unity's bool conversion treats a missing or destroyed component as false, so the
        // ManaSkillButton is fetched lazily on first use.
        if (manaSkill == false)
        {
            manaSkill = GetComponent<ManaSkillButton>();
        }

        if (RpgPlayerController.Instance.IsGrabbing == false && IsAllowedToUseSkill())
        {
            if (mana >= manaSkill.manaCost)
            {
                EnableButton(true);
            }
            else
            {
                // With a cost of 30 and mana of 25 only the sprite dims; _button.enabled keeps its
                // previous value.
                SetSprite(false);
            }
        }
    }
}
