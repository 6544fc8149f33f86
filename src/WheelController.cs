/*
 * Drives the fortune wheel screen: a spin uses a free spin if any remain, otherwise costs
 * SpinPrice coins, otherwise opens a buy-coins offer. Free spins, the last free-spin time and the
 * total spin count persist in PlayerPrefs; on Start, more than eight minutes since that time adds
 * FreeSpinReward spins. The wheel's OnSpinOver callback re-enables the button and pays the
 * sector's value from sectorWins. OnEnable and OnDisable pair the event subscriptions.
 */
using System;
using System.Collections;
using System.Net.Security;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class WheelController : MonoBehaviour
{

    const string FreeSpinCounterKey = "velnotia_free_spins";
    const string LastFreeSpinTimeKey = "velnotia_spin_last_time";
    const string GameCountKey = "velnotia_spin_count";

    const int SpinPrice = 100;
    const int LuckySpins = 4;

    const int SHOW_ADS_EACH = 5;


    TimeSpan FreeSpinRefillInterval = new TimeSpan(0, 8, 0);
    const int FreeSpinReward = 3;

    public Color enoughFundsColor;
    public Color lackingFundsColor;
    public Button spinButton;
    public Text priceLabel;

    public Text balanceLabel;

    public Text winCoinsLabel;
    public Text freeSpinCounterLabel;


    /// <summary>
    /// Reference to the wheel manager, to tur'n it and get the reward
    /// </summary>
    public FortuneWheelManager Wheel;

    public SpinningWheelController controller;


    /// <summary>
    /// Window that shows up when you have no spins and no free spins
    /// </summary>
    public GameObject NoFreeSpinsWindow;
    public GameObject moreCoinsOfferWindow;

    /// <summary>
    /// Static, so the offer opens at most once per application session, across instances and scene
    /// loads.
    /// </summary>
    static bool OfferWindowOpened;

    //The victory labels
    public int[] sectorWins;
    public Text[] sectorLabels;

    bool _freeSpinsEnded;

    // Use this for initialization
    void Start()
    {
        

        // On mismatch Start returns early, which also skips the free-spin refill.
        if (sectorLabels.Length != sectorWins.Length)
        {
            Debug.LogError("Label length and sectors must be equal");
            return;
        }
        for (int i = 0; i < sectorLabels.Length; i++)
        {
            sectorLabels[i].text = sectorWins[i].ToString();
        }
        // Example: last time 10 minutes ago with 2 spins left gives 5 spins, and the timer
        // restarts from now.
        if (CurrentTimeMilis() - LastSpinTimeMilis > FreeSpinRefillInterval.TotalMilliseconds)
        {
            LastSpinTimeMilis = CurrentTimeMilis();
            FreeSpinCount += FreeSpinReward;
        }
    }

    void OnEnable()
    {
        UpdateFundsLabel();
        Wheel.OnSpinOver += OnSpinOver;
        RpgData.OnBalanceChanged += UpdateFundsLabel;
    }

    void OnDisable()
    {
        Wheel.OnSpinOver -= OnSpinOver;
        RpgData.OnBalanceChanged -= UpdateFundsLabel;
    }

    void OnApplicationQuit()
    {
        // Disabling every active behaviour runs their OnDisable, so this and other scripts drop
        // their event handlers at quit.
        var allBehs = FindObjectsOfType<MonoBehaviour>();
        foreach (var behaviour in allBehs)
        {
            behaviour.enabled = false;
        }

    }


	public void Spin(){
        
        if (FreeSpinCount > 0){ //If we still have free spins
            FreeSpinCount--;
            // The last free spin stamps the refill timer and flags that the no-free-spins window
            // should follow this spin.
            if (FreeSpinCount == 0)
            {
                _freeSpinsEnded = true;
                LastSpinTimeMilis = CurrentTimeMilis();
            }
            UpdateSpinsCountLabel();
            AnalyticsController.Instance.TrackFreeSpin();
            SpinInternal();
        }
		else if (HasMoney()){ //If no free spins but we have money
		    priceLabel.color = enoughFundsColor;

		    RpgData.ReduceCoins(SpinPrice); //Take the spin price from the balance
            // GeneralSpinCount counts all spins, free ones included, so only paid spins among the
            // first four overall get a forced sector; Random.Range(4, 8) picks 4 to 7, excluding
            // 8.
            if (GeneralSpinCount < LuckySpins)
            {
                int sectorNum = Random.Range(4, 8);
                SpinInternal(sectorNum);
            }
            else
            {
                SpinInternal();
            }
            AnalyticsController.Instance.TrackPaidSpin();
		}
        else
		{ //If no free spins and no money, show offer to buy coins
		    priceLabel.color = lackingFundsColor;
		    if (!OfferWindowOpened)
		    {
		        OfferWindowOpened = true;
		        moreCoinsOfferWindow.SetActive(true);
		    }
		}
        // Runs after the counter changes so the label switches from "Free" to the price once spins
        // run out.
        CheckPriceLabel();
	}

    void SpinInternal(int index = -1)
    {
        // An index of -1, the default, is passed unchanged to TurnWheel.
        Wheel.TurnWheel(index);
        // Locked until OnSpinOver re-enables it, so the button cannot start another spin
        // meanwhile.
        spinButton.interactable = false;
        controller.StartSpinning();
        GeneralSpinCount++;
    }

    public void OpenWheelWindow()
    {
        Wheel.gameObject.SetActive(true);
        UpdateSpinsCountLabel();
        CheckPriceLabel();
        if (HasMoney())
        {
            priceLabel.color = enoughFundsColor;
        }
        else
        {
            priceLabel.color = lackingFundsColor;
        }
    }

    void CheckPriceLabel()
    {
        if (FreeSpinCount > 0)
        {
            priceLabel.text = "Free";
        }
        else
        {
            priceLabel.text = SpinPrice.ToString();
        }
    }

    void OnSpinOver(int sector)
    {
        spinButton.interactable = true;
        GiveReward(sector);
	    if (_freeSpinsEnded)
	    {
	        _freeSpinsEnded = false;
	        StartCoroutine(ShowFreeSpinTimeWindow());
	    }
    }


    IEnumerator ShowFreeSpinTimeWindow()
    {
        yield return new WaitForSeconds(1);
        NoFreeSpinsWindow.SetActive(true);
    }

    /// <summary>
    /// Gives the reward to the user based on its win sector
    /// </summary>
    /// <param name="sector"></param>
    void GiveReward(int sector)
    {
        // Sector numbers are 1-based: sector 3 pays sectorWins[2].
        int i = sector - 1;

        int reward = sectorWins[i];
        winCoinsLabel.text = reward.ToString();
        RpgData.AddCoins(reward);
    }

    /// <summary>
    /// Check if we have enough to spin
    /// </summary>
    /// <returns></returns>
    bool HasMoney()
    {
        // Exactly SpinPrice coins, 100, is enough.
        return RpgData.CoinsAmount >= SpinPrice;
    }
    /// <summary>
    /// Aktualizacja napisu typu "Mam 10 monet"
    /// </summary>
    void UpdateFundsLabel()
    {
        // Also subscribed to RpgData.OnBalanceChanged while enabled.
        balanceLabel.text = RpgData.CoinsAmount.ToString();
    }

    void UpdateSpinsCountLabel()
    {
        freeSpinCounterLabel.text = FreeSpinCount.ToString();
    }

    public static int FreeSpinCount
    {
        // Unset, it defaults to FreeSpinReward, so a new player starts with 3 free spins.
        get { return PlayerPrefs.GetInt(FreeSpinCounterKey, FreeSpinReward); }
        set { PlayerPrefs.SetInt(FreeSpinCounterKey, value); }
    }


    long LastSpinTimeMilis
    {
        get
        {
            // When unset the default is the current time, so a first Start never adds the refill.
            return Convert.ToInt64(PlayerPrefs.GetString(LastFreeSpinTimeKey, Velnotia.TimelineUtils.CurrentTimeMilis().ToString()));
        }
        set { PlayerPrefs.SetString(LastFreeSpinTimeKey, value.ToString()); }
    }

    int GeneralSpinCount
    {
        get { return PlayerPrefs.GetInt(GameCountKey, 0); }
        set { PlayerPrefs.SetInt(GameCountKey, value); }
    }

    long CurrentTimeMilis()
    {
        return Velnotia.TimelineUtils.CurrentTimeMilis();
    }


    public void OpenShop()
    {
        GeneralActions.Instance.SetShopState(true);
    }
}
