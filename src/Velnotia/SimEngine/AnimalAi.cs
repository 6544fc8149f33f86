/*
 * Runs a per-frame state machine for an animal's behaviour toward the player. While wandering it
 * alternates idle and walking on random timers; once the player is within sense distance it runs
 * away if isScared, otherwise chases. A chase that reaches hit distance deals damage and starts
 * the attack animation, and AnimalBehaviorTest's attack-ended callback returns it to chasing or
 * wandering. Beyond 100 units from the player the animator is switched off and no AI runs.
 */
using System.Collections;
using Velnotia;
using Velnotia.SimEngine;
using UnityEngine;

namespace Velnotia.SimEngine
{
	/// <summary>
	/// Declares the movement calls a motor must provide.
	/// </summary>
	public abstract class AbstractMotor : MonoBehaviour
	{
		public abstract void Walk();

		public abstract void WalkBack();

		public abstract void Run();

		public abstract void Turn(float axisInput);
	}

	[RequireComponent(typeof(AnimalBehaviorTest))]
	public class AnimalAi : MonoBehaviour
	{
		private enum AiState
		{
			STATE_WANDERING = 0,
			STATE_RUNNUNG_AWAY = 1,
			STATE_CHASING = 2,
			STATE_ATTACKING = 3
		}

		public enum WanderState
		{
			STATE_IDLE = 0,
			STATE_WALKING = 1
		}

		public bool isScared;

		public string soundName;

		public float soundDelay;

		public GameObject damagePrefab;

		public GameObject nameLabel;

		private AnimalBehaviorTest _behavior;

		/// <summary>
		/// Seconds left in the current wander phase, flight or chase; UpdateTimer clamps it to
		/// exactly zero, which the equality checks against 0 rely on.
		/// </summary>
		private float _timeLeft;

		public float runAwayTime = 5f;

		public float chaseTime = 5f;

		private AnimalMotor _motor;

		private Stats _stats;

		private WanderState _state;

		private Vector3 _runDir;

		private Animator _animator;

		private HealthBarWorld _hpBar;

		private LiveSystem _liveSys;

		private AiState _aiState;

		private void Awake()
		{
			_behavior = GetComponent<AnimalBehaviorTest>();
			// Unity's integer Random.Range excludes its maximum, so the first idle lasts 3 or 4
			// seconds; the same holds for the ranges in ChangeState.
			_timeLeft = Random.Range(3, 5);
			_motor = GetComponent<AnimalMotor>();
			_stats = GetComponent<Stats>();
			_animator = GetComponent<Animator>();
			_liveSys = GetComponent<LiveSystem>();
			_hpBar = GetComponent<HealthBarWorld>();
			_behavior.OnAttackEnded += OnAttackEnded;
			_liveSys.onDied += OnDied;
			_liveSys.onHealthChanged += OnTakeDamage;
		}

		private void OnTakeDamage()
		{
			_hpBar.SetHealthLevel(_liveSys.getHealthLevel());
		}

		private void OnDied()
		{
			BodyHider bodyHider = base.gameObject.AddComponent<BodyHider>();
			bodyHider.Activate();
			MapMarker mapMarker = GetComponent<MapMarker>();
			Object.Destroy(mapMarker.MarkerImage.gameObject);
			_hpBar.BarBg.SetActive(false);
			if (nameLabel != null)
			{
				nameLabel.SetActive(false);
			}
		}

		/// <summary>
		/// A dead player zeroes the timer so the next wandering frame picks a new wander phase at
		/// once.
		/// </summary>
		private void OnAttackEnded()
		{
			if (!PlayerControllerTest.playerObject.IsAlive)
			{
				_timeLeft = 0f;
				_aiState = AiState.STATE_WANDERING;
			}
			else
			{
				_aiState = AiState.STATE_CHASING;
			}
		}

		/// <summary>
		/// Damage is applied once, when the chase switches to attacking; the sound follows after
		/// soundDelay seconds.
		/// </summary>
		private void OnAttack()
		{
			LiveSystem playerLiveSystem = PlayerControllerTest.playerObject.GetComponent<LiveSystem>();
			playerLiveSystem.takeDamage(_stats.attack);
			StartCoroutine(PlayAttackSound());
		}

		private IEnumerator PlayAttackSound()
		{
			yield return new WaitForSeconds(soundDelay);
			AudioManager.GetInstance().playSoundByKey(soundName);
		}

