using System;
using UnityEngine;

namespace Velnotia.SimEngine
{
	/// <summary>
	/// Keeps an animal's health between 0 and its maximum, starting full. Reaching 0 raises onDied
	/// once; a dead animal's health no longer changes.
	/// </summary>
	[RequireComponent(typeof(Stats))]
	public class LiveSystem : MonoBehaviour
	{
		public Action onDied;

		public Action onHealthChanged;

		public bool IsAllowedToTakeDamage = true;

		private int _health = -1;

		private bool _dead;

		/// <summary>
		/// Stats.health; on the player each vitality point adds RpgPlayerController.healthPerPoint.
		/// </summary>
		public int MaxHealth
		{
			get
			{
				int max = GetComponent<Stats>().health;
				RpgPlayerController player = GetComponent<RpgPlayerController>();
				if (player != null)
				{
					max += player.RPGSYS.HealthPts * player.healthPerPoint;
				}
				return max;
			}
		}

		/// <summary>
		/// Taken as full on first use, once the player's points can be read.
		/// </summary>
		public int CurrentHealth
		{
			get
			{
				if (_health < 0)
				{
					_health = MaxHealth;
				}
				return _health;
			}
		}

		public void takeDamage(int amount)
		{
			if (IsAllowedToTakeDamage)
			{
				decHealth(amount);
			}
		}

		public void decHealth(int amount)
		{
			SetHealth(CurrentHealth - amount);
		}

		public void incHealth(int amount)
		{
			SetHealth(CurrentHealth + amount);
		}

		public void RestoreHealth()
		{
			SetHealth(MaxHealth);
		}

		public float getHealthLevel()
		{
			return (float)CurrentHealth / MaxHealth;
		}

		public bool isDead()
		{
			return _dead;
		}

		public bool FullHealth()
		{
			return CurrentHealth >= MaxHealth;
		}

		private void SetHealth(int value)
		{
			value = Mathf.Clamp(value, 0, MaxHealth);
			if (_dead || value == CurrentHealth)
			{
				return;
			}
			_health = value;
			if (onHealthChanged != null)
			{
				onHealthChanged();
			}
			if (_health == 0)
			{
				_dead = true;
				if (onDied != null)
				{
					onDied();
				}
			}
		}
	}
}
