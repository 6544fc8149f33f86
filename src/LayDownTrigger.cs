/*
 * Shows the lay-down button group while the player is inside this trigger zone and hides it when
 * the player leaves.
 */
using UnityEngine;

public class LayDownTrigger : MonoBehaviour {

    private void OnTriggerEnter(Collider other)
    {
        if (RpgUtils.IsPlayer(other.gameObject))
        {
            
            CanvasController.Instance.SetLayDownButtonGroup(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (RpgUtils.IsPlayer(other.gameObject))
        {
            CanvasController.Instance.SetLayDownButtonGroup(false);
            
        }
    }
}
