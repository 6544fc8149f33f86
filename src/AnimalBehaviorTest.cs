/*
 * Drives an animal's Animator from one current-state value plus per-action flags. Callers request
 * animations through EnableState or the action methods, which fire one named trigger and record
 * the state. A request for the state already recorded fires nothing, and a request made while an
 * attack runs is dropped. Attacks set a flag that a coroutine clears once the attack clip
 * finishes, then raises OnAttackEnded. Death arrives from LiveSystem.onDied and switches the
 * animal into the dead animation.
 */
using System;
using System.Collections;
using Velnotia.SimEngine;
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(LiveSystem))]
public class AnimalBehaviorTest : MonoBehaviour
{
	/// <summary>
	/// Only values 0 to 3 have a mapping in setUpExit; EnableState maps every value to one trigger
	/// name.
	/// </summary>
	public enum AnimalState
	{
		ANIMAL_IDLE = 0,
		ANIMAL_WALKING = 1,
		ANIMAL_RUNNING = 2,
		ANIMAL_WALKING_BACK = 3,
		ANIMAL_ROARING = 4,
		ANIMAL_ATTACKING = 5,
		ANIMAL_DEAD = 6,
		ANIMAL_LAY_DOWN = 7,
		ANIMAL_EATING = 8,
		ANIMAL_END_EAT = 9,
		ANIMAL_SLEEP = 10,
		ANIMAL_WOKE_UP = 11,
		ANIMAL_JUMP = 12,
		ANIMAL_OPEN_MOUSE = 13,
		ANIMAL_START_JOY = 14,
		ANIMAL_END_JOY = 15,
		ANIMAL_START_CHEW = 16,
		ANIMAL_END_CHEW = 17,
		ANIMAL_ATTACK2 = 18,
		ANIMAL_CHILD_BEEN_GRABBED = 19
	}

	private Animator _animator;

	/// <summary>
	/// Set by Attack and Attack2, cleared by WaitForAttackToEnd and TurnAllStatesOff; while true,
	/// EnableState ignores every request.
	/// </summary>
	private bool _isAttacking;

	/// <summary>
	/// Holds the last state accepted by EnableState or set by Die; requests are compared against it
	/// so an unchanged state does not refire its trigger.
	/// </summary>
	private AnimalState _state;

	private bool _isLayDown;

	private bool _isEat;

	private bool _isEndEat;

	private bool _isRoar;

	private bool _isSleep;

	private bool _isAlive = true;

	public bool IsAlive
	{
		get
		{
			return _isAlive;
		}
		set
		{
			_isAlive = value;
		}
	}

	public AnimalState State
	{
		get
		{
			return _state;
		}
		set
		{
			_state = value;
		}
	}

	public bool IsEndEat
	{
		get
		{
			return _isEndEat;
		}
		set
		{
			_isEndEat = value;
		}
	}

	public bool IsJump
	{
		get;
		set;
	}

	public bool IsSleep
	{
		get
		{
			return _isSleep;
		}
		set
		{
			_isSleep = value;
		}
	}

	public bool IsRoar
	{
		get
		{
			return _isRoar;
		}
		set
		{
			_isRoar = value;
		}
	}

	public bool IsEat
	{
		get
		{
			return _isEat;
		}
		set
		{
			_isEat = value;
		}
	}

	public bool IsLayDown
	{
		get
		{
			return _isLayDown;
		}
		set
		{
			_isLayDown = value;
		}
	}

	/// <summary>
	/// Invoked with no arguments by WaitForAttackToEnd after the attack flag clears; it may be left
	/// null.
	/// </summary>
	public Action OnAttackEnded { get; set; }

	public bool IsAttacking
	{
		get
		{
			return _isAttacking;
		}
	}

	private void Awake()
	{
		_animator = GetComponent<Animator>();
		GetComponent<LiveSystem>().onDied += Die;
	}

	public void Grabbed()
	{
		EnableState(AnimalState.ANIMAL_CHILD_BEEN_GRABBED);
	}

	public void OpenMouse()
	{
		EnableState(AnimalState.ANIMAL_OPEN_MOUSE);
	}

	public void Chew()
	{
		EnableState(AnimalState.ANIMAL_START_CHEW);
	}

	/// <summary>
	/// Joy clears EndJoyBool before its start trigger and EndJoy sets it before its end trigger, so
	/// the animator's bool matches the phase being entered.
	/// </summary>
	public void Joy()
	{
		SetExitJoy(false);
		EnableState(AnimalState.ANIMAL_START_JOY);
	}

