/*
 * Records gameplay, UI and purchase actions as analytics events through the Tapjoy SDK. Each
 * public method pairs one action with a category constant and an event name, and forwards it
 * through Trackevent, which connects to Tapjoy if needed and then sends the event with a count of
 * 1. A few methods call Tapjoy.TrackEvent directly with a string value instead of a count, such as
 * a cub name or a skin id. Awake stores this component in instance and connects once at load.
 */
using UnityEngine;
using TapjoyUnity;

public partial class AnalyticsController {

    /// <summary>
    /// Category names passed as the first argument of tracked events; the string value, not the
    /// constant name, is what gets sent, so changing a value changes the category reported.
    /// </summary>
    private const string CUB_NAMES = "Cub_names";
    private const string ENGAGEMENT = "Engagement";
    private const string CUSTOMIZE_HERO = "Customize_hero";
    private const string DESERT = "Desert";
    private const string CUBS = "Cubs";
    private const string HOME_ELEMENTS = "Home_elements";
    private const string QUEST = "Quest";
    private const string SOCIAL = "Social";
    private const string PLAYER = "Player";
    private const string LOCATION = "Location";
    private const string ADS = "Ads";
    private const string TABS = "Tabs";
    private const string LANGUAGE = "Language";
    private const string SKINS = "Skins";
    private const string SHOP = "Shop";
    private const string SPECIAL = "Special";
    private const string SKILS = "Skils";
    /// <summary>
    /// Unlike the others this is a readonly instance field rather than a const, but the spin
    /// methods pass it as a category in the same way.
    /// </summary>
    private readonly string JOYTCASINO = "JOYCASINO";
    private const string TUTORIAL = "Tutorial";
    private const string CROSSPROMO = "Crosspromo";
    private const string VELNOTIA_SPECIAL_DEBUD = "Velnotia_special_debug";

    /// <summary>
    /// Publishes this component through instance before connecting, so other scripts can reach it
    /// once Awake has run.
    /// </summary>
    private void Awake()
    {
        instance = this;

        Connect();
    }

    /// <summary>
    /// Connects only when Tapjoy reports no connection, so the calls made before every event do
    /// nothing once connected.
    /// </summary>
    private void Connect()
    {
        if (!Tapjoy.IsConnected)
        {
            Tapjoy.Connect();
        }
    }

    /// <summary>
    /// Common path for count-based events: connect if needed, then send category, name and count.
    /// The count defaults to 1, though every caller here passes 1 explicitly.
    /// </summary>
    private void Trackevent(string category, string name, int count = 1)
    {
        Connect();

        Tapjoy.TrackEvent(category, name, count);
    }

    /// <summary>
    /// Reports the player's level to Tapjoy, connecting first like every other call.
    /// </summary>
    public void SetUserLevel(int level)
    {
        Connect();

        Tapjoy.SetUserLevel(level);
    }

    /// <summary>
    /// Location events name the destination: Home here and Desert in FromHomeToDesert.
    /// </summary>
    public void FromDesertToHome()
    {
        Trackevent(LOCATION, "Home", 1);
    }

    public void FromHomeToDesert()
    {
        Trackevent(LOCATION, DESERT, 1);
    }

    public void VelnotiaDebug()
    {
        Trackevent(VELNOTIA_SPECIAL_DEBUD, "Can_send_event", 1);
    }

    public void PlayerDied()
    {
        Trackevent(PLAYER, "died", 1);
    }

    /// <summary>
    /// Uses the string-value overload of TrackEvent, so the typed name itself is sent as the value
    /// under Cub_names/names rather than a count.
    /// </summary>
    public void SaveCubName(string name)
    {
        Connect();

        Tapjoy.TrackEvent(CUB_NAMES, "names", name);
    }

    public void UnityAdsShown()
    {
        Trackevent(ADS, "unity_ads", 1);
    }

    public void WatchVideoAfterDeath()
    {
        Trackevent(ADS, "watch", 1);
    }

    public void DontWatchVideoAfterDeath()
    {
        Trackevent(ADS, "dont_watch", 1);
    }

    public void RateGame()
    {
        Trackevent(ENGAGEMENT, "rate_us", 1);
    }

