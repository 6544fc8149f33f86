/*
 * Scene singleton that holds the list of destination points and the selected cub, and forwards
 * actions to that cub's CubController. Setting CurrentCubId fetches the cub through CubesCreator
 * and caches its controller. Feed, Heal, InteractWithCurrentCub and the other forwarders
 * dereference that cached controller, so the ID must be set first. Instance is assigned in Awake,
 * so other objects should use it from Start on.
 */
using UnityEngine;

public class CubesManager : MonoBehaviour
{
  /// <summary>
  /// ChangeDestination casts random ints 0 to 3, or 0 to 11, to this enum, so the gapless numbering
  /// decides which places can be reached.
  /// </summary>
  public enum Place
  {
    TENT = 0,
    ROCK = 1,
    SKELETON = 2,
    LAGUNA = 3,
    FEED_PLACE = 4,
    TRAILER = 5,
    CHICKEN = 6,
    DECORATION_1 = 7,
    DECORATION_2 = 8,
    MIDDLE_TREES = 9,
    STATUE_OF_CHEE = 10,
    SECON_FLOOR = 11,
  }

  [System.Serializable]
  public class Location
  {
    public Place Place;
    public Transform Target;
  }

  public static CubesManager Instance;


  private CubController _currentCub;
  private CubController _cubController;
  /// <summary>
  /// GetLocation and the ChangeDestination lookups use the first entry for each Place.
  /// </summary>
  public Location[] locations;
  private int _currentCubId;

  void Awake()
  {
    Instance = this;
  }

  public int CurrentCubId
  {
    get
    {
      return _currentCubId;
    }

    set
    {
      _currentCubId = value;

      FindCurrentCub(value);
    }
  }

  private void FindCurrentCub(int cubId)
  {
    CurrentCub = CubesCreator.Instance.GetCub(cubId).GetComponent<CubController>();
  }

  public CubController CurrentCub
  {
    get
    {
      return _currentCub;
    }

    private set
    {
      _currentCub = value;

      InitComponents();
    }
  }

  private void InitComponents()
  {
    _cubController = _currentCub.GetComponent<CubController>();
  }

  public CubController CubController
  {
    get
    {
      return _cubController;
    }

    set
    {
      _cubController = value;
    }
  }


  public void Feed()
  {
    _cubController.Feed();
  }

  public void Heal()
  {
    _cubController.Heal();
  }

  public void Sleep()
  {
    _cubController.Sleep();
  }

  public void Rest()
  {
    _cubController.Rest();
  }

  /// <summary>
  /// Here fun is always a jump, unlike the random choice in CubController.HaveFun.
  /// </summary>
  public void HaveFun()
  {
    _cubController.Jump();
  }

  /// <summary>
  /// Returns null when no entry exists for the place.
  /// </summary>
  public Transform GetLocation(Place place)
  {
    foreach (Location location in locations)
    {
      if (location.Place == place)
      {
        return location.Target;
      }
    }

    return null;
  }

  /// <summary>
  /// The name label is hidden while the interaction is on and shown again when it ends.
  /// </summary>
  public void InteractWithCurrentCub(bool state)
  {
    _cubController.nameLable.SetActive(!state);
    _currentCub.InteractWithCub = state;
  }

  public void ChangeDestination()
  {
    _currentCub.ChangeDestination();
  }
}
