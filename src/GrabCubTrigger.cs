/*
 * When the player enters this child trigger while holding nothing, registers the parent
 * CubController as the grab target and shows the grab button in place of the lay-down buttons.
 * Leaving restores the buttons but keeps GrabTheVictimGO set.
 */
using UnityEngine;

public class GrabCubTrigger : MonoBehaviour
{
  private CubController _parent;

  private void OnTriggerEnter(Collider other)
  {
    if (RpgUtils.IsPlayer(other.gameObject) && RpgPlayerController.Instance.IsGrabbing == false)
    {
      _parent = GetComponentInParent<CubController>();
      RpgPlayerController.Instance.GrabTheVictimGO = _parent;
      CanvasController.Instance.SetGrabButton(true);
      CanvasController.Instance.SetLayDownButtonGroup(false);
    }
  }

  private void OnTriggerExit(Collider other)
  {
    if (RpgUtils.IsPlayer(other.gameObject) && RpgPlayerController.Instance.IsGrabbing == false)
    {
      CanvasController.Instance.SetGrabButton(false);
      CanvasController.Instance.SetLayDownButtonGroup(true);
    }
  }
}