    public void DontRateGame()
    {
        Trackevent(ENGAGEMENT, "no_rate", 1);
    }

    public void RateWindowShown()
    {
        Trackevent(ENGAGEMENT, "rate_us_show", 1);
    }

    public void MoreGames()
    {
        Trackevent(ENGAGEMENT, "more_games", 1);
    }

    public void ChangeLanguage()
    {
        Trackevent(LANGUAGE, "change_language", 1);
    }

    public void ChangeChinese()
    {
        Trackevent(LANGUAGE, "Chinese", 1);
    }

    public void ChangeEnglish()
    {
        Trackevent(LANGUAGE, "English", 1);
    }

    public void ChangeSpanish()
    {
        Trackevent(LANGUAGE, "Spanish", 1);
    }

    public void ChangeRussian()
    {
        Trackevent(LANGUAGE, "Russian", 1);
    }

    public void ChangeUkrainian()
    {
        Trackevent(LANGUAGE, "Ukrainian", 1);
    }

    public void CharacterTab()
    {
        Trackevent(TABS, "Character", 1);
    }

    public void AcademiaTab()
    {
        Trackevent(TABS, "Academia", 1);
    }

    public void MissionTab()
    {
        Trackevent(TABS, "Missions", 1);
    }

    public void SettingsTab()
    {
        Trackevent(TABS, "Settings", 1);
    }

    public void SkinsTab()
    {
        Trackevent(TABS, SKINS, 1);
    }

    /// <summary>
    /// Sends the skin id as a string value under category and name Skins, e.g. id 4 is sent as "4".
    /// </summary>
    public void PurchaseSkins(int id)
    {
        Connect();

        Tapjoy.TrackEvent(SKINS, SKINS, id.ToString());
    }

    /// <summary>
    /// Same as PurchaseSkins but under the Skins_Cub event name.
    /// </summary>
    public void PurchaseSkinsCub(int id)
    {
        Connect();

        Tapjoy.TrackEvent(SKINS,"Skins_Cub", id.ToString());
    }

    /// <summary>
    /// Calls Tapjoy directly rather than through Trackevent, with the same effect: connect, then
    /// send a count of 1.
    /// </summary>
    public void OpenCubSkins()
    {
        Connect();

        Tapjoy.TrackEvent(SKINS, "skins_cub_opened", 1);
    }

    public void ChangeName()
    {
        Trackevent(CUSTOMIZE_HERO, "change_name", 1);
    }

    public void StatsOpen()
    {
        Trackevent(CUSTOMIZE_HERO, "Stats_open", 1);
    }

    /// <summary>
    /// The event name is built from the enemy name, e.g. "wolf" becomes "kill_wolf", so each enemy
    /// type gets its own counter under Desert.
    /// </summary>
    public void KillEnemy(string name)
    {
        Trackevent(DESERT, "kill_" + name, 1);
    }

    public void KillTotal()
    {
        Trackevent(DESERT, "kill_total", 1);
    }

    public void FindMate()
    {
        Trackevent(DESERT, "find_mate", 1);
    }

    public void EatPrey()
    {
        Trackevent(DESERT, "eat_prey", 1);
    }

    public void FeedChildFood()
    {
        Trackevent(CUBS, "feed_child", 1);
    }

    public void BuyCub()
    {
        Trackevent(CUBS, "buy_cub", 1);
    }

    public void NotEnoughMoneyBuyCub()
    {
        Trackevent(CUBS, "not_enough_money_buy_cub", 1);
    }

    public void CubPlay()
    {
        Trackevent(CUBS, "Cub_play", 1);
    }

    public void CubFeed()
    {
        Trackevent(CUBS, "Cub_Feed", 1);
    }

    public void CubHeal()
    {
        Trackevent(CUBS, "Cub_Heel", 1);
    }

    public void CubSelected()
    {
        Trackevent(CUBS, "Cub_selected", 1);
    }

    //home elements
    public void SkeletonOpen()
    {
        Trackevent(HOME_ELEMENTS, "skeleton_open", 1);
    }

    public void RocknOpen()
    {
        Trackevent(HOME_ELEMENTS, "rock_open", 1);
    }

