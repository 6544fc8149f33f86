/*
 * Gate to a scene load that requires player level 10 or higher: a qualifying player who enters
 * gets the load window, and anyone else sees a level-required notice.
 */
using UnityEngine;

public class TakeToWinterTrigger : MonoBehaviour {


    private const int MIN_LEVEL = 10;
    private int _neededLevel;

    private void Awake()
    {
        _neededLevel = MIN_LEVEL;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (RpgUtils.IsPlayer(other.gameObject))
        {
            if (RpgPlayerController.Instance.RPGSYS.CurrentLevel >= _neededLevel)
            {
                LoadSceneUI.Instance.OpenLoadWindow();
            }
            else
            {
                CanvasController.Instance.SetTakeToLevelRequired(true);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (RpgUtils.IsPlayer(other.gameObject))
        {
            // The level is tested again on exit so the element that entry showed is the one
            // hidden, provided the level did not change while the player was inside.
            if (RpgPlayerController.Instance.RPGSYS.CurrentLevel >= _neededLevel)
            {
                LoadSceneUI.Instance.HideLoadWindow();
            }
            else
            {
                CanvasController.Instance.SetTakeToLevelRequired(false);
            }
        }
    }
}
