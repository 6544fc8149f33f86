// The launch through the loading scene, restart, and the start scene's buttons.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using I2.Loc;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Velnotia;
using Xunit;
using Object = UnityEngine.Object;

public class LaunchTests : GameTest
{
    readonly List<string> loaded = new List<string>();

    public LaunchTests()
    {
        SceneManager.sceneLoaded += LaunchScenes.HandleScenes;
        SceneManager.sceneLoaded += (s, m) => loaded.Add(s.name);
    }

    /// <summary>The loading scene opens with the managers, as at launch (a new process) or later in a session.</summary>
    static LoadingSceneController Open(bool newSession = true)
    {
        SessionStarted = !newSession;
        SceneManager.LoadScene(CoreConfig.LOADING_SCENE);
        LaunchScenes.BuildManagers();
        return Object.FindObjectOfType<LoadingSceneController>();
    }

    static string RunLoad()
    {
        for (int i = 0; i < 300 && SceneManager.GetActiveScene().name == CoreConfig.LOADING_SCENE; i++) EngineHost.Frame();
        return SceneManager.GetActiveScene().name;
    }

    static string StartScene()
    {
        RpgData.IsGameTutorialEnded = true;
        Open();
        return RunLoad();
    }

    /// Launch: the first load of a session turns tips and the bar, then opens TutorialScene after the minimum time.
    [Fact]
    public void FirstLaunchLoadsTutorialAfterMinimumTime()
    {
        var loader = Open();
        var bar = new List<float>();
        var tips = new HashSet<string>();
        for (int i = 0; i < 300 && SceneManager.GetActiveScene().name == CoreConfig.LOADING_SCENE; i++)
        {
            EngineHost.Frame();
            bar.Add(loader.progressBar.progress);
            tips.Add(loader.tipText.text);
            Assert.Single(loader.tips, t => t.tipObject.activeSelf && ScriptLocalization.Get(t.tipTextKey) == loader.tipText.text);
        }
        Assert.Equal(new[] { CoreConfig.LOADING_SCENE, CoreConfig.TUTORIAL_SCENE }, loaded);
        Assert.InRange(bar.Count / 30f, loader.minimumLoadTime, loader.minimumLoadTime + 0.2f);
        Assert.Equal(bar.OrderByDescending(p => p), bar);
        Assert.Equal((1f, 0f), (bar[0], bar[^1]));
        Assert.Equal(new[] { "TipHunt", "TipCubs" }.Select(ScriptLocalization.Get).OrderBy(t => t), tips.OrderBy(t => t));
    }

    /// Launch: the scene each load picks (the first of a session by the tutorial's state, later ones CoreConfig.NextScene).
    [Theory]
    [InlineData(true, true, false, "Home", CoreConfig.INTRO_SCENE)]
    [InlineData(true, false, true, "Home", CoreConfig.INTRO_SCENE)]
    [InlineData(false, false, false, "Home", "Home")]
    [InlineData(false, true, true, "", CoreConfig.INTRO_SCENE)]
    public void EachLoadPicksItsScene(bool newSession, bool tutorialEnded, bool levelUpEnded, string next, string expected)
    {
        RpgData.IsGameTutorialEnded = tutorialEnded;
        RpgData.IsFirstTimeLevelUpEnded = levelUpEnded;
        CoreConfig.NextScene = next;
        Open(newSession);
        Assert.Equal(expected, RunLoad());
    }

    /// Restart: RestartCurrent reloads the active scene through the loading scene.
    [Fact]
    public void RestartReloadsActiveScene()
    {
        StartScene();
        SceneManager.LoadScene(CoreConfig.HOME_SCENE);
        loaded.Clear();
        LoadingSceneController.RestartCurrent();
        Assert.Equal(CoreConfig.HOME_SCENE, RunLoad());
        Assert.Equal(new[] { CoreConfig.LOADING_SCENE, CoreConfig.HOME_SCENE }, loaded);
    }

    /// Start scene: Play goes to desert_scene through the loading scene.
    [Fact]
    public void PlayGoesToDesertThroughLoadingScene()
    {
        Assert.Equal(CoreConfig.INTRO_SCENE, StartScene());
        loaded.Clear();
        Object.FindObjectOfType<StartSceneController>().PlayBtnAction();
        Assert.Equal(CoreConfig.GAME_SCENE, RunLoad());
        Assert.Equal(new[] { CoreConfig.LOADING_SCENE, CoreConfig.GAME_SCENE }, loaded);
    }

    /// Start scene: each social link reports its event and hands its address to the system.
    [Fact]
    public void SocialLinksReportAndOpenTheirPage()
    {
        StartScene();
        var start = Object.FindObjectOfType<StartSceneController>();
        foreach (var (open, name, site) in new (Action, string, string)[] { (start.OpenFb, "fb", "facebook.com"), (start.OpenTw, "tw", "twitter.com"), (start.OpenVk, "vk", "vk.com") })
        {
            Tapjoy.Sent.Clear();
            open();
            Assert.Contains("TrackEvent Social " + name + " 1", Tapjoy.Sent);
            Assert.Contains(site + "/", EngineHost.OpenedUrl);
        }
    }

    /// Launch and restart with bundles: a restart in a bundle's scene stays there; a normal load lets the bundle go.
    [Fact]
    public void BundleScenesLoadRestartAndLetGo()
    {
        StartScene();
        File.WriteAllText(BundleUtils.GetBundlePath("launchtest"), "Assets/Scenes/Snow_scene.unity\n");
        BundleUtils.SaveBundleDescriptor("launchtest", new BundleDescriptor("abc") { DownloadedCompletely = true });
        LoadingSceneController.LoadBundle("launchtest");
        Assert.Equal("Snow_scene", RunLoad());
        LoadingSceneController.RestartCurrent();
        Assert.Equal("Snow_scene", RunLoad());
        Assert.Equal("launchtest", AssetBundleManager.Instance.LoadedBundleName);
        LoadingSceneController.LoadScene(CoreConfig.HOME_SCENE);
        Assert.Equal(CoreConfig.HOME_SCENE, RunLoad());
        Assert.False(AssetBundleManager.Instance.BundleLoaded());
        BundleUtils.DeleteBundleWidthDesc("launchtest");
    }
}
