using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Velnotia;
using Velnotia.SimEngine;
using System.Linq;

[RequireComponent(typeof(AnimalBehaviorTest))]
[RequireComponent(typeof(LiveSystem))]
public class RpgPlayerController : MonoBehaviour {

	public static RpgPlayerController Instance;

	public GameObject incAttackFxPrefab;
	public GameObject damageLabelPrefab;
	public GameObject healEffectPrefab;
	public GameObject bloodEffectPrefab;
	public GameObject levelUpPrefab;
	public GameObject shield;

	public Transform bloodPosition;

	public int healthPerPoint;
	public int attackPerPoint;
	public int manaPerLevel;
	public int maxMana;

	private bool _isRunningAnimationPlaying;

    #region sounds
    [Space(5)]
	[Header("Sounds")]    
	public string AttackSoundName;
	public string SweepSoundName;
	public string StartAttackVeryFirstTimeSoundName;
	[Range(0, 100)]public int chanseToShoutFirstTime;
	public string StepSoundName;
	public string DieSoundName;
    #endregion

    #region grab from mouth
    [Space(10)]
	[Header("Grab The In the mouth")]
	public Transform MouthParent;
    public IGrabbable GrabTheVictimGO =  null;
    #endregion

    private bool _attackBtnPressed;
	private bool _attack2;
	private bool _layDown;
	private bool _eat;
	private bool _endEat;
	private bool _sleep;
	private bool _roar;
	private bool _jump;

	private AbstractMotor _motor;
	private WeaponController _weapons;
	private PlayerMachine _playerMachine;
	private int _mana;

	public bool IsGrabbing { get; private set; }

	private bool _miss;

    #region world labels
    [Space(5)]
	[Header("World labels")]
	public GameObject experienceRewardLabel;
	public GameObject manaRewardLabel;
	public GameObject healthRewardLabel;

	#endregion    

    #region private members
    [Space(10)]
	[Header("Family")]
	public FamilyPointStats FamilyPoint;

	private readonly List<GameObject> _closeTargets = new List<GameObject>();
	private List<PetAi> _pets = new List<PetAi>();

	private float _angleCorection = 30f;

	public System.Action<int> OnManaLevelChanged;

	private Animator _animator;

	private MobAi _nearest;

	public List<GameObject> CloseTargets { get { return _closeTargets; } }

	#endregion

	#region property
	public LiveSystem LS { get; private set; }

    public AnimalBehaviorTest BEHAVIOR { get; private set; }

    public Stats STATS { get; private set; }

    public RpgSystem RPGSYS { get; private set; }

    #endregion

    public WeaponController WEAPONS { get { return _weapons; } }


    private bool _paused;


	void Awake()
	{
		Instance = this;

		LS = GetComponent<LiveSystem>();

		BEHAVIOR = GetComponent<AnimalBehaviorTest>();

		STATS = GetComponent<Stats>();

		RPGSYS = GetComponent<RpgSystem>();

		_motor = GetComponent<AbstractMotor>();
		_weapons = GetComponent<WeaponController>();

		_animator = GetComponent<Animator>();
	}

	void OnEnable()
	{
		LS.onHealthChanged += UpdateHealthData;
		LS.onDied += OnPlayerDied;

		RPGSYS.onXpChanged += UpdatePlayerXp;
		RPGSYS.OnLevelUp += OnLvlUp;
		RPGSYS.onStatsChanged += UpdateHealthData;
		RPGSYS.onStatsChanged += UpdateManaData;


		GameController.Instance.OnResumed += OnResumed;
		GameController.Instance.OnPaused += OnPaused;

	}

	public void SetInitialPosition()
	{
		PlayerPosMarker marker = Object.FindObjectOfType<PlayerPosMarker>();
		var markerTransform = marker.transform;
		transform.position = markerTransform.position;
		transform.rotation = markerTransform.rotation;
	}

	void OnDisable()
	{
		LS.onHealthChanged -= UpdateHealthData;
		LS.onDied -= OnPlayerDied;

		RPGSYS.onXpChanged -= UpdatePlayerXp;
		RPGSYS.OnLevelUp -= OnLvlUp;
		RPGSYS.onStatsChanged -= UpdateHealthData;
		RPGSYS.onStatsChanged -= UpdateManaData;
		RPGSYS.onStatsChanged -= CanvasController.Instance.UpdateStats;

		GameController.Instance.OnResumed-= OnResumed;
		GameController.Instance.OnPaused -= OnPaused;
	}

	void OnResumed()
	{
		_paused = false;
		_animator.speed = 1;
	}

