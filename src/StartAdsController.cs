/*
 * Shows an interstitial each time this object is enabled, except on the game's first load; if no
 * ad is ready yet, it waits 2 seconds and then shows it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Heyzap;


public class StartAdsController : MonoBehaviour
{
	private bool _forseFetch;
	private Coroutine _coroutine;
	
	void OnEnable ()
	{
		if (!RpgData.IsFirstTimeLoadedGame) {
			if (AdsController.Instance.IsInterstitialAdsAvailable ()) {
				ShowAds ();
			} else {
				_forseFetch = true;
				//wait for loading first interstitial ads, set maxtime = 2 sec,
				_coroutine = StartCoroutine (ShowAdsWithDelay (2f));
			}
		}
	}

	void OnDisable(){
		if (_forseFetch) {
			
		}
		// Clears the first-load flag so only the first enable is skipped.
		RpgData.IsFirstTimeLoadedGame = false;
	}

	private IEnumerator ShowAdsWithDelay(float time){
		yield return new WaitForSeconds (time);
		ShowAds ();
	}

	private void ShowAds(){
		if (!RpgData.IsFirstTimeLoadedGame) {
			AdsController.Instance.ShowInterstitial();
		}
	}
}
