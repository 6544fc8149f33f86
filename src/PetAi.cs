using Velnotia.SimEngine;
using UnityEngine;

/// <summary>
/// A family member hunting beside the player: it eats, idles and attacks the player's target.
/// </summary>
[RequireComponent(typeof(AnimalBehaviorTest))]
public class PetAi : MonoBehaviour
{
	public void Idle()
	{
		GetComponent<AnimalBehaviorTest>().EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_IDLE);
	}

	public void Eat()
	{
		GetComponent<AnimalBehaviorTest>().Eat();
	}

	/// <summary>
	/// Plays the attack and deals its Stats.attack when the target is in its reach and angle.
	/// </summary>
	public void AttackEnemy(MobAi target)
	{
		Stats stats = GetComponent<Stats>();
		GetComponent<AnimalBehaviorTest>().Attack();
		if (RpgUtils.GetCombatData(gameObject, target.gameObject, stats.hitDistance, stats.hitAngle).CanAttack)
		{
			target.LS.takeDamage(stats.attack);
		}
	}
}
