using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Uses its skill for manaCost energy, or shows the no-energy hint when the player lacks it.
/// </summary>
public class ManaSkillButton : AbstractButton
{
	public int manaCost;

	public UnityEvent onSkillUsed;

	public override void OnBtnClick()
	{
		if(RpgPlayerController.Instance.HasEnoughMana(manaCost))
		{
			RpgPlayerController.Instance.ReduceMana(manaCost);
			onSkillUsed.Invoke();
		}
		else
		{
			GeneralActions.Instance.InfoNoMana();
		}
	}
}
