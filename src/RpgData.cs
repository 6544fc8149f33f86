/*
 * Keeps the player's persistent state (coins, potions, meat, settings, kill counts, unlock flags
 * and mission progress) in Unity PlayerPrefs under fixed string keys. Nothing is held in memory,
 * so each getter reads storage again and each setter writes straight through. Many setters then
 * raise a static Action so UI and badge code can react. These listeners run after the write, so
 * they see the new value through the getters. Coins and meat have private setters and change only
 * through the Add and Reduce methods, which apply scaling or bounds first. Booleans are stored as
 * integers, some inverted so that a missing key reads as true.
 */
using System;
using UnityEngine;

public class RpgData {

    /// <summary>
    /// A missing key reads as 0. OnBalanceChanged fires after the store, so subscribers reading
    /// CoinsAmount get the updated total.
    /// </summary>
    public static int CoinsAmount {
        get { return PlayerPrefs.GetInt("velnotia_playercoins", 0); }
        private set {
            PlayerPrefs.SetInt("velnotia_playercoins", value);
            if (OnBalanceChanged != null) {
                OnBalanceChanged();
            }
        }
    }
    /// <summary>
    /// Carries no arguments, so listeners re-read CoinsAmount themselves.
    /// </summary>
    public static Action OnBalanceChanged;

    /// <summary>
    /// Scales the amount by MultyplierCoinsAndExperience before adding. With the multiplier at 2
    /// and a balance of 100, AddCoins(10) stores and returns 120. The return value is read back
    /// from PlayerPrefs.
    /// </summary>
    public static int AddCoins(int number) {
        int reward = number * MultyplierCoinsAndExperience;
        CoinsAmount = CoinsAmount + reward;
        return CoinsAmount;
    }
    /// <summary>
    /// Subtracts the amount as given, without the multiplier, and returns the stored result; a
    /// balance of 120 reduced by 30 becomes 90.
    /// </summary>
    public static int ReduceCoins(int number) {
        CoinsAmount = CoinsAmount - number;
        return CoinsAmount;
    }
    // зелье здоровья
    public static int HealthPotionAmount {
        // Both potion counters raise the shared OnPotionsChanged, so a listener cannot tell which
        // one changed and should refresh both.
        get { return PlayerPrefs.GetInt("velnotia_playerhealthpotions", 0); }
        set {
            PlayerPrefs.SetInt("velnotia_playerhealthpotions", value);
            if (OnPotionsChanged != null) {
                OnPotionsChanged();
            }
        }
    }
    public static int ManaPotionAmount {
        get { return PlayerPrefs.GetInt("velnotia_playermanapotions", 0); }
        set {
            PlayerPrefs.SetInt("velnotia_playermanapotions", value);
            if (OnPotionsChanged != null) {
                OnPotionsChanged();
            }
        }
    }
    public static Action OnPotionsChanged;
    /// <summary>
    /// Stored with no change event, so anything showing the weapon has to read it again itself.
    /// </summary>
    public static string CurrentWeaponName {
        get { return PlayerPrefs.GetString("velnotia_playerweapon"); }
        set { PlayerPrefs.SetString("velnotia_playerweapon", value); }
    }
    public static string PlayerName {
        get { return PlayerPrefs.GetString("velnotia_player_name"); }
        set {
            PlayerPrefs.SetString("velnotia_player_name", value);
            if(OnPlayerNameChanged != null) {
                OnPlayerNameChanged();
            }
        }
    }
    public static Action OnPlayerNameChanged;

    /// <summary>
    /// Writing first refreshes the on-screen counter through CanvasController.Instance and then
    /// raises OnMeatCountChanged. A CanvasController instance must therefore exist whenever meat
    /// changes.
    /// </summary>
    public static int MeatCount {
        get { return PlayerPrefs.GetInt("velnotia_meatcount", 0); }
        private set {
            PlayerPrefs.SetInt("velnotia_meatcount", value);
            CanvasController.Instance.UpdateMeatCounter();
            if (OnMeatCountChanged != null) {
                OnMeatCountChanged();
            }
        }
    }   

