using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Heyzap;
using I2.Loc;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class OutsideTests : GameTest
{
    static GeneralActions Scene()
    {
        LaunchScenes.BuildManagers();
        BuildCanvas().earnedMoneyWindow.SetActive(false);
        return Build<GeneralActions>();
    }

    static int Shown(string kind, string state = "show") => EngineHost.Log.Count(l => l == "Heyzap: " + kind + " " + state);

    static string Notice => CanvasController.Instance.earnedMoneyWindow.activeSelf ? CanvasController.Instance.earnedMoneyLabel.text : null;

    /// Rewarded video: a finished one pays 100 coins times the multiplier, a quit one pays nothing.
    [Theory]
    [InlineData(false, 200, "VideoResultSuccessKey")]
    [InlineData(true, 0, "VideoResultFailKey")]
    public void WatchVideoForMoney(bool quits, int coins, string key)
    {
        var actions = Scene();
        EngineHost.Frame();
        RpgData.MultyplierCoinsAndExperience = 2;
        HZIncentivizedAd.ViewerQuits = quits;
        actions.ShowWatchVideoForMoney();
        Assert.Equal(coins, RpgData.CoinsAmount);
        Assert.Equal(ScriptLocalization.Get(key), Notice);
        Assert.Equal(1, Shown("HZIncentivizedAd"));
        Assert.Contains("TrackEvent Ads unity_ads 1", Tapjoy.Sent);
    }

    /// Rewarded video: with none ready the failure notice shows and a new one is fetched.
    [Fact]
    public void WatchVideoForMoneyWithNoVideoReady()
    {
        var actions = Scene();
        actions.ShowWatchVideoForMoney();
        Assert.Equal(ScriptLocalization.Get("VideoResultFailKey"), Notice);
        Assert.Equal(0, Shown("HZIncentivizedAd"));
        EngineHost.Frame();
        Assert.Equal(2, Shown("HZIncentivizedAd", "available"));
        Assert.Equal(0, RpgData.CoinsAmount);
    }

    /// Interstitials: the game, home and winter scenes show one when they start.
    [Theory]
    [InlineData(typeof(GameAdsController))]
    [InlineData(typeof(HomeAdsController))]
    [InlineData(typeof(WinterfellAdsController))]
    public void SceneShowsInterstitialOnStart(Type controller)
    {
        LaunchScenes.BuildManagers();
        EngineHost.Frame();
        new GameObject("Ads", controller);
        EngineHost.RunFrames(2);
        Assert.Equal(1, Shown("HZInterstitialAd"));
    }

    /// Interstitials: StartScene shows none on the game's first load, and one on a later load.
    [Fact]
    public void StartSceneShowsInterstitialOnLaterLoads()
    {
        SceneManager.sceneLoaded += LaunchScenes.HandleScenes;
        LaunchScenes.BuildManagers();
        SceneManager.LoadScene(CoreConfig.INTRO_SCENE);
        EngineHost.RunSeconds(3);
        Assert.Equal(0, Shown("HZInterstitialAd"));
        SceneManager.LoadScene(CoreConfig.INTRO_SCENE);
        EngineHost.Frame();
        Assert.Equal(1, Shown("HZInterstitialAd"));
    }

    /// Interstitials: on a later launch StartScene waits up to 2 s for the first interstitial.
    [Fact]
    public void StartSceneWaitsForFirstInterstitial()
    {
        RpgData.IsFirstTimeLoadedGame = false;
        LaunchScenes.BuildManagers();
        LaunchScenes.BuildStartScene();
        EngineHost.RunSeconds(1.9f);
        Assert.Equal(0, Shown("HZInterstitialAd"));
        EngineHost.RunSeconds(0.2f);
        Assert.Equal(1, Shown("HZInterstitialAd"));
    }

    /// Interstitials: after a real-money purchase neither kind of ad shows.
    [Fact]
    public void NoAdsAfterRealMoneyPurchase()
    {
        var actions = Scene();
        EngineHost.Frame();
        RpgData.IsBuyForRealMoney = true;
        actions.ShowAds();
        actions.ShowVideoAds();
        Assert.Equal(0, Shown("HZInterstitialAd") + Shown("HZIncentivizedAd"));
        RpgData.IsBuyForRealMoney = false;
        actions.ShowAds();
        actions.ShowVideoAds();
        Assert.Equal(1, Shown("HZInterstitialAd"));
        Assert.Equal(1, Shown("HZIncentivizedAd"));
    }

    /// Analytics: events reach Tapjoy with their category and name.
    [Fact]
    public void AnalyticsEventsReachTapjoy()
    {
        LaunchScenes.BuildManagers();
        AnalyticsController.Instance.FromHomeToDesert();
        AnalyticsController.Instance.SaveCubName("Simba");
        Assert.Equal(new[] { "TrackEvent Location Desert 1", "TrackEvent Cub_names names Simba" }, Tapjoy.Sent.Where(s => s.StartsWith("TrackEvent")));
    }

    static void WithTables(Action run)
    {
        string dir = Directory.CreateTempSubdirectory("tables-").FullName, old = Environment.GetEnvironmentVariable("GAME_SHEET_TABLES");
        File.WriteAllText(Path.Combine(dir, "AnimalStats.json"), "[{\"name\":\"wolf\",\"attack\":5,\"health\":40,\"hitDistance\":1.5},{\"name\":\"hyena\",\"attack\":3,\"health\":25}]");
        File.WriteAllText(Path.Combine(dir, "Other.json"), "[]");
        Environment.SetEnvironmentVariable("GAME_SHEET_TABLES", dir);
        try { run(); }
        finally { Environment.SetEnvironmentVariable("GAME_SHEET_TABLES", old); GoogleSheetDataLoader.OnStatsUpdated = null; }
    }

    /// Remote stats table: the loader asks for AnimalStats at wake, raises each row and answers GetStats.
    [Fact]
    public void SheetLoaderReadsAnimalStats() => WithTables(() =>
    {
        var rows = new List<string>();
        GoogleSheetDataLoader.OnStatsUpdated = s => rows.Add(s.name);
        var loader = Build<GoogleSheetDataLoader>();
        Assert.Null(loader.GetStats("wolf"));
        EngineHost.Frame();
        Assert.Equal(new[] { "wolf", "hyena" }, rows);
        Assert.Equal(40, loader.GetStats("wolf").health);
        Assert.Equal(1.5f, loader.GetStats("wolf").hitDistance);
        Assert.Equal(3, loader.GetStats("hyena").attack);
        Assert.Null(loader.GetStats("lion"));
    });

    /// Remote stats table: a later scene's loader goes without asking again; a reply for another table logs an error.
    [Fact]
    public void SheetLoaderKeepsOneTable() => WithTables(() =>
    {
        var loader = Build<GoogleSheetDataLoader>();
        EngineHost.Frame();
        var copy = Build<GoogleSheetDataLoader>();
        CloudConnectorCore.GetTable("Other", true);
        EngineHost.RunFrames(2);
        Assert.False(copy);
        Assert.Same(loader, GoogleSheetDataLoader.I);
        Assert.Contains("Error: Incorrect table: Other", EngineHost.Log);
        Assert.Equal(25, loader.GetStats("hyena").health);
    });
}
