using UnityEngine;

namespace Velnotia.SimEngine
{
	/// <summary>
	/// An animal's fixed numbers: attack, health, rewards, reach and speeds, as the scene sets them.
	/// </summary>
	public class Stats : MonoBehaviour
	{
		public int attack;

		public int health;

		public int critPercents;

		public int rewardXp;

		public int rewardMana;

		public int rewardHealth;

		public float hitDistance;

		public float hitAngle;

		public float senseDistance;

		public float walkSpeed;

		public float runSpeed;
	}
}
