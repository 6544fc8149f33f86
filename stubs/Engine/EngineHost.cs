// Engine stand-in: the engine's player loop and message dispatch, and the host's calls into them (UnityEngine.EngineHost exists only here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// What the host (the example, the tests, a person's run) drives the engine with: frames,
    /// prefabs, messages, pause/resume/quit and a reset between runs.
    /// </summary>
    public static partial class EngineHost
    {
        /// <summary>Every game object made since the last reset, prefabs too, until destroyed.</summary>
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static int frameCount;
        /// <summary>True while game code runs from a frame or a host call: scene loads wait for its end.</summary>
        internal static bool inFrame;
        /// <summary>Each class's message method (null when it has none) and whether it takes the argument.</summary>
        static readonly Dictionary<(Type, string), (MethodInfo m, bool arg)> messages = new Dictionary<(Type, string), (MethodInfo, bool)>();

        /// <summary>Every line Debug wrote since the last reset; warnings start "Warning: ", errors "Error: ".</summary>
        public static List<string> Log => Debug.lines;

        /// <summary>Exceptions thrown by game messages and coroutines since the last reset (logged, not rethrown).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>
        /// One frame: pending Starts, FixedUpdate, physics step (trigger messages), Update,
        /// coroutines, OnGUI, end-of-frame destroys, scene loads asked for, then the input the
        /// host set for the next frame moves in.
        /// </summary>
        public static void Frame(float dt = 1f / 30f)
        {
            Guard(() =>
            {
                frameCount++;
                Time.deltaTime = dt * Time.timeScale;
                Time.time += Time.deltaTime;
                SceneManager.Tick();
                foreach (var c in Live()) if (c.live && !c.started) { c.started = true; Send(c, "Start"); }
                foreach (var c in Live()) if (c.live && c.started) Send(c, "FixedUpdate");
                Physics.Step();
                foreach (var c in Live()) if (c.live && c.started) Send(c, "Update");
                Coroutine.StepAll();
                foreach (var c in Live()) if (c.live) Send(c, "OnGUI");
                Object.DestroyDue();
            });
            Input.EndFrame();
        }

        public static void RunFrames(int count, float dt = 1f / 30f)
        {
            for (int i = 0; i < count; i++) Frame(dt);
        }

        /// <summary>Runs frames of dt until at least the given seconds have passed.</summary>
        public static void RunSeconds(float seconds, float dt = 1f / 30f) => RunFrames((int)Math.Ceiling(seconds / dt - 1e-3), dt);

        /// <summary>Takes the game object out of the scenes: no messages, not found, kept across loads.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.prefab = true;
            go.RefreshTree();
            return go;
        }

        /// <summary>Calls the named method on every component of the object, as animation and button events do.</summary>
        public static void SendMessage(GameObject go, string method, object arg = null) => Guard(() => go.SendMessageInternal(method, arg));

        public static void Pause() => Guard(() => Broadcast("OnApplicationPause", true));
        public static void Resume() => Guard(() => Broadcast("OnApplicationPause", false));
        public static void Quit() => Guard(() => Broadcast("OnApplicationQuit", null));

        /// <summary>Destroys every object (prefabs too) and clears scenes, time, coroutines, input, physics, the log and the prefs cache.</summary>
        public static void Reset()
        {
            foreach (var g in objects.Where(g => g.transform.parent == null).ToList()) Object.DestroyNow(g);
            objects.Clear();
            Object.ClearDestroys();
            Coroutine.all.Clear();
            SceneManager.Reset();
            Time.time = Time.deltaTime = 0f;
            Time.timeScale = 1f;
            frameCount = 0;
            inFrame = false;
            Physics.Reset();
            Input.Reset();
            PlayerPrefs.ResetCache();
            Debug.lines.Clear();
            Exceptions.Clear();
        }

        static void Guard(Action run)
        {
            bool outer = !inFrame;
            inFrame = true;
            try { run(); }
            finally { if (outer) inFrame = false; }
            if (outer) SceneManager.LoadPending();
        }

        static void Broadcast(string message, object arg)
        {
            foreach (var c in Live()) Send(c, message, arg);
        }

        static List<Component> Live() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();

        /// <summary>
        /// Calls an engine message found by reflection (public or private, on the class or a base
        /// class; the most derived wins). What it throws is logged and kept in Exceptions.
        /// </summary>
        internal static void Send(Component c, string name, object arg = null)
        {
            var key = (c.GetType(), name);
            if (!messages.TryGetValue(key, out var found))
            {
                MethodInfo m = null;
                for (var t = c.GetType(); m == null && t != typeof(Component); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                messages[key] = found = (m, m != null && m.GetParameters().Length == 1);
            }
            if (found.m == null) return;
            try { found.m.Invoke(c, found.arg ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            catch (ArgumentException e) { Report(e); }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.Write("Error: ", e);
        }
    }
}
