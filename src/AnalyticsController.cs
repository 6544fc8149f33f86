/*
 * Sends named gameplay and UI events through the inherited track method, with one public method
 * per event and some events carrying a dictionary of string parameters. Health feature events pass
 * the cub holder or stat name as parameters. Several cub, player and settings events build their
 * names at call time by putting a scene name in front, so the same action gives a separate event
 * name in each scene. Callers reach the methods through the static Instance property.
 */
using System.Collections.Generic;
using UnityEngine;
public partial class AnalyticsController : Velnotia.AbstractAnalyticsController
{
    #region singleton
    /// <summary>
    /// Shared instance returned by Instance; callers such as CubesCreator and FamilyItemView use it
    /// without a null check.
    /// </summary>
    private static AnalyticsController instance;

    public static AnalyticsController Instance
    {
        get
        {
            return instance;
        }
    }

    #endregion

    #region HealthFeature
    public void RealiveCub(string targetCubHolder)
    {
        track("STATE_HealthRestored", new Dictionary<string, string>
        {
            { "TargetCubHolder", targetCubHolder }
        });
    }

    public void CubStatHidden(string hiddenStat)
    {
        track("STATE_StateHidden", new Dictionary<string, string>
        {
            { "HiddenStat", hiddenStat }
        });
    }

    public void CubStatRestored(string restoredStat, string restoredCubHolder)
    {
        // Sends both the stat and the holder it was restored on, while CubStatHidden sends only
        // the stat.
        track("STATE_StateRestored", new Dictionary<string, string>
        {
            { "RestoredStat", restoredStat },
            { "RestoredCubHolder", restoredCubHolder }
        });
    }

    #endregion

    #region CubStats

    public void CubStatsOpen()
    {
        track("STATS_Opened");
    }

    #endregion

    #region Cub

    public void DragCub()
    {
        // The event name is the scene name followed by the action, so a scene name of "Home" would
        // give "HomeDragCub".
        track(GetSceneName() + "DragCub");
    }

    public void Rised3rdCub()
    {
        track("Rised3rdCub");
    }

    public void Eat()
    {
        track(GetSceneName() + "Eat");
    }

    public void Play()
    {
        track(GetSceneName() + "Play");
    }

    public void Play2()
    {
        track(GetSceneName() + "Play2");
    }

    public void Recovered()
    {
        track("Recovered");
    }

    public void Iw3()
    {
        track("Iw3");
    }

    public void PlusHappiness()
    {
        track("PlusHappiness");
    }

    public void MinusHappiness()
    {
        track("MinusHappiness");
    }

    public void PlusHunger()
    {
        track("PlusHunger");
    }

    public void MinusHunger()
    {
        track("MinusHunger");
    }

    #endregion

    #region Player

    public void HurtPlayer(string mobName)
    {
        // Scene-prefixed like DragCub, with the mob that did the hurting sent as the Source
        // parameter.
        track(GetSceneName() + "HurtPlayer", new Dictionary<string, string>
        {
            { "Source", mobName }
        });
    }

    public void MoveWasd()
    {
        track(GetSceneName() + "MoveWASD");
    }
    #endregion Player

    #region HomeScene
    public void IncreaseCubPop()
    {
        track("IncreaseCubPop");
    }

    public void PressPlay()
    {
        track("PressPlay");
    }

    public void OpenSettings(string originScene)
    {
        // Here the prefix comes from the caller rather than GetSceneName, so originScene "Home"
        // gives "HomeOpenSettings".
        track(originScene + "OpenSettings");
    }

    public void DecreaseCubPop()
    {
        track("DecreaseCubPop");
    }

    public void ReleaseCub()
    {
        track("ReleaseCub");
    }

    #endregion HomeScene

    #region Shop

    public void OpenShop()
    {
        track("OpenShop");
    }

    public void PurchaseCoins(string itemName)
    {
        track("PurchaseCoins", new Dictionary<string, string>
        {
            { "ItemName", itemName }
        });
    }

    #endregion

    #region Ad Video
    public void ShowRewardAd()
    {
        track("ShowRewardAd");
    }
    #endregion
}