		private void UpdateTimer()
		{
			if (_timeLeft > 0f)
			{
				_timeLeft -= Time.deltaTime;
				if (_timeLeft < 0f)
				{
					_timeLeft = 0f;
				}
			}
		}

		/// <summary>
		/// Acts only when the timer has run out: idle turns to a random heading of 0 to 359 degrees
		/// and walks 4 to 9 seconds; walking stops to idle 4 to 7 seconds.
		/// </summary>
		private void ChangeState()
		{
			if (_timeLeft != 0f)
			{
				return;
			}
			if (_state == WanderState.STATE_IDLE)
			{
				base.transform.Rotate(0f, Random.Range(0, 360), 0f);
				_timeLeft = Random.Range(4, 10);
				_state = WanderState.STATE_WALKING;
				return;
			}
			if (_state == WanderState.STATE_WALKING)
			{
				_timeLeft = Random.Range(4, 8);
				_state = WanderState.STATE_IDLE;
			}
		}

		private bool PlayerInRange()
		{
			if (!PlayerControllerTest.playerObject.IsAlive)
			{
				return false;
			}
			if (Vector3.Distance(base.transform.position, PlayerControllerTest.playerObject.transform.position) <= _stats.senseDistance)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same test as PlayerInRange but against hitDistance; a dead player is never in either
		/// range.
		/// </summary>
		private bool PlayerInAttackRange()
		{
			if (!PlayerControllerTest.playerObject.IsAlive)
			{
				return false;
			}
			if (Vector3.Distance(base.transform.position, PlayerControllerTest.playerObject.transform.position) <= _stats.hitDistance)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Called every frame; EnableState ignores repeats, while Walk is called on every walking
		/// frame.
		/// </summary>
		private void CheckWanderSubState()
		{
			switch (_state)
			{
			case WanderState.STATE_IDLE:
				_behavior.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_IDLE);
				break;
			case WanderState.STATE_WALKING:
				_behavior.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_WALKING);
				_motor.Walk();
				break;
			}
		}

		private void CheckWanderConditions()
		{
			if (!PlayerInRange())
			{
				return;
			}
			if (isScared)
			{
				_aiState = AiState.STATE_RUNNUNG_AWAY;
				_timeLeft = runAwayTime;
				// Faces away from the player, so the run leads away from it.
				base.transform.forward = base.transform.position - PlayerControllerTest.playerObject.transform.position;
			}
			else
			{
				_aiState = AiState.STATE_CHASING;
				_timeLeft = chaseTime;
			}
		}

		private void Update()
		{
			// The distance test comes before the life check, so a dead animal far from the player
			// also keeps its animator off.
			float distanceToPlayer = Vector3.Distance(base.transform.position, PlayerControllerTest.playerObject.transform.position);
			if (distanceToPlayer > 100f)
			{
				_animator.enabled = false;
				return;
			}
			// A dead animal gets its animator back so the death animation plays, but runs no AI.
			if (!_behavior.IsAlive)
			{
				if (!_animator.enabled)
				{
					_animator.enabled = true;
				}
				return;
			}
			if (!_animator.enabled)
			{
				_animator.enabled = true;
			}
			UpdateTimer();
			switch (_aiState)
			{
			case AiState.STATE_WANDERING:
				ChangeState();
				CheckWanderSubState();
				CheckWanderConditions();
				break;
			case AiState.STATE_RUNNUNG_AWAY:
				// Staying near the player keeps resetting the timer, so flight ends only
				// runAwayTime seconds after the player leaves sense range.
				if (PlayerInRange())
				{
					_timeLeft = runAwayTime;
				}
				_behavior.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_RUNNING);
				_motor.Run();
				if (_timeLeft == 0f)
				{
					_aiState = AiState.STATE_WANDERING;
				}
				break;
			case AiState.STATE_CHASING:
				if (PlayerInRange())
				{
					_timeLeft = chaseTime;
				}
				base.transform.LookAt(PlayerControllerTest.playerObject.transform);
				_behavior.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_RUNNING);
				_motor.Run();
				if (PlayerInAttackRange())
				{
					_aiState = AiState.STATE_ATTACKING;
					OnAttack();
				}
				else if (_timeLeft == 0f || !PlayerControllerTest.playerObject.IsAlive)
				{
					_timeLeft = 0f;
					_aiState = AiState.STATE_WANDERING;
				}
				break;
			case AiState.STATE_ATTACKING:
				// Attack is retried each frame but starts only once, since it ignores calls while
				// its flag is set; OnAttackEnded then moves the state on.
				_behavior.Attack();
				break;
			}
		}
	}
}
