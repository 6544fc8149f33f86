// Engine stand-in: UnityEngine.GameObject, Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A game object: a transform and components. New ones go into the active scene, active.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>Outside any scene (a prefab, or a copy being built): no messages, not found.</summary>
        internal bool prefab;
        /// <summary>Kept across scene loads (DontDestroyOnLoad).</summary>
        internal bool kept;

        public Transform transform { get; private set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        internal bool activeInHierarchy => !dying && activeSelf && !prefab && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool hidden)
        {
            this.name = name;
            prefab = hidden;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            EngineHost.objects.Add(this);
        }

        /// <summary>The first active game object in the scenes with that tag.</summary>
        public static GameObject FindGameObjectWithTag(string tag) => EngineHost.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        /// <summary>Runs OnEnable/OnDisable (and the first Awake) where activity in the hierarchy changed.</summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            RefreshTree();
        }

        internal void RefreshTree()
        {
            foreach (var g in Subtree()) foreach (var c in g.components.ToList()) c.Refresh();
        }

        internal List<GameObject> Subtree()
        {
            var list = new List<GameObject> { this };
            foreach (var t in transform.children) list.AddRange(t.gameObject.Subtree());
            return list;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds the components [RequireComponent] names first, where missing.</summary>
        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in r.types)
                    if (!components.Any(t.IsInstanceOfType)) AddComponent(t);
            if (typeof(Transform).IsAssignableFrom(type)) return UseRectTransform();
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            c.Refresh();
            return c;
        }

        /// <summary>Swaps the plain transform for a RectTransform, as UI objects have.</summary>
        internal RectTransform UseRectTransform()
        {
            if (transform is RectTransform rt) return rt;
            rt = new RectTransform { gameObject = this };
            rt.Take(transform);
            components[0] = transform = rt;
            return rt;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Searches this object and its children, depth first, on active objects only.</summary>
        public T GetComponentInChildren<T>()
        {
            if (!activeSelf) return default;
            foreach (var c in components) if (c is T t) return t;
            foreach (var child in transform.children)
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>Calls the named message on every component that has it.</summary>
        internal void SendMessageInternal(string method, object arg)
        {
            foreach (var c in components.ToList()) EngineHost.Send(c, method, arg);
        }
    }

    /// <summary>A part of a game object.</summary>
    public class Component : Object
    {
        /// <summary>awoken: Awake ran; live: OnEnable ran and OnDisable not since; started: Start ran.</summary>
        internal bool awoken, live, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponents<T>() => gameObject.components.OfType<T>().ToArray();

        /// <summary>Searches this object, then its parents.</summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<T>() is T found) return found;
            return default;
        }

        /// <summary>
        /// Brings the engine's messages up to date with the object's state: Awake the first time its
        /// game object is active in the hierarchy, then OnEnable/OnDisable as it turns on or off.
        /// </summary>
        internal void Refresh()
        {
            bool act = !dying && gameObject.activeInHierarchy;
            if (act && !awoken)
            {
                awoken = true;
                EngineHost.Send(this, "Awake");
                act = !dying && gameObject.activeInHierarchy;
            }
            if (!act) (this as MonoBehaviour)?.StopAll();
            bool on = act && (!(this is Behaviour b) || b.enabledSelf);
            if (on == live) return;
            live = on;
            EngineHost.Send(this, on ? "OnEnable" : "OnDisable");
        }
    }

    /// <summary>A component that can be turned on and off.</summary>
    public class Behaviour : Component
    {
        internal bool enabledSelf = true;

        public bool enabled
        {
            get { return enabledSelf; }
            set { if (enabledSelf == value) return; enabledSelf = value; Refresh(); }
        }

        public bool isActiveAndEnabled => live;
    }

    /// <summary>A game script. Its coroutines stop when its game object goes inactive or it is destroyed.</summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine to its first yield at once, then once a frame after Update.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Coroutine.all.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        internal void StopAll()
        {
            foreach (var co in Coroutine.all) if (co.owner == this) co.done = true;
        }
    }

    /// <summary>A data object outside any game object.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }
}
