/*
 * Offers the drink-water action while the player is in this water zone: in the Home scene only
 * once Laguna has been bought, and elsewhere always. Showing hides the Home lay-down group, shows
 * the drink button unless the player is grabbing, and hooks GeneralActions.CompleteDrinkWater to
 * the scene's EatButtonController. Hiding undoes each of these steps.
 */
using UnityEngine;
using Velnotia.Notifications;
using UnityEngine.UI;
public class WatterTrigger : MonoBehaviour
{

    private EatButtonController _eatButtonController;
    public bool isHomeLocation;
    private void OnTriggerEnter(Collider other)
    {
        if (RpgUtils.IsPlayer(other.gameObject))
        {
            if (Velnotia.LoadingSceneController.CurrentSceneName == "Home")
            {
                if (RpgData.Laguna)
                {
                    ShowDrinkWater();
                }
            }
            else
            {
                ShowDrinkWater();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (RpgUtils.IsPlayer(other.gameObject))
        {
            if (Velnotia.LoadingSceneController.CurrentSceneName == "Home")
            {
                if (RpgData.Laguna)
                {
                    HideDrinkWater();
                }
            }
            else
            {
                HideDrinkWater();
            }
        }
    }

    private void HideDrinkWater()
    {
        if (Velnotia.LoadingSceneController.CurrentSceneName == "Home")
        {
            CanvasController.Instance.SetLayDownButtonGroup(true);
        }
        // While the player is grabbing, the drink button is left as it is, both on entry and on
        // exit.
        if (!RpgPlayerController.Instance.IsGrabbing)
        {
            CanvasController.Instance.SetDrinkWaterButton(false);
        }
        if (_eatButtonController!=null)
        {
            // Unhooks from the controller found on entry, keeping the handler count balanced
            // across repeated visits.
            _eatButtonController.OnEatCompleted -= GeneralActions.Instance.CompleteDrinkWater;
        }
    }

    private void ShowDrinkWater()
    {
        if (Velnotia.LoadingSceneController.CurrentSceneName == "Home")
        {
            CanvasController.Instance.SetLayDownButtonGroup(false);
        }
        if (!RpgPlayerController.Instance.IsGrabbing)
        {
            CanvasController.Instance.SetDrinkWaterButton(true);
        }
        // Looked up on every entry, and stored so the exit can unhook from the same controller.
        _eatButtonController = FindObjectOfType<EatButtonController>();
        if (_eatButtonController != null)
        {
            _eatButtonController.OnEatCompleted += GeneralActions.Instance.CompleteDrinkWater;
        }
    }
}