	void OnPaused()
	{
		_paused = true;
		_animator.speed = 0;

		// reset input data
		PlayerInputController.Instance.Current = new PlayerInput()
			{
				MoveInput = Vector3.zero,
				MouseInput = Vector3.zero,
				JumpInput = false
			};
	}

	void Start()
	{
		UpdateHealthData();

		_mana = MaxMana();

		UpdateManaData();

		UpdatePlayerLvl(RPGSYS.CurrentLevel);
		UpdatePlayerXp();

		FindPets();

		_playerMachine = GetComponent<PlayerMachine>();

		_playerMachine.WalkSpeed = STATS.walkSpeed;

		RPGSYS.onStatsChanged += CanvasController.Instance.UpdateStats;

		SetInitialPosition();
	}

	public int MaxMana()
	{
		return maxMana + RPGSYS.ManaPts * manaPerLevel;
	}

	public int CurrentMana()
	{
		return _mana;
	}

	public void AddMana(int amount)
	{
		if(LS.isDead())
		{
			return;
		}

		_mana += amount;

		int max = MaxMana();

		if(_mana > max)
		{
			_mana = max;
		}

		ManaLevelChanged();
	}

	public void ReduceMana(int amount)
	{
		_mana -= amount;

		if(_mana < 0)
		{
			_mana = 0;
		}

		ManaLevelChanged();
	}

	public bool HasEnoughMana(int amount)
	{
		return (_mana - amount) >= 0;
	}

	public void ManaLevelChanged()
	{
		UpdateManaData();

		if(OnManaLevelChanged != null)
		{
			OnManaLevelChanged(_mana);
		}
	}

	public void DrinkWater()
	{
		RPGSYS.IncXp(STATS.rewardXp);

		AddMana(STATS.rewardMana);

		LS.incHealth(STATS.rewardHealth);

		StartCoroutine(ShowRewards());
	}

	public void EatEnemy()
	{
		DrinkWater();
	}

	private IEnumerator ShowRewards()
	{
		experienceRewardLabel.SetActive(true);

		healthRewardLabel.SetActive(true);
		manaRewardLabel.SetActive(true);

		manaRewardLabel.GetComponent<TextMesh>().text = "+" + STATS.rewardMana + " energy";
		healthRewardLabel.GetComponent<TextMesh>().text = "+" + STATS.rewardHealth + "hp";
		experienceRewardLabel.GetComponent<TextMesh>().text = "+" + STATS.rewardXp * RpgData.MultyplierCoinsAndExperience + "exp";
		
		yield return new WaitForSeconds(2);

		experienceRewardLabel.SetActive(false);

		healthRewardLabel.SetActive(false);
		manaRewardLabel.SetActive(false);
	}

	public void SpawnIncAttackParticle()
	{
		var fx = Instantiate(incAttackFxPrefab);

		var trans = fx.transform;
		trans.SetParent(transform);
		trans.localPosition = new Vector3(0f, 3.45f, 0f);

		AudioManager.GetInstance().playSoundByKey("castSkill");

	}

	public void RestartGame()
	{
		LoadingSceneController.RestartCurrent();
	}

	public int GetCurrentAttack()
	{
		var addValue = 0;

		if(RpgData.StatueOfMasterChee)
		{
			addValue = 5;
		}

		return STATS.attack + addValue + RPGSYS.AttackPts * attackPerPoint;
	}

	public int GetCurrentCrit()
	{
		return STATS.critPercents;
	}

	#region input actions

	public void AttackBtnAction()
	{
        
        _attackBtnPressed = true;
	}

	public void Attack2Action()
	{
		_attack2 = true;
	}

	public void LayDown()
	{
		_layDown = true;
	}

	public void GrabTheVictim()
	{
        
        IsGrabbing = !IsGrabbing;

		StartCoroutine(GrabTheVictimWithDelay(.6f));
	}

	private IEnumerator GrabTheVictimWithDelay(float delay)
	{
		_eat = true;

		yield return new WaitForSeconds(delay);

		_endEat = true;

		if(IsGrabbing)
		{
			GrabTheVictimGO.gameObject.transform.SetParent(MouthParent);

			GrabTheVictimGO.BeenGrabbed();

			CanvasController.Instance.SetButtonViews(false);
		}
		else
		{
			CanvasController.Instance.SetButtonViews(true);

			GrabTheVictimGO.BeenDropped();
		}
	}

	public void Eat()
	{
		_eat = true;

		EatPets();
	}

