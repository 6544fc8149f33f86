/*
 * Persistent singleton wrapping the Heyzap SDK. The first instance starts the SDK, registers
 * listeners for rewarded and interstitial ads and fetches the first rewarded video, while later
 * copies destroy themselves. Rewards are granted only from the rewarded listener. When a video
 * finishes it adds 100 coins and shows a success message; when the user quits early it shows a
 * failure message. It refetches after either outcome so the next show has an ad ready.
 */
using System;
using Heyzap;
using UnityEngine;

public class AdsController : MonoBehaviour
{
	private const string VIDEO_FAILED_KEY = "VideoResultFailKey";
	private const string VIDEO_SUCCESS_KEY = "VideoResultSuccessKey";
    public Action OnInterstitialLoaded;
    public Action OnRewardedVideoLoaded;

    public static AdsController Instance;
    private int timesOpenedStatsWindow = 0;

	void Awake(){
		// Keeps one instance across scene loads; a duplicate removes its whole GameObject before
		// touching the SDK.
		if(Instance != null && Instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
		
		Instance = this;
		
		HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);


		HZIncentivizedAd.AdDisplayListener incentivizedListener = delegate(string adState, string adTag)
		{
			if (adState.Equals("incentivized_result_complete")) {
				//some finished watching, prepare to reward user 
				RpgData.AddCoins(100);
				CanvasController.Instance.ShowInfoAboutEarnedMoney(true, VIDEO_SUCCESS_KEY);
					
				HZIncentivizedAd.Fetch();
			}
			
			if (adState.Equals("incentivized_result_incomplete")) {
				//user quited watching video
				CanvasController.Instance.ShowInfoAboutEarnedMoney(true, VIDEO_FAILED_KEY);
				
				HZIncentivizedAd.Fetch();
			}
		};	
		
		HZInterstitialAd.AdDisplayListener interstitialListener= delegate(string adState, string adTag)
		{
			// Subscribers are told when an interstitial becomes available; with none attached, the
			// state is ignored.
			if (adState.Equals("available") && OnInterstitialLoaded != null)
			{
				OnInterstitialLoaded();
			}

			if (adState.Equals("fetch_failed"))
			{
				//failed to fetch
			}
		};	


		HZInterstitialAd.SetDisplayListener (interstitialListener);
		HZIncentivizedAd.SetDisplayListener (incentivizedListener);

        DontDestroyOnLoad(this);

		// Only the rewarded video is fetched here; the SDK fetches interstitials by itself.
		HZIncentivizedAd.Fetch();
	}

	public void FetchRewarded()
	{
		HZIncentivizedAd.Fetch();
	}

	public void FetchInterstitial()
	{
		HZInterstitialAd.Fetch();
	}

	public void ShowAdsAndReward()
	{
		if (IsVideoAdsAvailable())
		{
			ShowVideoAds();
		}
		else
		{
			// No video is loaded, so the failure message is shown at once and a fetch is started
			// so a later attempt can succeed.
			CanvasController.Instance.ShowInfoAboutEarnedMoney(true, VIDEO_FAILED_KEY);

			HZIncentivizedAd.Fetch();
		}
	}

	public void ShowInterstitial()
	{	
		HZInterstitialAd.Show();
	}

    public void ShowVideoAds()
    {
		if (HZIncentivizedAd.IsAvailable())
		{
			HZIncentivizedAd.Show();
		}      
    }

    public bool IsVideoAdsAvailable()
    {
        return HZIncentivizedAd.IsAvailable();
    }

	public bool IsInterstitialAdsAvailable()
	{
		return HZInterstitialAd.IsAvailable();
	}
}
