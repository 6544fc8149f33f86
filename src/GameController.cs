using System;
using UnityEngine;

/// <summary>
/// Restarts the level, offers a video first when asked, and tells the player when the game pauses
/// and resumes.
/// </summary>
public class GameController : MonoBehaviour
{
	public static GameController Instance;

	public Action OnPaused;

	public Action OnResumed;

	/// <summary>
	/// Offers a video before the restart; its buttons call GeneralActions.
	/// </summary>
	public GameObject watchVideoWindow;

	void Awake()
	{
		Instance = this;
	}

	void OnApplicationPause(bool pauseStatus)
	{
		Action handler = pauseStatus ? OnPaused : OnResumed;
		if(handler != null)
		{
			handler();
		}
	}

	public void RestartGame()
	{
		Velnotia.LoadingSceneController.RestartCurrent();
	}

	public void RestartGameAndAskForAdsWatching()
	{
		watchVideoWindow.SetActive(true);
	}
}
