/*
 * When a cub enters a trigger whose place matches its current destination, HaveFun picks an idle
 * action for it. After a wait that depends on that action, the cub is sent to a new random place.
 */
using UnityEngine;
using System.Collections;

public class CubLocationTrigger : MonoBehaviour
{
  public CubesManager.Place location;

  private void OnTriggerEnter(Collider other)
  {
    CubController cub = other.GetComponent<CubController>();

    if (cub && cub.IsAllowedToChangeOnOwn && cub.Location.Place == location)
    {
      cub.HaveFun();
      // AiState is read after HaveFun, so the wait matches the action just chosen.
      StartCoroutine(ChangeDestination(cub, GetTime(cub.AiState)));
    }
  }

  /// <summary>
  /// HaveFun only yields the five states listed here. Any other state returns 0, which ends the
  /// wait on the next frame.
  /// </summary>
  private float GetTime(CubController.CubeState state)
  {
    switch (state)
    {
      case CubController.CubeState.JUMPING:
        return UnityEngine.Random.Range(3f, 7f);
      case CubController.CubeState.RESTING:
        return UnityEngine.Random.Range(10f, 19f);
      case CubController.CubeState.SLEEPING:
        return UnityEngine.Random.Range(15f, 30f);
      case CubController.CubeState.ROARING:
        return UnityEngine.Random.Range(3f, 5f);
      case CubController.CubeState.IDLE:
        return UnityEngine.Random.Range(7f, 10f);
      default:
        return 0f;
    }
  }

  private IEnumerator ChangeDestination(CubController cub, float time)
  {
    yield return new WaitForSeconds(time);
    cub.ChangeDestination();
  }
}
