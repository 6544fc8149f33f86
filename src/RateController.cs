using UnityEngine;

/// <summary>
/// Asks the player to rate the game.
/// </summary>
public class RateController : MonoBehaviour
{
    public static RateController Instance;

    public GameObject rateWindow;

    void Awake()
    {
        Instance = this;
    }

    public void TryRateGame()
    {
        rateWindow.SetActive(true);
        AnalyticsController.Instance.RateWindowShown();
    }
}
