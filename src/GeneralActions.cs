/*
 * Collects entry points for UI buttons and events, most of them passing the request to a singleton
 * such as RpgPlayerController, CanvasController, CubesManager or AdsController, or to the RpgData
 * store. Potions add their amount in equal steps from a coroutine. Scene moves switch the fade on,
 * wait 1.5 seconds in a coroutine and then load the target scene. Instance is set in Awake so
 * other code can reach these actions without holding a reference.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static AnimalBehaviorTest;
using Velnotia;

public class GeneralActions : MonoBehaviour
{
	/// <summary>
	/// InputManager's pinch zoom also uses this as the lowest field of view it allows.
	/// </summary>
	public const int FAR = 60;
	private const int ORDER_NUMBER_OF_CUB_IN_MENU = 13;

	/// <summary>
	/// Assigned in Awake with no duplicate check, so the last instance to wake is the one other
	/// code reaches.
	/// </summary>
	public static GeneralActions Instance;
	public GameObject PlayerMenuGO;
	public GameObject SharedCubMenuGO;
	public Camera MainCamera;
	public OverlayStoreButtonsController Camera2Animals;

	/// <summary>
	/// IncPlayerAttack adds this and DecPlayerAttack subtracts it, so changing it between the two
	/// calls leaves attack shifted.
	/// </summary>
	public int attackIncAmount = 10;

	private bool adsSwitch = true;
	
	private void Awake()
	{
		Instance = this;
	}
	
	public void UseHealthPotion()
	{
		AudioManager.GetInstance().playSoundByKey("potion_drink");
		StartCoroutine(RestoreHealth(90, 3, 3.0f));
	}

	/// <summary>
	/// Uses integer division: 90 over 3 steps gives 30 per step, and 3 seconds over 3 steps gives a
	/// 1-second wait, so health rises at 0, 1 and 2 seconds. An amount such as 100 would lose its
	/// remainder and add only 99.
	/// </summary>
	IEnumerator RestoreHealth(int amount, int steps, float time)
	{
		var healthPerStep = amount / steps;
		var iterationTime = time / steps;
		for(var i = 0; i < steps; i++)
		{
			RpgPlayerController.Instance.LS.incHealth(healthPerStep);

			// There is no wait after the last step, so the coroutine ends as soon as the final
			// amount is added.
			if(i != steps-1)
				yield return new WaitForSeconds(iterationTime);
		}
	}
	
	public void UserManaPotion()
	{
		AudioManager.GetInstance().playSoundByKey("potion_drink");
		StartCoroutine(RestoreMana(30, 3, 3.0f));
	}
	
	/// <summary>
	/// Steps the same way as RestoreHealth: 30 mana over 3 steps adds 10 at 0, 1 and 2 seconds.
	/// </summary>
	IEnumerator RestoreMana(int amount, int steps, float time)
	{
		var manaPerStep = amount / steps;
		var iterationTime = time / steps;
		for(var i = 0; i < steps; i++)
		{
			RpgPlayerController.Instance.AddMana(manaPerStep);
			
			if(i != steps-1)
				yield return new WaitForSeconds(iterationTime);
		}
	}
	
	public void EnablePlayerSheild(bool state)
	{
		RpgPlayerController.Instance.EnableShield(state);
		// Damage is blocked exactly while the shield is on and allowed again when it is turned
		// off.
		RpgPlayerController.Instance.LS.IsAllowedToTakeDamage = !state;
	}
	
	public void PlayerJump()
	{
		// The current state is read first and handed to ExitFromJump, so the behavior leaves that
		// state before Jump runs.
		AnimalState oldState = RpgPlayerController.Instance.BEHAVIOR.State;
		RpgPlayerController.Instance.BEHAVIOR.ExitFromJump(oldState);
		
		RpgPlayerController.Instance.Jump();
	}
	
	public void IncPlayerAttack()
	{
		RpgPlayerController.Instance.STATS.attack += attackIncAmount;
		RpgPlayerController.Instance.SpawnIncAttackParticle();
	}
	
	public void DecPlayerAttack()
	{
		RpgPlayerController.Instance.STATS.attack -= attackIncAmount;
	}
	
	public void LootAtEnemy()
	{

	}
	
	public void PlayerAttack()
	{
		// As with jumping, the behavior exits its current state before the attack action starts.
		AnimalState oldState = RpgPlayerController.Instance.BEHAVIOR.State;
		RpgPlayerController.Instance.BEHAVIOR.ExitFromAttack(oldState);

		RpgPlayerController.Instance.AttackBtnAction();
	}
	
	public void PlayerAttack2()
	{
		AnimalState oldState = RpgPlayerController.Instance.BEHAVIOR.State;
		RpgPlayerController.Instance.BEHAVIOR.ExitFromAttack(oldState);
		
		RpgPlayerController.Instance.Attack2Action();
	}
	
	public void PlayerLayDown()
	{
		RpgPlayerController.Instance.LayDown();
	}
	
	public void PlayerRoar()
	{
		RpgPlayerController.Instance.Roar();
	}
	
	public void PlayerSleep()
	{
		RpgPlayerController.Instance.Sleep();
	}
	
	public void PlayerLayEat()
	{
		RpgPlayerController.Instance.Eat();
	}

	public void PlyerGrabTheVictim()
	{
		RpgPlayerController.Instance.GrabTheVictim();
	}

	public void BuyHomeElement()
	{
		BuyableObjectsController.Instance.BuyCurrentObject();
	}
	
	/// <summary>
	/// Called by TakeToDesertWithFamily after the hunting flag has been stored.
	/// </summary>
	void TakeToDesert()
	{
		// The fade is switched on at once, and the coroutine loads the scene 1.5 seconds later.
		CanvasController.Instance.SetFadeInOut(true);
		StartCoroutine(TakeToDesertCoroutine(1.5f));
	}
	
	public void TakeHome()
	{
		CanvasController.Instance.SetFadeInOut(true);
		StartCoroutine(TakeToHomeCoroutine(1.5f));
	}
	
	public void TakeToDesertFromWinter()
	{
		// The target is kept in CoreConfig.NextScene and read when the wait ends, so it has to
		// stay set until then.
		CoreConfig.NextScene = "desert_scene";
		CanvasController.Instance.SetFadeInOut(true);
		StartCoroutine(TakeToNextSceneIn(1.5f));
	}

	IEnumerator TakeToNextSceneIn(float time)
	{
		yield return new WaitForSeconds(time);
		Velnotia.LoadingSceneController.LoadScene(CoreConfig.NextScene);
	}
	
	public void TakeToWinter()
	{
		CanvasController.Instance.SetFadeInOut(true);
		StartCoroutine(WaitForWinter(1.5f));
	}
	
	public void TakeToDesertWithFamily(bool state)
	{
		// The flag is stored before the transition so that it is already set when the desert scene
		// loads.
		RpgData.IsHuntingWithFamily = state;
		TakeToDesert();
	}
	
	IEnumerator TakeToDesertCoroutine(float time)
	{
		yield return new WaitForSeconds(time);
		
		Velnotia.LoadingSceneController.LoadScene("desert_scene");
	}
	
	IEnumerator TakeToHomeCoroutine(float time)
	{
		yield return new WaitForSeconds(time);
		
		Velnotia.LoadingSceneController.LoadScene("Home");
	}
	
	IEnumerator WaitForWinter(float time)
	{
		yield return new WaitForSeconds(time);
		
		// Winter is reached through LoadSceneUI's play action rather than by loading a scene name.
		LoadSceneUI.Instance.PlayBtn();
	}
	
	/// <summary>
	/// Opening and closing share this path: the same flag drives the canvas, the cub and the
	/// manager, and only closing sends the cub to a new destination. ShowCubFeed and ShowCubTreat
	/// repeat the same steps with their own interaction kind.
	/// </summary>
	public void ShowCubInterection(bool state)
	{
		CanvasController.Instance.SetPreviewInteractionMode(state);

		// CurrentCub must be set; this line logs whether it is, just before it is used.
		Debug.Log("[GeneralAction] : " + (CubesManager.Instance.CurrentCub != null));
		CubesManager.Instance.CurrentCub.PlayWithCub(state, CubController.CubesInteraction.PLAY);
		CubesManager.Instance.InteractWithCurrentCub(state);
		if(!state)
		{
			CubesManager.Instance.ChangeDestination();
		}
	}
	
	public void ShowCubFeed(bool state)
	{
		CanvasController.Instance.SetPreviewFeedMode(state);

		CubesManager.Instance.CurrentCub.PlayWithCub(state, CubController.CubesInteraction.FEED);
		CubesManager.Instance.InteractWithCurrentCub(state);
		if(!state)
		{
			CubesManager.Instance.ChangeDestination();
		}
	}
	
	public void ShowCubTreat(bool state)
	{
		CanvasController.Instance.SetPreviewTreatmentMode(state);

		CubesManager.Instance.CurrentCub.PlayWithCub(state, CubController.CubesInteraction.TREAT);
		CubesManager.Instance.InteractWithCurrentCub(state);
		if(!state)
		{
			CubesManager.Instance.ChangeDestination();
		}
	}
	
	public void PreviewHomeElement()
	{
		// Opening hides the info button and ClosePreview shows it again, so the two calls have to
		// be paired.
		CanvasController.Instance.SetPreviewMode(true);
		CanvasController.Instance.SetInfoButton(false);
		BuyableObjectsController.Instance.PreviewCurrentObject();
	}
	
	public void ClosePreview()
	{
		CanvasController.Instance.SetInfoButton(true);
		CanvasController.Instance.SetPreviewMode(false);
		BuyableObjectsController.Instance.ClosePreview();
	}
	
	public void ShowInfoHomeElement()
	{
		BuyableObjectsController.Instance.ShowInfoCurrentObject();
	}
	
	public void RestartButtonAction()
	{
		RpgPlayerController.Instance.RestartGame();
	}
	
	public void GiveUserHealthPotion()
	{
		RpgData.HealthPotionAmount += 1;
		AudioManager.GetInstance().playSoundByKey("item_pick");
		CanvasController.Instance.SpawnInfoLabel("+1 Health Potion");
	}
	
	public void GiveUserManaPotion()
	{
		RpgData.ManaPotionAmount += 1;
		AudioManager.GetInstance().playSoundByKey("item_pick");
		CanvasController.Instance.SpawnInfoLabel("+1 Mana Potion");
	}
	
	public void GivePlayercoins(int amount)
	{
		RpgData.AddCoins(amount);
	}
	
	public void InfoNoMana()
	{
		CanvasController.Instance.ShowActionButtonActionHint("NotEnoughEnergyKey");
	}
	
	public void AddVitalityPoint()
	{
		RpgPlayerController.Instance.RPGSYS.IncHealthPts();
	}
	
	public void AddVIntelligencePoint()
	{
		RpgPlayerController.Instance.RPGSYS.IncManaPts();
	}
	
	public void AddStrengthPoint()
	{
		RpgPlayerController.Instance.RPGSYS.IncAttackPts();
	}
	
	public void ShowWatchVideoForMoney()
	{
		// The ad is counted in analytics before the null check, so it is recorded even when no
		// AdsController exists.
		AnalyticsController.Instance.UnityAdsShown();

		if(AdsController.Instance != null) 
		{
			AdsController.Instance.ShowAdsAndReward();
		}
	}
	
	public void ShowVideoAds()
	{
		// Players who bought with real money never get video ads; ShowAds makes the same check for
		// interstitials.
		if(RpgData.IsBuyForRealMoney) {
			return;
		}

		if(AdsController.Instance != null) 
		{
			AdsController.Instance.ShowVideoAds();
		}
	}
	
	public void SetRuningStateToOpposite()
	{
		RpgPlayerController.Instance.RPGSYS.IsRunning = !RpgPlayerController.Instance.RPGSYS.IsRunning;
	}
	
	public void ShowActionHint(string msg)
	{
		if(!string.IsNullOrEmpty(msg)) {
			CanvasController.Instance.ShowActionButtonActionHint(msg);
		}
	}
	
	public void CompleteDrinkWater()
	{
		RpgPlayerController.Instance.DrinkWater();
		RpgPlayerController.Instance.EndEat();
		CanvasController.Instance.SetDrinkWaterButton(false);
	}
	
	public void CompleteEatEnemy()
	{
		RpgPlayerController.Instance.PetsIdle();
		RpgPlayerController.Instance.EatEnemy();
		RpgPlayerController.Instance.EndEat();
		CanvasController.Instance.SetEatButton(false);
		AnalyticsController.Instance.EatPrey();
	}
	
	public void HealCurrentCub()
	{
		CubSystem.HealCurrentCub();
	}

	public void ShowAds() 
	{
		Debug.Log("[GeneralActions] : ShowAds");
		if(RpgData.IsBuyForRealMoney) {
			return;
		}

		if(AdsController.Instance != null) 
		{
			AdsController.Instance.ShowInterstitial();
		}
	}

	public void ShowInterstitialAdsOnSecondTime() 
	{
		ShowAds();

		adsSwitch = !adsSwitch;
	}

	public void SwitchCameraMode()
	{
		RpgData.IsCameraFixed = !RpgData.IsCameraFixed;
	}
	
	public void SetCameraModeFixed(bool state)
	{
		RpgData.IsCameraFixed = state;
	}

	/// <summary>
	/// The id is written into the shared menu's CubIdHolder before the overlay at
	/// ORDER_NUMBER_OF_CUB_IN_MENU is selected.
	/// </summary>
	public void ShowCubInViewWindow(int memberId)
	{
		Camera2Animals.gameObject.SetActive(true);
		SharedCubMenuGO.GetComponent<CubIdHolder>().Id = memberId.ToString();
		Camera2Animals.SetActiveOverlay(ORDER_NUMBER_OF_CUB_IN_MENU);
	}

	public void SkinManagerSetPlayer()
	{
		// Points SkinManager at the skin changer on the in-game player and the one on the menu
		// model, so both objects need a PlayerSkinChanger.
		SkinManager.Instance.GameSkinChanger = RpgPlayerController.Instance.gameObject.GetComponent<PlayerSkinChanger> ();
		SkinManager.Instance.MenuSkinChanger = PlayerMenuGO.GetComponent<PlayerSkinChanger> ();
	}

	void SetCameraFarDistance(int distance)
	{
		MainCamera.farClipPlane = distance;
	}

	public void SetShopState(bool state)
	{
		// The click plays on both open and close, but only opening is reported to analytics.
		AudioManager.GetInstance().playSoundByKey("click");

		if(state)
		{
			CanvasController.Instance.OpenShop();

			AnalyticsController.Instance.ShopOpen();
		}
		else
		{
			CanvasController.Instance.CloseShop();	
		}
	}
}