    /// <summary>
    /// Adds and caps at MeatCountMax. With a cap of 15 and 12 stored, AddMeat(5) gives 17, which is
    /// over the cap, so 15 is stored and returned. A sum at or under the cap is stored unchanged.
    /// </summary>
    public static int AddMeat(int count) {
        int meat = MeatCount + count;
        if (meat <= MeatCountMax && MeatCount >= 0) {
            MeatCount = meat;
        }
        else {
            MeatCount = MeatCountMax;
        }

        return MeatCount;
    }
    /// <summary>
    /// Takes meat only if enough is held. With 3 stored, ReduceMeat(5) leaves 3 and returns it,
    /// while ReduceMeat(2) stores and returns 1. Callers can compare the result to see whether the
    /// reduction happened.
    /// </summary>
    public static int ReduceMeat(int count) {
        if (MeatCount - count >= 0) {
            MeatCount = MeatCount - count;            
        }

        return MeatCount;
    }

    /// <summary>
    /// The cap defaults to 15 when never set. Changing it refreshes the counter but leaves a stored
    /// count that is above the new cap untouched.
    /// </summary>
    public static int MeatCountMax {
        get { return PlayerPrefs.GetInt("velnotia_meatcount_max", 15); }
        set {
            PlayerPrefs.SetInt("velnotia_meatcount_max", value);
            CanvasController.Instance.UpdateMeatCounter();
        }
    }

    /// <summary>
    /// Volume defaults to 0.5; the setter stores it and then raises OnSoundChanged.
    /// </summary>
    public static float SoundLevel {
        get { return PlayerPrefs.GetFloat("velnotia_sound_level", 0.5f); }
        set {
            PlayerPrefs.SetFloat("velnotia_sound_level", value);
            OnSoundChanged();
        }
    }
    public static Action OnSoundChanged;
    /// <summary>
    /// Defaults to 0.5 and raises OnMusicChanged after storing.
    /// </summary>
    public static float MusicLevel {
        get { return PlayerPrefs.GetFloat("velnotia_music_level", 0.5f); }
        set {
            PlayerPrefs.SetFloat("velnotia_music_level", value);
            OnMusicChanged();
        }
    }
    public static Action OnMusicChanged;
    /// <summary>
    /// Stored inverted, with 0 meaning fixed and 1 meaning free, so a missing key reads as fixed.
    /// The setter logs and then raises OnCameraModeChanged.
    /// </summary>
    public static bool IsCameraFixed {
        get { return PlayerPrefs.GetInt("velnotia_is_camera_fixed") == 0; }
        set {            
            PlayerPrefs.SetInt("velnotia_is_camera_fixed", value ? 0 : 1);
            Debug.Log("[RpgData] Changed");
            OnCameraModeChanged();
        }
    }
    public static Action OnCameraModeChanged;
    /// <summary>
    /// Stored as the enum's integer value. A missing key reads as 0 and is cast to the
    /// LevelOfQuality value 0.
    /// </summary>
    public static QualityController.LevelOfQuality QualityLevel {
        get { return (QualityController.LevelOfQuality) PlayerPrefs.GetInt("velnotia_quality_level"); }
        set {
            PlayerPrefs.SetInt("velnotia_quality_level", (int) value);
            if(OnQualityLevelChanged != null) {
                OnQualityLevelChanged();
            }
        }
    }
    public static Action OnQualityLevelChanged;

