/*
 * Drives one cub in the scene. The public action methods set a CubeState, and FixedUpdate turns
 * that state into calls on AnimalBehaviorTest on each physics step, while a NavMeshAgent steers
 * the cub toward the Target of its current CubesManager.Location. ChangeDestination picks a new
 * random place, then starts the cub walking or running. CubLocationTrigger calls HaveFun when the
 * cub arrives and later calls ChangeDestination again. Growth events from
 * CubSystem.OnCubStatUpdate resize the cub, and grabbing switches off the behavior, stats and
 * agent until BeenDropped puts the cub back on the terrain.
 */
using UnityEngine;
using Velnotia.SimEngine;

public class CubController : IGrabbable
{
  /// <summary>
  /// FixedUpdate has a case for each state except IDLE and HEALING; Idle pushes its behavior state
  /// once instead, and HEALING does nothing per step.
  /// </summary>
  public enum CubeState
  {
    WALKING,
    RUNNING,
    EATING,
    SLEEPING,
    RESTING,
    ROARING,
    JUMPING,
    HEALING,
    IDLE,
    OPEN_MOUSE,
    CHEW,
    JOY,
    END_JOY,
    BEEN_GRABBED,
  };

  /// <summary>
  /// Chooses which of the three interaction cameras TurnCamera switches.
  /// </summary>
  public enum CubesInteraction
  {
    PLAY,
    FEED,
    TREAT,
  }

  private AnimalBehaviorTest _behavior;
  private Stats _stats;
  private Animator _animator;
  private LiveSystem _liveSys;
  private NavMeshAgent _navMeshAgent;


  /// <summary>
  /// Walk and Run copy these into the agent on every physics step while the cub walks or runs, so
  /// edits take effect on the next step.
  /// </summary>
  public float CubWalkingSpeed = 1.2f;
  public float CubRuningSpeed = 3.2f;


  /// <summary>
  /// Matched against CubData.id in UpdateView. Database IDs start at 0 and count up, so while this
  /// stays -1 no growth update applies.
  /// </summary>
  public int CubId = -1;
  /// <summary>
  /// Shared with CubLocationTrigger and FixedUpdate. ChangeDestination overwrites its fields in
  /// place rather than replacing the object.
  /// </summary>
  private CubesManager.Location _location = new CubesManager.Location();
  private float _timeLeft;
  private CubeState _aiState;

  public CubeState AiState
  {
    get
    {
      return _aiState;
    }
  }

  /// <summary>
  /// Start sets this to true; CubLocationTrigger ignores the cub while it is false.
  /// </summary>
  private bool _isAllowedToChangeOnOwn;

  public GameObject nameLable;
  public bool IsAllowedToChangeOnOwn
  {
    get
    {
      return _isAllowedToChangeOnOwn;
    }

    set
    {
      _isAllowedToChangeOnOwn = value;
    }
  }

  /// <summary>
  /// While true, FixedUpdate stops re-targeting the agent and the parameterless ChangeDestination
  /// returns at once; CubesManager.InteractWithCurrentCub sets it.
  /// </summary>
  private bool _interactWithCub;
  
  public bool InteractWithCub
  {
    get
    {
      return _interactWithCub;
    }

    set
    {
      _interactWithCub = value;
    }
  }

  public GameObject PlayCamera;
  public GameObject FeedCamera;
  public GameObject TreatCamera;

  private Vector3 unGrabbedScale;

  public CubesManager.Location Location
  {
    get
    {
      return _location;
    }

    set
    {
      _location = value;
    }
  }

  void Start()
  {
    _isAllowedToChangeOnOwn = true;
    _behavior = GetComponent<AnimalBehaviorTest>();
    _stats = GetComponent<Stats>();
    _animator = GetComponent<Animator>();
    _liveSys = GetComponent<LiveSystem>();
    _navMeshAgent = GetComponent<NavMeshAgent>();
    nameLable.GetComponent<TextMesh>().text = _stats.name;

    // Picks the first random place and starts moving before _parent is cached.
    ChangeDestination();

    _parent = gameObject.transform.parent;
    // Cached here and on each growth so BeenDropped can undo any scale change made while the cub
    // is held.
    unGrabbedScale = transform.localScale;
  }

  /// <summary>
  /// With state true, parks the cub at FEED_PLACE with its agent off and shows the camera; with
  /// false, it re-enables the agent and picks a new place. Idle runs last either way, so it
  /// replaces the walk or run state that ChangeDestination set.
  /// </summary>
  public void PlayWithCub(bool state, CubesInteraction interaction)
  {
    PlaceCub(state);
    TurnCamera(state, interaction);
    Idle();
  }

  private void TurnCamera(bool state, CubesInteraction interaction)
  {
    switch (interaction)
    {
      case CubesInteraction.FEED:
        FeedCamera.SetActive(state);
        break;
      case CubesInteraction.PLAY:
        PlayCamera.SetActive(state);
        break;
      case CubesInteraction.TREAT:
        TreatCamera.SetActive(state);
        break;
      default:
        break;
    }
  }

