/*
 * Keeps every cub's needs and growth as CubData records in static collections backed by
 * PlayerPrefs, and advances them with time. CubDatabase loads all records on first use and creates
 * a persistent CubDbSaver that calls UpdateTimers about every two seconds. Each stat has a level
 * and a timestamp: actions push the timestamp forward as a grace period, and UpdateTimers changes
 * a level only once the current time has passed its timestamp. Timeline helpers then turn the stat
 * history into growth, and every change is announced on OnCubStatUpdate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Velnotia;

public class CubData
{
  // Unique ID of cub
  public int id;
  public string cubName;
  
  // Hunger level in range [0.0 .. 1.0] and timer when it starts maxing out
  public float hungerLevel;
  // Milliseconds since programm start (TimestampMilis)
  public long hungerTime;

  // Joy level in range [0.0 .. 1.0] and timer when it starts maxing out  
  public float joyLevel;
  // Milliseconds since programm start (TimestampMilis)
  public long joyTime;

  // Healt level in range [0.0 .. 1.0] and timer when it starts maxing out
  public float health;
  // Milliseconds since programm start (TimestampMilis)
  public long healTime;

  // How much has cub grown in range [0.0 .. 1.0]
  // (OPTIMIZATION) In case max progress is reached (1.0), no progress calculations are required
  public float progress;
  // Milliseconds since programm start (TimestampMilis)
  public long lastTime;

  /// <summary>
  /// CubData holds only value fields and a string, so this copy is independent; UpdateTimers keeps
  /// it as a snapshot taken before the update.
  /// </summary>
  public CubData ShallowCopy()
  {
    return (CubData)this.MemberwiseClone();
  }
}

public class CubDatabase
{
  /// <summary>
  /// LoadCubs and AddCub add entries; RemoveCub only edits cubIds, so removed records stay here for
  /// the session.
  /// </summary>
  public static Dictionary<int, CubData> cubData = new Dictionary<int, CubData>();
  /// <summary>
  /// Kept in the order stored in PlayerPrefs as a string of "id;" pieces.
  /// </summary>
  public static List<int> cubIds;

  private static readonly string CubCounterKey = "velnotia_cub_counter";

  // Cub counter for auto-incrementation of Cub IDs.
  // Initialized with 0 and automatically incremented in AddCub method
  public static int CubCounter 
  { 
    // GetInt returns 0 when the key is absent, so the first cub gets ID 0. The setter persists the
    // value at once, so IDs are not reused after a removal.
    get
    {
      return PlayerPrefs.GetInt(CubCounterKey);
    }
    set
    {
      PlayerPrefs.SetInt(CubCounterKey, value);
    }
  }

  /// <summary>
  /// cubIds must be filled before LoadCubs iterates it. This runs on the first access to any
  /// CubDatabase static member.
  /// </summary>
  static CubDatabase()
  {
    CubDatabase.cubIds = GetCubIds();
    LoadCubs();
    CreateDbSaver();
  }

  /// <summary>
  /// DontDestroyOnLoad keeps the saver alive across scene loads, so timer ticks and saves go on.
  /// </summary>
  private static void CreateDbSaver()
  {
    GameObject cubDbSaverGo = new GameObject();
    cubDbSaverGo.AddComponent<CubDbSaver>();
    cubDbSaverGo.name = "CubDbSaver";
    GameObject.DontDestroyOnLoad(cubDbSaverGo);
  }

  /// <summary>
  /// Dictionary.Add throws if the stored ID list holds the same ID twice.
  /// </summary>
  private static void LoadCubs()
  {
    for (int i = 0; i < cubIds.Count; i++)
    {
      int cubId = cubIds[i];
      CubData data = GetCubDataInternal(cubId);
      cubData.Add(cubId, data);
    }
  }

  // Load ID list of Cub stored at device
  private static List<int> GetCubIds()
  {
    List<int> cubIds = new List<int>();
    string savedIds = PlayerPrefs.GetString("velnotia_cub_ids");
    string[] splitIds = savedIds.Split(';');
    for (int i = 0; i < splitIds.Length - 1; i++)
    {
      int parsedID = System.Convert.ToInt32(splitIds[i]);
      cubIds.Add(parsedID);
    }
    return cubIds;
  }

  /// <summary>
  /// The counter is read and then advanced, so each call gets a fresh ID. Only the ID list is
  /// persisted here; the name and stats reach PlayerPrefs on the next SaveCub or Save.
  /// </summary>
  public static CubData AddCub(string name)
  {
    int currId = CubCounter;
    CubCounter++;
    AddCubId(currId);
    CubData newData = GetCubDataInternal(currId);
    newData.cubName = name;
    cubData.Add(currId, newData);
    return newData;
  }

  /// <summary>
  /// Rewrites the whole ID string; the cub's per-stat keys are left in PlayerPrefs.
  /// </summary>
  public static void RemoveCub(int cubId)
  {
    cubIds.Remove(cubId);
    SaveIds();
  }

  /// <summary>
  /// Appends in the same "id;" form that GetCubIds parses.
  /// </summary>
  private static void AddCubId(int id)
  {
    cubIds.Add(id);
    string idsStr = PlayerPrefs.GetString("velnotia_cub_ids");
    idsStr += id.ToString() + ";";
    PlayerPrefs.SetString("velnotia_cub_ids", idsStr);
  }

  private static void SaveIds()
  {
    string idsStr = string.Empty;
    for (int i = 0; i < cubIds.Count; i++)
    {
      idsStr += cubIds[i].ToString() + ";";
    }
    PlayerPrefs.SetString("velnotia_cub_ids", idsStr);
  }

  // Load Cub data stored at device
  private static CubData GetCubDataInternal(int cubId)
  {
    CubData data = new CubData();
    data.id = cubId;

    long currTime = TimelineUtils.CurrentTimeMilis();

    string memberIdStr = cubId.ToString();

    string nameKey = "velnotia_name" + memberIdStr;
    data.cubName = PlayerPrefs.GetString(nameKey);

    string hungerKey = "velnotia_hunger" + memberIdStr;
    float hunger = PlayerPrefs.GetFloat(hungerKey, 0.5f);
    data.hungerLevel = hunger;
    string hungerTimeKey = "velnotia_hunger_timer" + memberIdStr;
    string hungerTimeStr = PlayerPrefs.GetString(hungerTimeKey, currTime.ToString());
    data.hungerTime = Convert.ToInt64(hungerTimeStr);

    string joyKey = "velnotia_joy" + memberIdStr;
    float joy = PlayerPrefs.GetFloat(joyKey, 0.5f);
    data.joyLevel = joy;
    string joyTimeKey = "velnotia_joy_timer" + memberIdStr;
    string joyTimeStr = PlayerPrefs.GetString(joyTimeKey, currTime.ToString());
    data.joyTime = Convert.ToInt64(joyTimeStr);

    string healthKey = "velnotia_health" + memberIdStr;
    float health = PlayerPrefs.GetFloat(healthKey, 1f);
    data.health = health;
    string healthTimerKey = "velnotia_health_timer" + memberIdStr;
    string healthTimerStr = PlayerPrefs.GetString(healthTimerKey, currTime.ToString());
    data.healTime = Convert.ToInt64(healthTimerStr);

    string progressKey = "velnotia_progress" + memberIdStr;
    float progress = PlayerPrefs.GetFloat(progressKey, 0f);
    data.progress = progress;
    string progressTimerKey = "velnotia_progress_timer" + memberIdStr;
    string progressTimerStr = PlayerPrefs.GetString(progressTimerKey, currTime.ToString());
    data.lastTime = Convert.ToInt64(progressTimerStr);

    return data;
  }

  // Save Cub with specified ID
  public static void SaveCub(int cubId)
  {
    CubData data = cubData[cubId];
    SaveCub(data);
  }

  /// <summary>
  /// Levels are clamped to [0, 1] when written. Progress is written as it is, since UpdateTimers
  /// already caps it at 1.
  /// </summary>
  public static void SaveCub(CubData data)
  {
    string memberIdStr = data.id.ToString();

    string nameKey = "velnotia_name" + memberIdStr;
    PlayerPrefs.SetString(nameKey, data.cubName);

    string hungerKey = "velnotia_hunger" + memberIdStr;
    PlayerPrefs.SetFloat(hungerKey, Mathf.Clamp01(data.hungerLevel));
    string hungerTimerKey = "velnotia_hunger_timer" + memberIdStr;
    PlayerPrefs.SetString(hungerTimerKey, data.hungerTime.ToString());

    string joyKey = "velnotia_joy" + memberIdStr;
    PlayerPrefs.SetFloat(joyKey, Mathf.Clamp01(data.joyLevel));
    string joyTimerKey = "velnotia_joy_timer" + memberIdStr;
    PlayerPrefs.SetString(joyTimerKey, data.joyTime.ToString());

    string healthKey = "velnotia_health" + memberIdStr;
    PlayerPrefs.SetFloat(healthKey, Mathf.Clamp01(data.health));
    string healthTimerKey = "velnotia_health_timer" + memberIdStr;
    PlayerPrefs.SetString(healthTimerKey, data.healTime.ToString());

    string progressKey = "velnotia_progress" + memberIdStr;
    PlayerPrefs.SetFloat(progressKey, data.progress);
    string progressTimerKey = "velnotia_progress_timer" + memberIdStr;
    PlayerPrefs.SetString(progressTimerKey, data.lastTime.ToString());
  }

  // Save all cubs
  public static void Save()
  {
    for (int i = 0; i < cubIds.Count; i++)
    {
      int cubId = cubIds[i];
      SaveCub(cubId);
    }
  }

  /// <summary>
  /// Empty on purpose in effect: calling it forces the static constructor to run, as CubSystem's
  /// constructor does.
  /// </summary>
  public static void Init()
  {

  }
}

public class CubConfig
{
  public static readonly float FeedAmount = 0.333f;
  /// <summary>
  /// Caps the hunger grace period at 12 min = 720000 ms. Each feeding adds (long)(720000 * 0.333f)
  /// = 239760 ms, about 4 minutes.
  /// </summary>
  public static readonly long MaxHungerTimeMilis = (long)(new TimeSpan(0, 12, 0).TotalMilliseconds);
  /// <summary>
  /// 1/480 per second, so hunger rises from 0 to 1 in 8 minutes.
  /// </summary>
  public static readonly float HungerSpeedPerSecond = 1f / (float)(new TimeSpan(0, 8, 0).TotalSeconds);

  public static readonly float JoyAmount = 0.2f;
  /// <summary>
  /// Cap of 600000 ms; one play session adds 120000 ms, and joy falls from 1 to 0 in 6 minutes.
  /// </summary>
  public static readonly long MaxJoyTimeMilis = (long)(new TimeSpan(0, 10, 0).TotalMilliseconds);
  public static readonly float JoySpeedPerSecond = 1f / (float)(new TimeSpan(0, 6, 0).TotalSeconds);

  public static readonly float HealAmount = 0.3f;
  /// <summary>
  /// Health falls from 1 to 0 in 9 minutes; one heal adds (long)(420000 * 0.3f) = 126000 ms of
  /// grace, capped at 420000 ms.
  /// </summary>
  public static readonly float HealthSpeedPerSecond = 1f / (float)(new TimeSpan(0, 9, 0).TotalSeconds);
  public static readonly long MaxHealTimeMilis = (long)(new TimeSpan(0, 7, 0).TotalMilliseconds);

  /// <summary>
  /// Base growth rate of 1/18000 per second, five hours from 0 to 1; GetProgressChange weighs it
  /// against the stat timelines.
  /// </summary>
  public static readonly float ProgressSpeedPerSecond = 1f / (float)(new TimeSpan(5, 0, 0).TotalSeconds);
}

public class CubSystem
{
  public static Action<CubData> OnCubAdded;
  public static Action OnCubReleased;

  /// <summary>
  /// Target of the *CurrentCub methods; it is set separately from CubesManager.CurrentCubId.
  /// </summary>
  public static int CurrentCubId;

  public static Action<CubData, TimerType> OnCubStatUpdate;

  /// <summary>
  /// Forces the database to load, then applies the time elapsed since the stored timestamps.
  /// </summary>
  static CubSystem()
  {
    CubDatabase.Init();
    RecalculateStats();
  }

  public static void Init()
  {

  }

  /// <summary>
  /// Returns the live record, so edits go straight into the database; an unknown ID throws
  /// KeyNotFoundException.
  /// </summary>
  public static CubData GetCubeById(int id)
  {
    return CubDatabase.cubData[id];
  }

  public static int[] GetCubIds()
  {
    return CubDatabase.cubIds.ToArray();
  }

  public static void AddCub(string cubName)
  {
    CubData data = CubDatabase.AddCub(cubName);
    if (OnCubAdded != null)
    {
      OnCubAdded(data);
    }
  }

  public static void ReleaseCub(int memberId)
  {
    CubDatabase.RemoveCub(memberId);
    RpgData.TotalCubsReleased++;
    if (OnCubReleased != null)
    {
      OnCubReleased();
    }
  }

  public static void ReleaseCurrentCub()
  {
    CubDatabase.RemoveCub(CurrentCubId);
    RpgData.TotalCubsReleased++;
    if (OnCubReleased != null)
    {
      OnCubReleased();
    }      
  }

  #region Feed Cub

  /// <summary>
  /// Lowers hunger by 0.333, clamped to 0. With grace left, the new grace is the remaining time
  /// plus 239760 ms, capped at 720000: 300000 left gives 539760, while 600000 left gives 720000.
  /// With no grace left, it starts 239760 ms from now. The record is then saved and TIMER_HUNGER
  /// fires.
  /// </summary>
  public static void FeedCub(int cubId)
  {
    long currTime = TimelineUtils.CurrentTimeMilis();
    CubData data = GetCubeById(cubId);

    data.hungerLevel = Mathf.Clamp01(data.hungerLevel - CubConfig.FeedAmount);
    long diffTime = (long)(CubConfig.MaxHungerTimeMilis * CubConfig.FeedAmount);
    if (data.hungerTime > currTime)
    {
      long updatedTime = data.hungerTime - currTime + diffTime;
      if (updatedTime > CubConfig.MaxHungerTimeMilis)
      {
        updatedTime = CubConfig.MaxHungerTimeMilis;
      }
      data.hungerTime = currTime + updatedTime;
    }
    else
    {
      data.hungerTime = currTime + diffTime;
    }

    CubDatabase.SaveCub(data);
    CubStatsUpdateCallback(data, TimerType.TIMER_HUNGER);
  }

  #endregion

  #region Play with cubs

  /// <summary>
  /// Same pattern for joy: the level rises by 0.2, and grace grows by 120000 ms up to 600000.
  /// </summary>
  public static void PlayWithCub(int cubId)
  {
    long currTime = TimelineUtils.CurrentTimeMilis();
    CubData data = GetCubeById(cubId);

    data.joyLevel = Mathf.Clamp01(data.joyLevel + CubConfig.JoyAmount);
    long diffTime = (long)(CubConfig.MaxJoyTimeMilis * CubConfig.JoyAmount);
    if (data.joyTime > currTime)
    {
      long updatedTime = data.joyTime - currTime + diffTime;
      if (updatedTime > CubConfig.MaxJoyTimeMilis)
      {
        updatedTime = CubConfig.MaxJoyTimeMilis;
      }
      data.joyTime = currTime + updatedTime;
    }
    else
    {
      data.joyTime = currTime + diffTime;
    }

    CubDatabase.SaveCub(data);
    CubStatsUpdateCallback(data, TimerType.TIMER_JOY);
  }

  #endregion

  #region Heal Cub

  /// <summary>
  /// Same pattern for health: the level rises by 0.3, and grace grows by 126000 ms up to 420000.
  /// </summary>
  public static void HealeeCub(int cubId)
  {
    long currTime = TimelineUtils.CurrentTimeMilis();
    CubData data = GetCubeById(cubId);

    data.health = Mathf.Clamp01(data.health + CubConfig.HealAmount);
    long diffTime = (long)(CubConfig.MaxHealTimeMilis * CubConfig.HealAmount);
    if (data.healTime > currTime)
    {
      long updatedTime = data.healTime - currTime + diffTime;
      if (updatedTime > CubConfig.MaxHealTimeMilis)
      {
        updatedTime = CubConfig.MaxHealTimeMilis;
      }
      data.healTime = currTime + updatedTime;
    }
    else
    {
      data.healTime = currTime + diffTime;
    }

    CubDatabase.SaveCub(data);
    CubStatsUpdateCallback(data, TimerType.TIMER_HEALTH);
  }

  public static void HealCub(int cubId)
  {
    HealeeCub(cubId);
  }

  #endregion

  #region Current Cub

  public static void FeedCurrentCub()
  {
    FeedCub(CurrentCubId);
  }

  public static void PlayWithCurrentCub()
  {
    PlayWithCub(CurrentCubId);
  }

  public static void HealCurrentCub()
  {
    HealCub(CurrentCubId);
  }

  #endregion

  /// <summary>
  /// healTime is left as it is; once it has passed, decay keeps health clamped at 0.
  /// </summary>
  public static void MakeCubSick(int cubId)
  {
    CubData data = GetCubeById(cubId);
    data.health = 0;
    CubDatabase.SaveCub(data);
    CubStatsUpdateCallback(data, TimerType.TIMER_HEALTH);
  }

  public static void RecalculateStats()
  {
    UpdateTimers();
  }

  /// <summary>
  /// Each stat changes only when now is past its timestamp. Example: 60 s past hungerTime adds
  /// 60/480 = 0.125 to hunger. The timestamp then moves to now, so the next tick counts from there.
  /// Hunger is passed to the timeline as 1 - level so that all three stats read "higher is better".
  /// Progress caps at 1 and TotalCubsRised rises once, since the block stops running after that.
  /// lastTime is updated after the callback and no longer advances once growth is done.
  /// </summary>
  public static void UpdateTimers()
  {
    long currTime = TimelineUtils.CurrentTimeMilis();

    foreach (KeyValuePair<int, CubData> kvp in CubDatabase.cubData)
    {
      CubData data = kvp.Value;

      var initData = data.ShallowCopy();

      if (currTime > data.hungerTime)
      {
        float diffMilis = currTime - data.hungerTime;
        float diffSecs = diffMilis / 1000f;
        float diff = diffSecs * CubConfig.HungerSpeedPerSecond;
        data.hungerLevel = Mathf.Clamp01(data.hungerLevel + diff);
        data.hungerTime = currTime;
        CubStatsUpdateCallback(data, TimerType.TIMER_HUNGER);
      }

      if (currTime > data.joyTime)
      {
        float diffMilis = currTime - data.joyTime;
        float diffSecs = diffMilis / 1000f;
        float diff = diffSecs * CubConfig.JoySpeedPerSecond;
        data.joyLevel = Mathf.Clamp01(data.joyLevel - diff);
        data.joyTime = currTime;
        CubStatsUpdateCallback(data, TimerType.TIMER_JOY);
      }

      if (currTime > data.healTime)
      {
        float diffMilis = currTime - data.healTime;
        float diffSecs = diffMilis / 1000f;
        float diff = diffSecs * CubConfig.HealthSpeedPerSecond;
        data.health = Mathf.Clamp01(data.health - diff);
        data.healTime = currTime;
        CubStatsUpdateCallback(data, TimerType.TIMER_HEALTH);
      }

      if (data.progress < 1f)
      {
        float progressSpeedPerMilis = CubConfig.ProgressSpeedPerSecond / 1000f;

        Timeline hungerTimeline = TimelineUtils.CreateStatTimeline(
          currTime, data.lastTime, initData.hungerTime,
          1f - initData.hungerLevel, 1f - data.hungerLevel,
          CubConfig.HungerSpeedPerSecond
        );
        Timeline joyTimeline = TimelineUtils.CreateStatTimeline(
          currTime, data.lastTime, initData.joyTime,
          initData.joyLevel, data.joyLevel,
          CubConfig.JoySpeedPerSecond
        );
        Timeline healthTimeline = TimelineUtils.CreateStatTimeline(
          currTime, data.lastTime, initData.healTime,
          initData.health, data.health,
          CubConfig.HealthSpeedPerSecond
        );

        float progressChange = TimelineUtils.GetProgressChange(hungerTimeline, joyTimeline, healthTimeline, progressSpeedPerMilis);
        data.progress += progressChange;
        if (data.progress >= 1f)
        {
          data.progress = 1f;
          RpgData.TotalCubsRised++;
        }

        CubStatsUpdateCallback(data, TimerType.TIMER_GENERAL);

        data.lastTime = currTime;
      }
    }
  }

  /// <summary>
  /// Null-checked so that raising the event with no subscribers does nothing.
  /// </summary>
  private static void CubStatsUpdateCallback(CubData data, TimerType type)
  {
    if (OnCubStatUpdate != null)
    {
      OnCubStatUpdate(data, type);
    }
  }
}
