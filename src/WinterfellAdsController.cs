/*
 * Requests one interstitial at scene start when the ads singleton is present.
 */
using UnityEngine;
using UnityEngine.UI;
using Heyzap;


public class WinterfellAdsController : MonoBehaviour {


	void Start () 
	{
		ShowAds();
	}

	void ShowAds()
	{
		if (AdsController.Instance != null)
		{
			AdsController.Instance.ShowInterstitial();
		}
	}
}