	public void EndEat()
	{
		_endEat = true;

		PetsIdle();
	}

	public void Sleep()
	{
		_sleep = true;
	}

	public void Roar()
	{
		_roar = true;
	}

	public void PetsIdle()
	{
		foreach(var p in _pets)
		{
			p.Idle();
		}
	}

	public void SpawnHealPrefab()
	{
		GameObject healEffect = Instantiate(healEffectPrefab);

		var effectTransform = healEffect.transform;
		effectTransform.SetParent(transform);
		effectTransform.localPosition = new Vector3(0f, 3.45f, 0f);
	}
    #endregion

    public void Jump()
	{
		_jump = true;
	}



	public void EnablePets(bool state)
	{
        Debug.Log("EnablePets");

		foreach(var p in _pets)
		{
			p.enabled = state;
		}
	}

	public void FindPets()
	{
		var pets = FindObjectsOfType<PetAi>();

		_pets = null;

		_pets = new List<PetAi>();

		for(int i = 0; i < pets.Length; i++)
		{
			if(pets[i].enabled)
			{
				_pets.Add(pets[i]);
			}
		}

	}

	private void OnLvlUp(int lvl)
	{
		LS.RestoreHealth();
		AddMana(MaxMana());

		SpawnLevelUpPrefab();

		UpdatePlayerLvl(lvl);
	}

	private void UpdatePlayerXp()
	{
		CanvasController.Instance.SetPlayerXp(RPGSYS.CurrentXp, RPGSYS.MaxXp);
	}

	private void UpdatePlayerLvl(int lvl)
	{
		CanvasController.Instance.SetPlayerLevel(lvl);
	}

	private void SpawnLevelUpPrefab()
	{
		AudioManager.GetInstance().playSoundByKey("holy_sound");

		var lvlUPfx = Instantiate(levelUpPrefab);

		var trans = lvlUPfx.transform;
		trans.SetParent(transform);
		trans.localPosition = Vector3.zero;
	}

	void OnPlayerDied()
	{
		if(IsGrabbing)
		{
			GrabTheVictim();
			CanvasController.Instance.SetGrabButton(false);
		}

		AudioManager.GetInstance().playSoundByKey(DieSoundName);


		StartCoroutine(ShowGameOverScreen());

		///Disable all colliders on Player when he`s died
		Collider[] allColliders = GetComponents<Collider>();
		for (int i = 0; i < allColliders.Length; i++)
		{
			allColliders[i].enabled = false;
		}
		AnalyticsController.Instance.PlayerDied();

		StartCoroutine(ShowAdsAfterDied(2));
	}

	IEnumerator ShowAdsAfterDied(float time)
	{
		yield return new WaitForSeconds(time);

		if(AdsController.Instance != null && AdsController.Instance.IsVideoAdsAvailable())
		{
			if(!_askForVideoAds && AdsController.Instance != null)
				AdsController.Instance.ShowInterstitial();
		}
		else
		{
			if(AdsController.Instance != null)
				AdsController.Instance.ShowInterstitial();
		}

	}

	IEnumerator ShowGameOverScreen()
	{
		yield return new WaitForSeconds(3);

		if(_askForVideoAds)
		{
			if(CoreConfig.NextScene != "Snow_scene")
				GameController.Instance.RestartGameAndAskForAdsWatching();
			else
				GameController.Instance.RestartGame();
		}
		else
		{
			GameController.Instance.RestartGame();
		}
		_askForVideoAds = !_askForVideoAds;
	}

	void OnAttack2()
	{
		OnAttack(1.5f);
	}

	void OnStepDown()
	{
		AudioManager.GetInstance().playSoundByKey(StepSoundName);
	}

	void CheetahRoar()
	{
		AudioManager.GetInstance().playSoundByKey("cheetah_roar");
	}

    public MobAi LastTarget { get; private set; } = null;

    void OnAttack(float times = 1)
	{
		if(_nearest == null)
		{
			AudioManager.GetInstance().playSoundByKey(SweepSoundName);
			return;
		}

        LastTarget = _nearest;

		PetAttack(_nearest);

		bool crit = Random.Range(0, 100) < GetCurrentCrit();
		int attack = (int)(GetCurrentAttack() * times);
		if(crit)
		{
			attack = attack + (int)(attack * 0.25f);
		}      

		// apply damage
		CombatData combatData = RpgUtils.GetCombatData(gameObject, _nearest.gameObject, STATS.hitDistance, STATS.hitAngle);
		if(combatData.CanAttack)
		{
			_nearest.LS.takeDamage(attack);
			RpgUtils.SpawnDamageLabel(_nearest.gameObject, damageLabelPrefab, attack, crit);

			SpawnBlood();

			AudioManager.GetInstance().playSoundByKey(AttackSoundName);
		}		
	}

