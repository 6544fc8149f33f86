/*
 * Offers the take-to-desert button while the player is inside this zone. In the Home scene, entry
 * also hides the lay-down button group and calls TakeDoDesertUI(false), and exit restores both.
 * This keeps those controls and the desert button from being shown together.
 */
using UnityEngine;

public class TakeToDesertTrigger : MonoBehaviour
{

    private void OnTriggerEnter(Collider other)
    {
        if (RpgUtils.IsPlayer(other.gameObject))
        {
            if (Velnotia.LoadingSceneController.CurrentSceneName == "Home")
            {
                CanvasController.Instance.SetLayDownButtonGroup(false);
                CanvasController.Instance.TakeDoDesertUI(false);
            }
            CanvasController.Instance.SetTakeTodesertButton(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (RpgUtils.IsPlayer(other.gameObject))
        {
            if (Velnotia.LoadingSceneController.CurrentSceneName == "Home")
            {
                CanvasController.Instance.SetLayDownButtonGroup(true);
                CanvasController.Instance.TakeDoDesertUI(true);
            }
            CanvasController.Instance.SetTakeTodesertButton(false);
        }
    }
}
