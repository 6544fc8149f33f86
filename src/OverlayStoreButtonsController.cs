using UnityEngine;

/// <summary>
/// Keeps one overlay of its list shown at a time.
/// </summary>
public class OverlayStoreButtonsController : MonoBehaviour
{
    public GameObject[] overlays;

    public void SetActiveOverlay(int index)
    {
        for (int i = 0; i < overlays.Length; i++)
        {
            overlays[i].SetActive(i == index);
        }
    }
}
