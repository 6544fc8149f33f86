// Shared set-up for every test: one collection, since the game keeps static state; a fresh engine,
// empty saved prefs and cleared stand-in records before each test; and a way to build a scene
// object with the fields that its scene file would fill.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Heyzap;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.UI;
using Velnotia.Notifications;
using Xunit;

[CollectionDefinition("Game", DisableParallelization = true)]
public class GameCollection
{
}

[Collection("Game")]
public abstract class GameTest : IDisposable
{
    static GameTest()
    {
        foreach (var setting in new[] { "GAME_PERSISTENT_DATA_PATH", "GAME_DATA_PATH" })
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(setting)))
            {
                Environment.SetEnvironmentVariable(setting, Directory.CreateTempSubdirectory("game-").FullName);
            }
        }
        // Web requests go to the bundle server on this machine (ShopTests), read once per process.
        Environment.SetEnvironmentVariable("http_proxy", BundleServer.Address);
        Environment.SetEnvironmentVariable("https_proxy", BundleServer.Address);
    }

    static readonly FieldInfo inited = typeof(Velnotia.LoadingSceneController).GetField("_isInited", BindingFlags.NonPublic | BindingFlags.Static);

    /// <summary>
    /// Whether the loading scene has run in this process; a new process (each test) has not.
    /// </summary>
    protected static bool SessionStarted { set => inited.SetValue(null, value); }

    protected GameTest()
    {
        EngineHost.Reset();
        SessionStarted = false;
        PlayerPrefs.DeleteAll();
        Tapjoy.Sent.Clear();
        AndroidNotifications.Scheduled.Clear();
        CnControls.CnInputManager.Axes.Clear();
        HZIncentivizedAd.ViewerQuits = false;
    }

    /// <summary>
    /// No test's path throws.
    /// </summary>
    public virtual void Dispose()
    {
        var thrown = EngineHost.Exceptions.ToList();
        EngineHost.Reset();
        Assert.Empty(thrown);
    }

    /// <summary>
    /// A new scene object holding T, its public fields filled as its scene file would (see Fill).
    /// </summary>
    protected static T Build<T>(string name = null, bool fill = true) where T : Component
    {
        var go = Hidden(name ?? typeof(T).Name);
        var c = go.AddComponent<T>();
        if (fill) Fill(c);
        go.SetActive(true);
        return c;
    }

    /// <summary>
    /// Fills each empty public field that holds a scene object: a game object, a component (on a
    /// child of its own), a bar, or a list of components, each a new child of the component.
    /// </summary>
    protected static void Fill(Component c)
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.GetValue(c) is object current && !(current is System.Collections.IList l && l.Count == 0)) continue;
            Type t = f.FieldType;
            if (t == typeof(GameObject)) f.SetValue(c, Child<Transform>(f.Name, c.gameObject).gameObject);
            else if (t == typeof(ProgressBarGradient)) f.SetValue(c, LaunchScenes.Bar(f.Name, c.gameObject));
            else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Transform)) f.SetValue(c, Child(t, f.Name, c.gameObject));
        }
    }

    /// <summary>
    /// A new inactive object, as a scene holds one until it is filled.
    /// </summary>
    protected static GameObject Hidden(string name, GameObject parent = null)
    {
        var g = new GameObject(name);
        g.SetActive(false);
        g.transform.SetParent(parent?.transform, false);
        return g;
    }

    protected static T Child<T>(string name, GameObject parent) where T : Component => (T)Child(typeof(T), name, parent);

    static Component Child(Type t, string name, GameObject parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return t == typeof(Transform) ? go.transform : (Component)typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(t).Invoke(go, null);
    }

    /// <summary>
    /// The HUD, with every element its scene file holds.
    /// </summary>
    protected static CanvasController BuildCanvas() => Build<CanvasController>("Canvas");
}
