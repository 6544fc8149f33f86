/// <summary>
/// Distance and angle from an attacker to its target, and whether the hit lands.
/// </summary>
public class CombatData
{
	public float Distance;

	public float Angle;

	public bool CanAttack;
}