	private void PetAttack(MobAi target)
	{
		foreach(var p in _pets)
		{
			p.AttackEnemy(target);
		}
	}

	void LookAtPos(Vector3 position)
	{
		Vector3 newP = position;
		newP.y = transform.position.y;

		transform.LookAt(newP);
	}

	void CheckLookAt()
	{
		if(_nearest != null)
		{
			LookAtPos(_nearest.gameObject.transform.position);
		}
	}

	private void EatPets()
	{
		foreach(var p in _pets)
		{
			p.Eat();
		}
	}

	private void UpdateHealthData()
	{
		CanvasController.Instance.SetPlayerHealth(LS.CurrentHealth, LS.MaxHealth);

        float level = LS.getHealthLevel();
		if(level > 0.4f)
		{
			CanvasController.Instance.SetBloodHudState(false);
		}
		else
		{
			CanvasController.Instance.SetBloodHudState(true);

			float alpha = 0.7f * (1 - (level / 0.4f)) + 0.2f;
			CanvasController.Instance.SetBloodMaxAlpha(alpha);
		}
	}

	private void UpdateManaData()
	{
		CanvasController.Instance.SetPlayerMana(CurrentMana(), MaxMana());
	}

	MobAi GetNearestObject(float radius)
	{
		Collider[] cols = Physics.OverlapSphere(transform.position, radius);
		MobAi nearest = null;
		float curDist = 0.0f;

		foreach(Collider c in cols)
		{
			MobAi m = c.GetComponent<MobAi>();

			if(m != null)
			{
				if(nearest == null)
				{
					nearest = m;
					curDist = Vector3.Distance(transform.position, nearest.transform.position);
				}
				else
				{
					float newDist = Vector3.Distance(transform.position, c.transform.position);

					if(newDist < curDist)
					{
						curDist = newDist;
						nearest = m;
					}
				}
			}
		}

		return nearest;
	}

    public void LoadMenu()
    {
        LoadingSceneController.LoadScene("StartScene");
    }

    void SpawnBlood()
	{
	}

	public void EnableShield(bool state)
	{
		Debug.Log("Shield : " + state);
		shield.SetActive(state);
		if(state)
		{
			AudioManager.GetInstance().playSoundByKey("castSkill2");
		}
	}

	private bool _askForVideoAds = true;
	private float _restoreTimer;
	public float restoreHpSpeed = 1.5f;

	private float _hpAccum = 0f;
	private float _manaAccum = 0f;
	private float _manaAccumRunning = 0f;

	public float restoreManaSpeed = 1f;
	public float reduceManaRunningSpeed = 2f;
	private bool _wasRunning;

	void Update()
	{
		if(_paused)
		{
			return;
		}

		if(!_wasRunning && RPGSYS.IsRunning)
		{
			_playerMachine.WalkSpeed = STATS.runSpeed;
		}
		if(_wasRunning && !RPGSYS.IsRunning)
		{
			_playerMachine.WalkSpeed = STATS.walkSpeed;
		}
		_wasRunning = RPGSYS.IsRunning;

		if(_restoreTimer == 0f)
		{
			if(!LS.FullHealth())
			{
				_hpAccum += Time.deltaTime * restoreHpSpeed;
				var h = (int)_hpAccum;
				LS.incHealth(h);
				_hpAccum -= h;
			}

			if(_mana < MaxMana())
			{
				_manaAccum += Time.deltaTime * restoreManaSpeed;
				int m = (int)_manaAccum;
				AddMana(m);
				_manaAccum -= m;
			}
		}
		else
		{
			_restoreTimer -= Time.deltaTime;
			if(_restoreTimer < 0f)
			{
				_restoreTimer = 0f;
			}
		}


		if(RPGSYS.IsRunning && _isRunningAnimationPlaying)
		{
			if(_mana == 0)
			{
				RPGSYS.IsRunning = false;
			}
			else
			{
				_manaAccumRunning += Time.deltaTime * reduceManaRunningSpeed;
				int m = (int)_manaAccumRunning;
				ReduceMana(m);
				_manaAccumRunning -= m;
			}
		}
	}