	public void EndJoy()
	{
		SetExitJoy(true);
		EnableState(AnimalState.ANIMAL_END_JOY);
	}

	/// <summary>
	/// Clears the action flags but leaves _state and IsAlive alone; each action method calls it
	/// after its own trigger so only the new action's flag ends up set.
	/// </summary>
	public void TurnAllStatesOff()
	{
		_isLayDown = false;
		_isEat = false;
		_isEndEat = false;
		_isAttacking = false;
		_isSleep = false;
		_isRoar = false;
		IsJump = false;
	}

	public void LayDown()
	{
		// Each flag guard makes repeated calls do nothing until TurnAllStatesOff or another action
		// clears that flag.
		if (!_isLayDown)
		{
			// A sleeping animal gets the wake-up trigger instead of the lay-down one; either way
			// sleep is cleared and lay-down becomes the only flag set.
			EnableState(_isSleep ? AnimalState.ANIMAL_WOKE_UP : AnimalState.ANIMAL_LAY_DOWN, true);
			TurnAllStatesOff();
			_isLayDown = true;
		}
	}

	public void Eat()
	{
		if (!_isEat)
		{
			EnableState(AnimalState.ANIMAL_EATING, true);
			TurnAllStatesOff();
			_isEat = true;
		}
	}

	public void EndEat()
	{
		if (!_isEndEat)
		{
			EnableState(AnimalState.ANIMAL_END_EAT);
			TurnAllStatesOff();
			_isEndEat = true;
		}
	}

	public void Sleep()
	{
		if (!_isSleep)
		{
			EnableState(AnimalState.ANIMAL_SLEEP, true);
			TurnAllStatesOff();
			_isSleep = true;
		}
	}

	public void Roar()
	{
		if (!_isRoar)
		{
			EnableState(AnimalState.ANIMAL_ROARING, true);
			TurnAllStatesOff();
			_isRoar = true;
		}
	}

	public void Jump()
	{
		if (!IsJump)
		{
			EnableState(AnimalState.ANIMAL_JUMP);
			TurnAllStatesOff();
			IsJump = true;
		}
	}

	private void EndRoar()
	{
		_isRoar = false;
	}

	private void EndJump()
	{
		IsJump = false;
	}

	public void Attack()
	{
		if (!_isAttacking)
		{
			// The guard above means no attack is running, so EnableState fires the trigger; the
			// flag is set only afterwards and the coroutine clears it when the clip ends.
			EnableState(AnimalState.ANIMAL_ATTACKING, true);
			TurnAllStatesOff();
			StartCoroutine(WaitForAttackToEnd());
			_isAttacking = true;
		}
	}

	public void Attack2()
	{
		if (!_isAttacking)
		{
			EnableState(AnimalState.ANIMAL_ATTACK2, true);
			TurnAllStatesOff();
			StartCoroutine(WaitForAttackToEnd());
			_isAttacking = true;
		}
	}

	private void EndAttack()
	{
	}

	/// <summary>
	/// Sets the dead state and trigger directly instead of through EnableState, so neither the
	/// attack guard nor the same-state check can block it; a MapMarker is optional.
	/// </summary>
	public void Die()
	{
		TurnAllStatesOff();
		IsAlive = false;
		GetComponent<Collider>().enabled = false;
		MapMarker mapMarker = GetComponent<MapMarker>();
		if (mapMarker != null)
		{
			mapMarker.enabled = false;
		}
		_state = AnimalState.ANIMAL_DEAD;
		_animator.SetTrigger("StartDead");
	}

	/// <summary>
	/// Writes the integer parameter named exitParam as 0 to 3 for idle, walking, running or walking
	/// back; any other state leaves it unchanged. Example: ExitFromAttack(ANIMAL_RUNNING) sets
	/// "ExitFromAttack" to 2.
	/// </summary>
	private void setUpExit(string exitParam, AnimalState state)
	{
		if (state == AnimalState.ANIMAL_IDLE)
		{
			_animator.SetInteger(exitParam, 0);
		}
		if (state == AnimalState.ANIMAL_WALKING)
		{
			_animator.SetInteger(exitParam, 1);
		}
		if (state == AnimalState.ANIMAL_RUNNING)
		{
			_animator.SetInteger(exitParam, 2);
		}
		if (state == AnimalState.ANIMAL_WALKING_BACK)
		{
			_animator.SetInteger(exitParam, 3);
		}
	}