  /// <summary>
  /// The agent is disabled before the transform is moved so that it does not hold the cub to its
  /// navmesh position. GetLocation returns null if no FEED_PLACE entry exists.
  /// </summary>
  private void PlaceCub(bool state)
  {
    if (state)
    {
      _navMeshAgent.enabled = false;
      transform.position = CubesManager.Instance.GetLocation(CubesManager.Place.FEED_PLACE).position;
      transform.rotation = CubesManager.Instance.GetLocation(CubesManager.Place.FEED_PLACE).rotation;
    }
    else
    {
      _navMeshAgent.enabled = true;
      ChangeDestination();
    }
  }
  
  /// <summary>
  /// This setter and the ones below only change _aiState; the matching behavior call happens on the
  /// next FixedUpdate.
  /// </summary>
  public void Joy()
  {
    _aiState = CubeState.JOY;
  }

  public void EndJoy()
  {
    _aiState = CubeState.END_JOY;
  }

  public void Roar()
  {
    _aiState = CubeState.ROARING;
  }

  public void Feed()
  {
    _aiState = CubeState.EATING;
  }

  public void Heal()
  {
    _aiState = CubeState.HEALING;
  }

  public void Sleep()
  {
    _aiState = CubeState.SLEEPING;
  }

  public void Rest()
  {
    _aiState = CubeState.RESTING;
  }

  public void Jump()
  {
    _aiState = CubeState.JUMPING;
  }

  public void OpenMouse()
  {
    _aiState = CubeState.OPEN_MOUSE;
  }

  public void Chew()
  {
    _aiState = CubeState.CHEW;
  }

  /// <summary>
  /// Random.Range(0, 5) yields 0 to 4, so the default case never runs. Elsewhere each of roar,
  /// jump, rest, idle and sleep has odds of 1/5; at LAGUNA the cub never rests or sleeps, giving
  /// roar 2/5, idle 2/5 and jump 1/5.
  /// </summary>
  public void HaveFun()
  {
    int choice = Random.Range(0, 5);

    switch (choice)
    {
      case 0:
        Roar();
        break;
      case 1:
        Jump();
        break;
      case 2:
        if (_location.Place == CubesManager.Place.LAGUNA)
        {
          Idle();
        }
        else
        {
          Rest();
        }
        break;
      case 3:
        Idle();
        break;
      case 4:
        if (_location.Place == CubesManager.Place.LAGUNA)
        {
          Roar();
        }
        else
        {
          Sleep();
        }
        break;
      default:
        break;
    }
  }