    /// <summary>
    /// Each write raises OnKillEnemy twice with the same new total, once for KILLED_FIRST and once
    /// for KILLED_20, so both thresholds are checked against one number.
    /// </summary>
    public static int TotalKilled {
        get { return PlayerPrefs.GetInt("velnotia_killed_total_killed", 0); }
        set {
            PlayerPrefs.SetInt("velnotia_killed_total_killed", value);
            if(OnKillEnemy != null) {
                OnKillEnemy(BadgesController.MissionType.KILLED_FIRST, value);
                OnKillEnemy(BadgesController.MissionType.KILLED_20, value);
            }          
        }
    }
    /// <summary>
    /// Per-enemy kills use a key built from the name field, so an enemy named wolf is counted under
    /// velnotia_killed_wolf. OnKilledNamedEnemy fires before TotalKilled is increased, so its
    /// listeners still see the old total. The TotalKilled write then raises OnKillEnemy.
    /// </summary>
    public static void AddKilled(ItemName name, int count = 1) {        
        int killed = GetKilled(name) + count;
        PlayerPrefs.SetInt("velnotia_killed_" + name.name, killed);
        if (OnKilledNamedEnemy != null) {
            OnKilledNamedEnemy(name.name);
        }
        TotalKilled += count;
    }
    /// <summary>
    /// Returns 0 for an enemy never killed.
    /// </summary>
    public static int GetKilled(ItemName name) {
        return PlayerPrefs.GetInt("velnotia_killed_" + name.name, 0);
    }
    public static Action OnMeatCountChanged;
    public static Action OnRate;
    public static Action OnChangeSensitivity;
    public static Action<string> OnKilledNamedEnemy;
    /// <summary>
    /// Location flags store 1 or 0 and read true for any positive value. This flag and the next
    /// three report their OPEN_ mission type through OnMissionStatsChanged after writing.
    /// </summary>
    public static bool Skeleton {
        get { return PlayerPrefs.GetInt("velnotia_skeleton", 0) > 0; }
        set {
            PlayerPrefs.SetInt("velnotia_skeleton", value ? 1 : 0);
            if (OnMissionStatsChanged != null) {
                OnMissionStatsChanged(BadgesController.MissionType.OPEN_SKELETON);
            }
        }
    }
    public static bool Laguna {
        get { return PlayerPrefs.GetInt("velnotia_laguna", 0) > 0; }
        set {
            PlayerPrefs.SetInt("velnotia_laguna", value ? 1 : 0);
            if (OnMissionStatsChanged != null) {
                OnMissionStatsChanged(BadgesController.MissionType.OPEN_LAGUNA);
            }
        }
    }
    public static bool Shelter {
        get { return PlayerPrefs.GetInt("velnotia_shelter", 0) > 0; }
        set {
            PlayerPrefs.SetInt("velnotia_shelter", value ? 1 : 0);
            if (OnMissionStatsChanged != null) {
                OnMissionStatsChanged(BadgesController.MissionType.OPEN_SHELTER);
            }
        }
    }
    public static bool Rock {
        get { return PlayerPrefs.GetInt("velnotia_rock", 0) > 0; }
        set {
            PlayerPrefs.SetInt("velnotia_rock", value ? 1 : 0);
            if (OnMissionStatsChanged != null) {
                OnMissionStatsChanged(BadgesController.MissionType.OPEN_ROCK);
            }
        }
    }
    /// <summary>
    /// The flags from here through SecondSection are stored silently and raise no event.
    /// </summary>
    public static bool Chickens {
        get { return PlayerPrefs.GetInt("velnotia_chickens", 0) > 0; }
        set {
            PlayerPrefs.SetInt("velnotia_chickens", value ? 1 : 0);
        }
    }
    public static bool SecondFloor {
        get { return PlayerPrefs.GetInt("velnotia_second_floor", 0) > 0; }
        set {
            PlayerPrefs.SetInt("velnotia_second_floor", value ? 1 : 0);
        }
    }
    public static bool MiddleTrees {
        get { return PlayerPrefs.GetInt("velnotia_middle_trees", 0) > 0; }
        set {
            PlayerPrefs.SetInt("velnotia_middle_trees", value ? 1 : 0);
        }
    }
    public static bool StatueOfMasterChee {
        get { return PlayerPrefs.GetInt("velnotia_statue_of_master_chee", 0) > 0; }
        set {
            PlayerPrefs.SetInt("velnotia_statue_of_master_chee", value ? 1 : 0);
        }
    }
    public static bool Trailer {
        get { return PlayerPrefs.GetInt("velnotia_trailer", 0) > 0; }
        set {
            PlayerPrefs.SetInt("velnotia_trailer", value ? 1 : 0);
        }
    }
    public static bool DecorationOne {
        get { return PlayerPrefs.GetInt("velnotia_decoration_one", 0) > 0; }
        set {
            PlayerPrefs.SetInt("velnotia_decoration_one", value ? 1 : 0);
        }
    }
    public static bool DecorationTwo {
        get { return PlayerPrefs.GetInt("velnotia_decoration_two", 0) > 0; }
        set {
            PlayerPrefs.SetInt("velnotia_decoration_two", value ? 1 : 0);
        }
    }
    public static bool SecondSection {
        get { return PlayerPrefs.GetInt("velnotia_second_section", 0) > 0; }
        set {
            PlayerPrefs.SetInt("velnotia_second_section", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Defaults to 500 and raises no event when changed.
    /// </summary>
    public static int PriceForCub {
        get { return PlayerPrefs.GetInt("velnotia_price_for_cub", 500); }
        set {
            PlayerPrefs.SetInt("velnotia_price_for_cub", value);
        }
    }
    /// <summary>
    /// Each write reports RISE_CUB. The handler gets only the mission type and reads the count back
    /// from here.
    /// </summary>
    public static int TotalCubsRised {
        get { return PlayerPrefs.GetInt("velnotia_total_cubs_rised", 0); }
        set {
            PlayerPrefs.SetInt("velnotia_total_cubs_rised", value);
            if (OnMissionStatsChanged != null) {
                OnMissionStatsChanged(BadgesController.MissionType.RISE_CUB);
            }
        }
    }
    /// <summary>
    /// Each write reports RELEASE_CUB in the same way.
    /// </summary>
    public static int TotalCubsReleased {
        get { return PlayerPrefs.GetInt("velnotia_total_cubs_released", 0); }
        set {
            PlayerPrefs.SetInt("velnotia_total_cubs_released", value);
            if (OnMissionStatsChanged != null) {
                OnMissionStatsChanged(BadgesController.MissionType.RELEASE_CUB);
            }
        }
    }

    /// <summary>
    /// Completion reports TUTORIAL, and FindMate below reports FIND_MATE, both after the value is
    /// stored.
    /// </summary>
    public static bool Tutorial {
        get { return PlayerPrefs.GetInt("velnotia_tutorial_completed", 0) > 0; }
        set {
            PlayerPrefs.SetInt("velnotia_tutorial_completed", value ? 1 : 0);
            if (OnMissionStatsChanged != null) {
                OnMissionStatsChanged(BadgesController.MissionType.TUTORIAL);
            }
        }
    }
    public static bool FindMate {
        get { return PlayerPrefs.GetInt("velnotia_find_mate", 0) > 0; }
        set {
            PlayerPrefs.SetInt("velnotia_find_mate", value ? 1 : 0);
            if (OnMissionStatsChanged != null) {
                OnMissionStatsChanged(BadgesController.MissionType.FIND_MATE);
            }
        }
    }
    /// <summary>
    /// Reads true only for exactly 1. Setting it raises OnRate.
    /// </summary>
    public static bool IsRated {
        get { return PlayerPrefs.GetInt("velnotia_is_game_rated", 0) == 1; }
        set {
            PlayerPrefs.SetInt("velnotia_is_game_rated", value ? 1 : 0);
            if (OnRate != null) {
                OnRate();
            }
        }
    }
    /// <summary>
    /// Passes only the mission type; handlers look up the matching property for the value.
    /// </summary>
    public static Action<BadgesController.MissionType> OnMissionStatsChanged;
    public static Action<BadgesController.MissionType, int> OnKillEnemy;

    /// <summary>
    /// Defaults to 1 and raises OnChangeSensitivity after storing.
    /// </summary>
    public static float TurnSensitivity {
        get { return PlayerPrefs.GetFloat("velnotia_turn_sensitivity", 1f); }
        set {
            PlayerPrefs.SetFloat("velnotia_turn_sensitivity", value);
            if (OnChangeSensitivity != null) {
                OnChangeSensitivity();
            }
        }
    }
    /// <summary>
    /// Inverted encoding: 0 or a missing key means first time, so setting false stores 1.
    /// </summary>
    public static bool IsFirstTimeAtHome {
        get { return PlayerPrefs.GetInt("velnotia_first_time_home", 0) == 0; } 
        set { PlayerPrefs.SetInt("velnotia_first_time_home", value ? 0 : 1); }
    }
    /// <summary>
    /// Defaults to 1, so AddCoins adds amounts unscaled until this is set. Changes raise
    /// OnDoublerChanged.
    /// </summary>
    public static int MultyplierCoinsAndExperience {
        get { return PlayerPrefs.GetInt("velnotia_coins_multyplier", 1); }
        set {
            PlayerPrefs.SetInt("velnotia_coins_multyplier", value);
            if (OnDoublerChanged != null) {
                OnDoublerChanged();
            }
        }
    }
    public static Action OnDoublerChanged;
    /// <summary>
    /// True only when 1 is stored; a missing key reads false.
    /// </summary>
    public static bool IsBuyForRealMoney {
        get { return PlayerPrefs.GetInt("velnotia_had_bought", 0) == 1; }
        set { PlayerPrefs.SetInt("velnotia_had_bought", value ? 1 : 0); }
    }
    /// <summary>
    /// Uses the same inverted encoding as IsFirstTimeAtHome, so a fresh install reads true.
    /// </summary>
    public static bool IsFirstTimeLoadedGame {
        get { return PlayerPrefs.GetInt("velnotia_rpg_first_time_loaded_game") == 0; }
        set { PlayerPrefs.SetInt("velnotia_rpg_first_time_loaded_game", value ? 0 : 1); }
    }
    /// <summary>
    /// This flag and the two level flags below read true only for a stored 1.
    /// </summary>
    public static bool IsHuntingWithFamily {
        get { return PlayerPrefs.GetInt("velnotia_rpg_hunting_with_family") == 1; }
        set { PlayerPrefs.SetInt("velnotia_rpg_hunting_with_family", value ? 1 : 0); }
    }
    public static bool IsAlreadyReached50Lvl {
        get { return PlayerPrefs.GetInt("velnotia_is_reached_50") == 1; }
        set { PlayerPrefs.SetInt("velnotia_is_reached_50", value ? 1 : 0); }
    }
    public static bool IsAlreadyReached100Lvl {
        get { return PlayerPrefs.GetInt("velnotia_is_reached_100") == 1; }
        set { PlayerPrefs.SetInt("velnotia_is_reached_100", value ? 1 : 0); }
    }
    /// <summary>
    /// Reads true for any non-zero value, unlike the checks for exactly 1 above. A missing key
    /// means not ended.
    /// </summary>
    public static bool IsGameTutorialEnded {
        get { return PlayerPrefs.GetInt("velnotia_rpg_stats_tutorial") != 0; }
        set { PlayerPrefs.SetInt("velnotia_rpg_stats_tutorial", value ? 1 : 0); }
    }
    /// <summary>
    /// Same encoding as IsGameTutorialEnded: false until something non-zero is stored.
    /// </summary>
    public static bool IsFirstTimeLevelUpEnded {
        get { return PlayerPrefs.GetInt("velnotia_rpg_first_time_level_up") != 0; }
        set { PlayerPrefs.SetInt("velnotia_rpg_first_time_level_up", value ? 1 : 0); }
    }

    

}
