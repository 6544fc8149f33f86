// The start: does the engine's part when the game is launched. No scene files exist, so the
// scenes' objects are built here, as the scene files would hold them, when each scene loads.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Velnotia;

public static class LaunchScenes
{
    /// <summary>
    /// The managers that live across scenes, on one object as the loading scene holds them.
    /// </summary>
    public static GameObject BuildManagers()
    {
        var go = new GameObject("Managers");
        go.SetActive(false);
        go.AddComponent<AdsController>();
        go.AddComponent<AnalyticsController>();
        go.AddComponent<AssetBundleManager>();
        go.AddComponent<CubNotificationScheduler>();
        go.AddComponent<GoogleSheetDataLoader>();
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// The loading scene: tip and progress texts, the bar and two tips with their objects.
    /// </summary>
    public static LoadingSceneController BuildLoadingScene(float minimumLoadTime = 2f)
    {
        var go = new GameObject("LoadingScene");
        go.SetActive(false);
        var loader = go.AddComponent<LoadingSceneController>();
        loader.tipText = Ui<Text>("TipText", go);
        loader.tipText.gameObject.AddComponent<I2.Loc.Localize>();
        loader.progressText = Ui<Text>("ProgressText", go);
        loader.progressBar = Bar("ProgressBar", go);
        loader.tips = new[] { "TipHunt", "TipCubs" }.Select(key =>
            new LoadingSceneController.Tip { tipTextKey = key, tipObject = Ui<Image>(key, go).gameObject }).ToArray();
        loader.minimumLoadTime = minimumLoadTime;
        loader.tipTime = 1f;
        go.SetActive(true);
        return loader;
    }

    /// <summary>
    /// StartScene: its controller and the ads controller for the start screen.
    /// </summary>
    public static StartSceneController BuildStartScene()
    {
        var go = new GameObject("StartScene");
        go.AddComponent<StartAdsController>();
        return go.AddComponent<StartSceneController>();
    }

    /// <summary>
    /// A bar as the scenes hold one: a 200 by 20 background with its fill image.
    /// </summary>
    public static ProgressBarGradient Bar(string name, GameObject parent)
    {
        var bg = Ui<Image>(name, parent);
        bg.rectTransform.sizeDelta = new Vector2(200, 20);
        var bar = bg.gameObject.AddComponent<ProgressBarGradient>();
        bar.progressBar = Ui<Image>(name + "Fill", bg.gameObject);
        return bar;
    }

    public static T Ui<T>(string name, GameObject parent) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Builds the loading scene and StartScene whenever they load.
    /// </summary>
    public static void HandleScenes(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == CoreConfig.LOADING_SCENE) BuildLoadingScene();
        if (scene.name == CoreConfig.INTRO_SCENE) BuildStartScene();
    }
}

public static class Program
{
    public static void Main()
    {
        SceneManager.sceneLoaded += LaunchScenes.HandleScenes;
        SceneManager.LoadScene(CoreConfig.LOADING_SCENE);
        LaunchScenes.BuildManagers();
        var loader = UnityEngine.Object.FindObjectOfType<LoadingSceneController>();
        string lastTip = null;
        for (int frame = 0; frame < 30 * 60 && SceneManager.GetActiveScene().name == CoreConfig.LOADING_SCENE; frame++)
        {
            EngineHost.Frame();
            if (loader && loader.tipText.text != lastTip)
            {
                lastTip = loader.tipText.text;
                Console.WriteLine("tip: " + lastTip);
            }
            if (loader && frame % 10 == 0)
            {
                Console.WriteLine("progress: " + loader.progressBar.progress.ToString("0.00"));
            }
        }
        string reached = SceneManager.GetActiveScene().name;
        Console.WriteLine(reached == CoreConfig.INTRO_SCENE ? "StartScene is up" : "reached scene: " + reached);
        EngineHost.RunSeconds(3f);
        EngineHost.Quit();
        // The log lines went to the console as they came; what the game threw is listed last.
        foreach (var e in EngineHost.Exceptions) Console.WriteLine("exception: " + e);
    }
}