    public void LagunaOpen()
    {
        Trackevent(HOME_ELEMENTS, "laguna_open", 1);
    }

    public void ShelterOpen()
    {
        Trackevent(HOME_ELEMENTS, "shelter_open", 1);
    }

    public void ChickensOpen()
    {
        Trackevent(HOME_ELEMENTS, "chickens_open", 1);
    }

    public void SecondFloorOpen()
    {
        Trackevent(HOME_ELEMENTS, "second_floor_open", 1);
    }

    public void MiddleTreeOpen()
    {
        Trackevent(HOME_ELEMENTS, "middle_tree_open", 1);
    }

    public void StatueOfMasterCheeOpen()
    {
        Trackevent(HOME_ELEMENTS, "statue_master_chee_open", 1);
    }

    public void TrailerOpen()
    {
        Trackevent(HOME_ELEMENTS, "trailer_open", 1);
    }

    public void DecorationOneOpen()
    {
        Trackevent(HOME_ELEMENTS, "decoration_one_open", 1);
    }

    public void DecorationTwoOpen()
    {
        Trackevent(HOME_ELEMENTS, "decoration_two_open", 1);
    }

    public void SecondSectionOpen()
    {
        Trackevent(HOME_ELEMENTS, "second_section_open", 1);
    }

    //quests
    public void QuestOpen()
    {
        Trackevent(QUEST, "Quest_open", 1);
    }

    public void Claim()
    {
        Trackevent(QUEST, "Claim_reward", 1);
    }

    public void QuestDone()
    {
        Trackevent(QUEST, "quests_done", 1);
    }

    public void Vk()
    {
        Trackevent(SOCIAL, "vk", 1);
    }

    public void Fb()
    {
        Trackevent(SOCIAL, "fb", 1);
    }

    public void Tw()
    {
        Trackevent(SOCIAL, "tw", 1);
    }

    //Shop
    public void ShopOpen()
    {
        Trackevent(SHOP, "Open", 1);
    }

    public void OneDolarOpen()
    {
        Trackevent(SHOP, "OneDolar", 1);
    }

    public void ThreeDolarsOpen()
    {
        Trackevent(SHOP, "ThreeDolars", 1);
    }

    public void CompletePurchase()
    {
        Trackevent(SHOP, "Complete", 1);
    }

    public void CompletePurchaseOneDollar()
    {
        Trackevent(SHOP, "Complete_1", 1);
    }

    public void CompletePurchaseThreeDollar()
    {
        Trackevent(SHOP, "Complete_3", 1);
    }

    public void FailedToPurchase()
    {
        Trackevent(SHOP, "Failed", 1);
    }

    public void RestorePurchase()
    {
        Trackevent(SHOP, "Restore", 1);
    }

    public void TakeToWinter()
    {
        Trackevent(SPECIAL, "Winterfell", 1);
    }

    //Skils
    public void AddHealth()
    {
        Trackevent(SKILS, "health", 1);
    }

    public void AddEnergy()
    {
        Trackevent(SKILS, "energy", 1);
    }

    public void AddAttack()
    {
        Trackevent(SKILS, "attack", 1);
    }

    public void TrackFreeSpin()
    {
        Trackevent(JOYTCASINO, "free_spin", 1);
    }

    public void TrackPaidSpin()
    {
        Trackevent(JOYTCASINO, "paid_spin", 1);
    }


    //tutorial
    public void SkipTutorial()
    {
        Trackevent(TUTORIAL, "skip", 1);
    }

    public void CompleteTutorial()
    {
        Trackevent(TUTORIAL, "complete", 1);
    }

    /// <summary>
    /// The click URL itself becomes the event name, so each distinct URL is counted as a separate
    /// event.
    /// </summary>
    public void RegisterCrossPromoClick(string clickUrl)
    {
        Trackevent(CROSSPROMO, clickUrl, 1);
    }

    public void CrossPromoDeclined()
    {
        Trackevent(CROSSPROMO,  "declined", 1);
    }

    public void CrossPromoShown()
    {
        Trackevent(CROSSPROMO, "shown", 1);
    }
}