	void FixedUpdate()
	{
		if(_paused)
		{
			return;
		}

		if(!BEHAVIOR.IsAlive)
		{
			PlayerInputController.Instance.Current = new PlayerInput();

			return;
		}

		_nearest = GetNearestObject(STATS.hitDistance);

		if(_nearest != null && !_nearest.LS.isDead())
		{
			CanvasController.Instance.ShowEnemyBar(true);
			CanvasController.Instance.SetEnemyHealth(_nearest.LS.getHealthLevel());
			CanvasController.Instance.SetEnemyIcon(_nearest.MapMarker.markerSprite);
		}
		else
		{
			CanvasController.Instance.ShowEnemyBar(false);
		}

		var h = GetHorizontalAxis();
		var v = GetVerticalAxis();

		var attackModifier = BEHAVIOR.IsAttacking ? 0 : 1;

		PlayerInputController.Instance.Current = new PlayerInput() {
			MoveInput = new Vector3(h * attackModifier, 0f, v * attackModifier),
			MouseInput = Vector3.zero,
			JumpInput = false
		};

		// Walk

		var isPressed = Mathf.Abs(h) > 0.1f || Mathf.Abs(v) > 0.1f;

		// Attack

		var hitButton = hitBtn();

		if(hitButton && !BEHAVIOR.IsAttacking)
		{
			CheckLookAt();

			BEHAVIOR.Attack();
			_miss = false;
			_isRunningAnimationPlaying = false;

		}

		if(_attack2 && !BEHAVIOR.IsAttacking)
		{
			CheckLookAt();

			BEHAVIOR.Attack2();

			_miss = false;
			_isRunningAnimationPlaying = false;
		}

		// Jump

		if(_jump)
		{
			BEHAVIOR.Jump();
		}

		// Lay Down

		if(_layDown)
		{
			BEHAVIOR.LayDown();
		}

		// Eat

		if(_eat)
		{
			BEHAVIOR.Eat();
		}

		if(_endEat)
		{
			BEHAVIOR.EndEat();
		}

		// Roar

		if(_roar)
		{
			BEHAVIOR.Roar();
		}

		// Sleep

		if(_sleep)
		{
			BEHAVIOR.Sleep();
		}

		// adjust player states

		if(!BEHAVIOR.IsAttacking)
		{
			if(isPressed)
			{
				BEHAVIOR.TurnAllStatesOff();

				if(RPGSYS.IsRunning && v > 0.1f)
				{
					BEHAVIOR.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_RUNNING, false);

					_isRunningAnimationPlaying = true;
				}
				else if(v < -0.1f)
				{
					BEHAVIOR.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_WALKING_BACK, false);

					RPGSYS.IsRunning = false;
					_isRunningAnimationPlaying = false;
				}
				else if(v > 0.1f)
				{
					BEHAVIOR.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_WALKING, false);

					_isRunningAnimationPlaying = false;
				}
			}
			else // if not Pressed - 1. Play Idle 2. terminate running
			{

				if(!BEHAVIOR.IsLayDown && !BEHAVIOR.IsSleep && !BEHAVIOR.IsEat && !BEHAVIOR.IsRoar && !BEHAVIOR.IsJump)
				{
					BEHAVIOR.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_IDLE, false);
					_isRunningAnimationPlaying = false;
				}
			}


			// turning is done by the motor

			if(Mathf.Abs(h) > 0.1f)
			{
				_motor.Turn(h);

				if(Mathf.Abs(v) < 0.1f)
				{
					BEHAVIOR.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_WALKING, false);
					_isRunningAnimationPlaying = false;
				}
			}
		}

		_attackBtnPressed = false;
		_attack2 = false;
		_layDown = false;
		_eat = false;
		_endEat = false;
		_roar = false;
		_sleep = false;
		_jump = false;
	}

	private float GetVerticalAxis()
	{
		var axisV = CnControls.CnInputManager.GetAxis("Vertical");
		var axisStd = Input.GetAxis("Vertical");

		if(axisV != 0f)
		{
			return axisV;
		}
		else
		{
			return axisStd;
		}
	}

	private float GetHorizontalAxis()
	{
		var axisV = CnControls.CnInputManager.GetAxis("Horizontal");
		var axisStd = Input.GetAxis("Horizontal");

		if(axisV != 0f)
		{
			return axisV;
		}
		else
		{
			return axisStd;
		}
	}

	private bool hitBtn()
	{
		return _attackBtnPressed;
	}

    #if UNITY_EDITOR
	[ContextMenu("Make closest Target peaceful")]
    #endif
	public void MakeClosedTargetPeaceful()
	{
		if(_nearest != null)
		{
			_nearest.MakePeaceful();
		}
	}
}
