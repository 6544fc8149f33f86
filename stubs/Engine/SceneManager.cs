// Engine stand-in: UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode). No scene files exist: the host builds a scene's objects in sceneLoaded.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>
    /// Loading a scene destroys every root object not kept by DontDestroyOnLoad (an additive load
    /// keeps them), makes the scene active and raises sceneLoaded. A load asked for during a frame
    /// happens at the end of that frame; one asked for by the host happens at once.
    /// </summary>
    public static class SceneManager
    {
        static Scene active = new Scene { name = "" };
        static readonly List<(string name, LoadSceneMode mode)> pending = new List<(string, LoadSceneMode)>();
        static readonly List<SceneLoad> loads = new List<SceneLoad>();

        /// <summary>Raised after a scene is loaded: the host builds the scene's objects here.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (EngineHost.inFrame) pending.Add((sceneName, mode));
            else Load(sceneName, mode);
        }

        /// <summary>Its progress climbs to 0.9 over three frames, then it waits for allowSceneActivation.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new SceneLoad { scene = sceneName };
            loads.Add(op);
            return op;
        }

        static void Load(string name, LoadSceneMode mode)
        {
            var scene = new Scene { name = name };
            if (mode == LoadSceneMode.Single)
            {
                foreach (var g in EngineHost.objects.Where(g => g.transform.parent == null && !g.prefab && !g.kept).ToList()) Object.DestroyNow(g);
                active = scene;
            }
            sceneLoaded?.Invoke(scene, mode);
        }

        /// <summary>Advances the background loads, at the start of a frame.</summary>
        internal static void Tick()
        {
            foreach (var op in loads.ToList())
            {
                if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.3f);
                else if (op.allowSceneActivation)
                {
                    loads.Remove(op);
                    Load(op.scene, LoadSceneMode.Single);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
        }

        /// <summary>Runs the loads asked for during the frame.</summary>
        internal static void LoadPending()
        {
            while (pending.Count > 0)
            {
                var p = pending[0];
                pending.RemoveAt(0);
                Load(p.name, p.mode);
            }
        }

        internal static void Reset()
        {
            active = new Scene { name = "" };
            pending.Clear();
            loads.Clear();
            sceneLoaded = null;
        }

        sealed class SceneLoad : AsyncOperation
        {
            internal string scene;
        }
    }
}
