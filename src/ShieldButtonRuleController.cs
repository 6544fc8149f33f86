/*
 * Shows a level hint when pressed below LevelToAllowedUseThisSkill; e.g. at level 3 with a
 * requirement of 5 the hint key is "Level5Key". Otherwise a press does nothing here.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShieldButtonRuleController : ActionButtonRule
{
    public int LevelToAllowedUseThisSkill;

    private ManaSkillButton manaSkill;

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (RpgPlayerController.Instance.RPGSYS.CurrentLevel < LevelToAllowedUseThisSkill)
        {
            CanvasController.Instance.ShowActionButtonActionHint("Level" + LevelToAllowedUseThisSkill + "Key");
        }
    }
}
