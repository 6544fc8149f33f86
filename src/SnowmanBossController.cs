using System;
using UnityEngine;
using UnityEngine.UI;

public class SnowmanBossController : MonoBehaviour
{
    private const float CHECK_EVERY = 5F;

    public static SnowmanBossController I;
    public GameObject FirstTimeWindow;
    public GameObject[] snowmenPrefabs;

    public Transform[] spawnPoints;

    public DailyChestController chest;

    public GameObject timeLeftWindow;
    public Text hoursLabel;
    public Text minutesLabel;
    public GameObject questInProgresWindow;

    public GameObject rewardWindow;

    /// <summary>
    /// One day is 86,400,000 ms.
    /// </summary>
    long ONE_DAY_MILIS = (long)new TimeSpan(24, 0, 0).TotalMilliseconds;

    float _timePassed;

    bool _eventCompleted;

     static bool IsFirstTimeWinterEvent
    {
        get { return PlayerPrefs.GetInt("velnotia_winter_event_firstime", 1) == 1; }
        set { PlayerPrefs.SetInt("velnotia_winter_event_firstime", value ? 1 : 0); }
    }

    public static long CurrentTimeMilis()
    {
        // DateTime ticks are 100 ns each, so dividing by 10,000 gives milliseconds of local time.
        return DateTime.Now.Ticks / 10000;
    }


    void OnCompleteEvent()
    {
        _eventCompleted = true;
        chest.SetEventCompleted();
    }

    void StartEvent()
    {
        ClearMobData();
        SpawnBosses();
        _eventCompleted = false;
        chest._isOpened = false;
    }

	// Use this for initialization
	void Awake ()
	{
        I = this;
	    if (IsFirstTimeWinterEvent)
	    {
	        IsFirstTimeWinterEvent = false;
            FirstTimeWindow.SetActive(true);
	    }
	}

    void Update()
    {
        _timePassed += Time.deltaTime;

        // Time keeps accumulating while the event is open; the check only consumes it once
        // completed, e.g. 5.02 s becomes 0.02 s.
        if (_eventCompleted && _timePassed > CHECK_EVERY)
        {
            _timePassed -= CHECK_EVERY;
            if (TimeForEvent())
            {
                StartEvent();
            }
        }
    }

    public void ShowRewardWindow()
    {
        rewardWindow.SetActive(true);
    }

    public void ShowComeBackInWindow()
    {
        // Example: completed 20 hours ago gives 4 hours left, shown as hours 4 and minutes 0;
        // Hours is only the hours component of the span.
        long millisLeft = ONE_DAY_MILIS - (CurrentTimeMilis() - LastTimeCompleted);
        TimeSpan timeLeft = TimeSpan.FromMilliseconds(millisLeft);
        timeLeftWindow.SetActive(true);
        hoursLabel.text = timeLeft.Hours.ToString();
        minutesLabel.text = timeLeft.Minutes.ToString();
    }

    public void ShowQuestInProgressWindow()
    {
        questInProgresWindow.SetActive(true);
    }

	// Use this for initialization
	void Start ()
	{

	    _eventCompleted = EventCompleted();
	    if (!_eventCompleted )
	    {
	        SpawnBosses();
	    }
	    else if (_eventCompleted && TimeForEvent())
	    {
	        StartEvent();
	    }
	    else
	    {
	        chest.SetOpened();
	    }
	}

    void SpawnBosses()
    {
        for (int i =0; i< snowmenPrefabs.Length; i++)
        {
            GameObject boss = snowmenPrefabs[i];
            if (!IsMobKilled(boss))
            {
                GameObject go = Instantiate(boss);
                // Drops the "(Clone)" suffix Instantiate adds to the name.
                go.name = boss.name;
                // spawnPoints pairs with snowmenPrefabs by index, so it needs at least as many
                // entries.
                go.transform.position = spawnPoints[i].position;
            }
        }
    }

    public void RegisterMobDead(GameObject go)
    {
        SetMobKilled(go);
        // Completion is stamped by the death that leaves no boss alive.
        if (EventCompleted())
        {
            LastTimeCompleted = CurrentTimeMilis();
            OnCompleteEvent();
        }
    }

    void ClearMobData()
    {
        for (int i = 0; i < snowmenPrefabs.Length; i++)
        {
            ClearMobData(snowmenPrefabs[i]);
        }
    }

    public bool EventCompleted()
    {
        // With no prefabs this returns true.
        foreach (GameObject o in snowmenPrefabs)
        {
            if (!IsMobKilled(o))
            {
                return false;
            }
        }
        return true;
    }

    bool TimeForEvent()
    {
        // Strictly more than a day must pass; with no stored time the default 0 makes this true.
        return (CurrentTimeMilis() - LastTimeCompleted) > ONE_DAY_MILIS;
    }

    long LastTimeCompleted
    {
        set { PlayerPrefs.SetString("velnotia_snowevent_lasttime", value.ToString()); }
        get
        {
            string val = PlayerPrefs.GetString("velnotia_snowevent_lasttime", "0");
            return Convert.ToInt64(val);
        }
    }

    void SetMobKilled(GameObject g)
    {
        PlayerPrefs.SetInt(KeyForObj(g), 1);
    }

    void ClearMobData(GameObject go)
    {
        PlayerPrefs.SetInt(KeyForObj(go), 0);
    }

    bool IsMobKilled(GameObject go)
    {
        return PlayerPrefs.GetInt(KeyForObj(go), 0) == 1;
    }

    string KeyForObj(GameObject o)
    {
        // Kill flags are keyed by the name from the Stats component, so bosses sharing that name
        // share one flag.
        var mobName = o.GetComponent<Velnotia.SimEngine.Stats>().name;
        return "velnotia_mob_dead_" + mobName;
    }

    public void RewardXp()
    {
        const int xp = 700;
        RpgPlayerController.Instance.RPGSYS.IncXp(xp);
    }

    public void RewardCoins()
    {
        const int coins = 700;
        RpgData.AddCoins(coins);
    }
	
}