	public void ExitFromJump(AnimalState state)
	{
		setUpExit("ExitFromJump", state);
	}

	public void ExitFromAttack(AnimalState state)
	{
		setUpExit("ExitFromAttack", state);
	}

	private void SetExitJoy(bool state)
	{
		_animator.SetBool("EndJoyBool", state);
	}

	/// <summary>
	/// Catches IsAlive being set false through the property without Die; the dead check keeps it
	/// from refiring each frame.
	/// </summary>
	private void Update()
	{
		if (!IsAlive && _state != AnimalState.ANIMAL_DEAD)
		{
			EnableState(AnimalState.ANIMAL_DEAD);
		}
	}

	/// <summary>
	/// AnimalAi requests its current animation every frame, so the same-state return makes only the
	/// first call fire. Example: two calls with ANIMAL_WALKING fire StartWalk once.
	/// </summary>
	public void EnableState(AnimalState s, bool force = false)
	{
		if (_isAttacking)
		{
			return;
		}
		if (_state == s)
		{
			return;
		}
		switch (s)
		{
		case AnimalState.ANIMAL_IDLE:
			_animator.SetTrigger("StartIdle");
			break;
		case AnimalState.ANIMAL_WALKING:
			_animator.SetTrigger("StartWalk");
			break;
		case AnimalState.ANIMAL_RUNNING:
			_animator.SetTrigger("StartRun");
			break;
		case AnimalState.ANIMAL_WALKING_BACK:
			_animator.SetTrigger("StartWalkBack");
			break;
		case AnimalState.ANIMAL_ATTACKING:
			_animator.SetTrigger("StartAttack");
			break;
		case AnimalState.ANIMAL_ATTACK2:
			_animator.SetTrigger("StartAttack2");
			break;
		case AnimalState.ANIMAL_DEAD:
			_animator.SetTrigger("StartDead");
			break;
		case AnimalState.ANIMAL_LAY_DOWN:
			_animator.SetTrigger("StartLayDown");
			break;
		case AnimalState.ANIMAL_EATING:
			_animator.SetTrigger("StartEating");
			break;
		case AnimalState.ANIMAL_END_EAT:
			_animator.SetTrigger("EndEating");
			break;
		case AnimalState.ANIMAL_ROARING:
			_animator.SetTrigger("StartRoar");
			break;
		case AnimalState.ANIMAL_SLEEP:
			_animator.SetTrigger("StartSleeping");
			break;
		case AnimalState.ANIMAL_WOKE_UP:
			_animator.SetTrigger("StartWokeUp");
			break;
		case AnimalState.ANIMAL_JUMP:
			_animator.SetTrigger("StartJump");
			break;
		case AnimalState.ANIMAL_START_JOY:
			_animator.SetTrigger("StartJoy");
			break;
		case AnimalState.ANIMAL_END_JOY:
			_animator.SetTrigger("EndJoy");
			break;
		case AnimalState.ANIMAL_OPEN_MOUSE:
			_animator.SetTrigger("StartOpenMouse");
			break;
		case AnimalState.ANIMAL_START_CHEW:
			_animator.SetTrigger("StartChew");
			break;
		case AnimalState.ANIMAL_END_CHEW:
			_animator.SetTrigger("EndChew");
			break;
		case AnimalState.ANIMAL_CHILD_BEEN_GRABBED:
			_animator.SetTrigger("BeenGrabbed");
			break;
		}
		// Recorded only after the guards pass, so a rejected request leaves _state untouched.
		_state = s;
	}

	/// <summary>
	/// The 0.8-second wait comes first because the loop only holds while layer 0 is transitioning
	/// or playing "Attack" or "Attack 2" below 99% progress; checked right after the trigger, the
	/// animator may still show the previous state and the loop would end at once.
	/// </summary>
	private IEnumerator WaitForAttackToEnd()
	{
		yield return new WaitForSeconds(0.8f);
		while (_animator.IsInTransition(0) || ((_animator.GetCurrentAnimatorStateInfo(0).IsName("Attack") || _animator.GetCurrentAnimatorStateInfo(0).IsName("Attack 2")) && _animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.99f))
		{
			yield return null;
		}
		_isAttacking = false;
		if (OnAttackEnded != null)
		{
			OnAttackEnded();
		}
	}
}
