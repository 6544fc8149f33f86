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
    }

    protected GameTest()
    {
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        Tapjoy.Sent.Clear();
        AndroidNotifications.Scheduled.Clear();
        CnControls.CnInputManager.Axes.Clear();
        HZIncentivizedAd.ViewerQuits = false;
    }

    public virtual void Dispose()
    {
        EngineHost.Reset();
    }

    /// <summary>
    /// A new scene object holding T, its public fields filled as its scene file would (see Fill).
    /// </summary>
    protected static T Build<T>(string name = null, bool fill = true) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        go.SetActive(false);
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