  /// <summary>
  /// Unlike the other setters, this pushes the behavior state immediately, because FixedUpdate has
  /// no IDLE case.
  /// </summary>
  public void Idle()
  {
    _aiState = CubeState.IDLE;
    _behavior.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_IDLE);
    _behavior.State = AnimalBehaviorTest.AnimalState.ANIMAL_IDLE;
  }

  public void Walk()
  {
    _aiState = CubeState.WALKING;
    _behavior.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_WALKING);
    _behavior.State = AnimalBehaviorTest.AnimalState.ANIMAL_WALKING;
    _navMeshAgent.speed = CubWalkingSpeed;
  }

  public void Run()
  {
    _aiState = CubeState.RUNNING;
    _behavior.EnableState(AnimalBehaviorTest.AnimalState.ANIMAL_RUNNING);
    _behavior.State = AnimalBehaviorTest.AnimalState.ANIMAL_RUNNING;
    _navMeshAgent.speed = CubRuningSpeed;
  }

  /// <summary>
  /// Range(0, 2) gives 0 or 1 with even odds, and Max(0, x) leaves that unchanged, so exactly one
  /// branch runs.
  /// </summary>
  public void WalkOrRun()
  {
    int rndWalkOrRun = Random.Range(0, 2);
    if (Mathf.Max(0, rndWalkOrRun) == 0)
    {
      Walk();
    }
    if (Mathf.Max(0, rndWalkOrRun) == 1)
    {
      Run();
    }
  }

  /// <summary>
  /// Reading CubSystem here runs its static constructor on first use, which loads the database and
  /// applies elapsed time. Unsubscribing in OnDisable keeps inactive cubs out of the static event.
  /// </summary>
  private void OnEnable()
  {
    CubSystem.OnCubStatUpdate += UpdateView;
  }

  private void OnDisable()
  {
    CubSystem.OnCubStatUpdate -= UpdateView;
  }


  /// <summary>
  /// Updates are dropped while the cub is held or when they belong to another cub. Each event
  /// carries absolute progress, so the next one catches up. Example: progress 0.5 gives scale
  /// 0.3387014 + 0.1192225 ≈ 0.4579.
  /// </summary>
  private void UpdateView(CubData data, TimerType type)
  {
    if (IsGrabInMouse)
      return;

    if (CubId != data.id)
      return;

    switch (type)
    {
      case TimerType.TIMER_GENERAL:
        { // Progress changed
          float scale = CubUtils.GetCubScaleByProgress(data.progress);
          transform.localScale = new Vector3(scale, scale, scale);
          unGrabbedScale = transform.localScale;
        }
        break;
      default:
        break;
    }
  }

  /// <summary>
  /// Runs the per-step animation for the state, then re-targets the agent on every step unless the
  /// cub is being interacted with or its agent is missing or inactive.
  /// </summary>
  void FixedUpdate()
  {
    switch (_aiState)
    {
      case CubeState.JUMPING:
        _behavior.Jump();
        break;
      case CubeState.EATING:
        _behavior.Eat();
        break;
      case CubeState.RESTING:
        _behavior.LayDown();
        break;
      case CubeState.ROARING:
        _behavior.Roar();
        break;
      case CubeState.RUNNING:
        Run();
        break;
      case CubeState.SLEEPING:
        _behavior.Sleep();
        break;
      case CubeState.WALKING:
        Walk();
        break;
      case CubeState.OPEN_MOUSE:
        _behavior.OpenMouse();
        break;
      case CubeState.CHEW:
        _behavior.Chew();
        break;
      case CubeState.JOY:
        _behavior.Joy();
        break;
      case CubeState.END_JOY:
        _behavior.EndJoy();
        break;
      case CubeState.BEEN_GRABBED:
        _behavior.Grabbed();
        break;
      default:
        break;
    }

    if ((!_interactWithCub) && (_navMeshAgent != null) && (_navMeshAgent.isActiveAndEnabled))
    {
      _navMeshAgent.SetDestination(_location.Target.position);
    }
  }

  /// <summary>
  /// With the second section off, only places 0 to 3 (TENT to LAGUNA) are drawn. The loop rerolls
  /// the current place and FEED_PLACE, which always leaves at least three candidates, so it ends.
  /// If no manager entry matches, Target keeps its old value. The agent calls are skipped when the
  /// agent is inactive, but WalkOrRun still sets the state.
  /// </summary>
  public void ChangeDestination()
  {
    if (_interactWithCub || IsGrabInMouse)
    {
      return;
    }

    //Find random and change destination
    CubesManager.Place place;

    int sectionLength;

    if (RpgData.SecondSection)
    {
      sectionLength = System.Enum.GetNames(typeof(CubesManager.Place)).Length;
    }
    else
    {
      sectionLength = 4;
    }

    do
    {
      place = (CubesManager.Place)Random.Range(0, sectionLength);

    } while (_location.Place == place || place == CubesManager.Place.FEED_PLACE);
    _location.Place = place;
    foreach (CubesManager.Location loc in CubesManager.Instance.locations)
    {
      if (_location.Place == loc.Place)
      {
        _location.Place = loc.Place;
        _location.Target = loc.Target;
        break;
      }
    }

    if ((_navMeshAgent != null) && (_navMeshAgent.isActiveAndEnabled))
    {
      _navMeshAgent.ResetPath();
      _navMeshAgent.SetDestination(_location.Target.position);
      _navMeshAgent.Resume();
    }
    WalkOrRun();
  }

  /// <summary>
  /// forse skips the interaction check and leaves the current state unchanged. Unlike the
  /// parameterless overload, this one checks neither the held flag nor the agent, so it expects an
  /// active agent.
  /// </summary>
  public void ChangeDestination(CubesManager.Place place, bool forse = false)
  {
    if (_interactWithCub && !forse)
    {
      return;
    }

    foreach (CubesManager.Location loc in CubesManager.Instance.locations)
    {
      if (place == loc.Place)
      {
        _location.Place = loc.Place;
        _location.Target = loc.Target;
        break;
      }
    }

    _navMeshAgent.ResetPath();
    _navMeshAgent.SetDestination(_location.Target.position);
    _navMeshAgent.Resume();
    if (!forse)
    {
      WalkOrRun();
    }
  }

  /// <summary>
  /// Setting IsGrabInMouse first makes UpdateView and ChangeDestination ignore the cub. The
  /// behavior, stats and agent are switched off so they don't move it while it takes the local pose
  /// of GrabPossition.
  /// </summary>
  public override void BeenGrabbed()
  {
    IsGrabInMouse = true;
    SetGrabRelatedScripts(false);
    transform.localPosition = GrabPossition.localPosition;
    transform.localRotation = GrabPossition.localRotation;
    nameLable.SetActive(false);
    _aiState = CubeState.BEEN_GRABBED;

  }

  /// <summary>
  /// IsGrabInMouse is cleared before ChangeDestination, which would otherwise return early.
  /// ChangeDestination runs while the agent is still off, so it only picks a place and a walk or
  /// run state; FixedUpdate targets the agent once SetGrabRelatedScripts re-enables it.
  /// </summary>
  public override void BeenDropped()
  {
    gameObject.transform.SetParent(_parent);
    IsGrabInMouse = false;
    nameLable.SetActive(true);

    //set position on terrain
    Vector3 pos = gameObject.transform.position;
    pos.y = Terrain.activeTerrain.SampleHeight(pos);
    transform.position = pos;
    transform.localScale = unGrabbedScale;

    _aiState = CubeState.WALKING;
    ChangeDestination();
    SetGrabRelatedScripts(true);
  }

  private void SetGrabRelatedScripts(bool state)
  {
    _behavior.enabled = state;
    _stats.enabled = state;
    _navMeshAgent.enabled = state;
  }
}
