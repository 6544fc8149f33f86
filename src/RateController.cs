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

    /// <summary>
    /// The window's rate button: no more prompts.
    /// </summary>
    public void Rate()
    {
        RpgData.IsRated = true;
        AnalyticsController.Instance.RateGame();
        rateWindow.SetActive(false);
    }

    /// <summary>
    /// The window's later button: the prompt comes again.
    /// </summary>
    public void Later()
    {
        AnalyticsController.Instance.DontRateGame();
        rateWindow.SetActive(false);
    }
}
