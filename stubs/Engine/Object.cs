// Engine stand-in: UnityEngine.Object (null-on-destroy, Destroy, Instantiate, Find calls, DontDestroyOnLoad).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null and is false as a bool.
    /// </summary>
    public class Object
    {
        string _name = "";
        internal bool destroyed, dying;

        /// <summary>A component's name is its game object's name.</summary>
        public string name
        {
            get { return this is Component c && c.gameObject is GameObject g ? g.name : _name; }
            set { if (this is Component c && c.gameObject is GameObject g) g.name = value; else _name = value; }
        }

        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => base.GetHashCode();

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!Alive(a) && !Alive(b));
        public static bool operator !=(Object a, Object b) => !(a == b);

        static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();

        /// <summary>Destroys at the end of the frame.</summary>
        public static void Destroy(Object obj) => Destroy(obj, 0f);

        /// <summary>Destroys at the end of the first frame at least <paramref name="t"/> seconds (scaled) from now.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (obj) doomed.Add((obj, Time.time + t));
        }

        /// <summary>Runs the destroys that are due: OnDisable, OnDestroy, then the object counts as null.</summary>
        internal static void DestroyDue()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                var due = doomed.Where(d => d.at <= Time.time).ToList();
                if (due.Count == 0) return;
                doomed.RemoveAll(d => d.at <= Time.time);
                foreach (var d in due) DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj || obj.dying) return;
            if (obj is GameObject go)
            {
                var all = go.Subtree();
                foreach (var g in all) g.dying = true;
                foreach (var g in all) foreach (var c in g.components.ToList()) c.Refresh();
                foreach (var g in all)
                    foreach (var c in g.components.ToList()) { c.dying = true; if (c.awoken) EngineHost.Send(c, "OnDestroy"); c.destroyed = true; }
                foreach (var g in all) { g.destroyed = true; EngineHost.objects.Remove(g); }
                go.transform.Detach();
            }
            else if (obj is Component c)
            {
                // A transform is left alone here and nothing is logged, whereas Unity refuses the
                // destroy with an error message.
                if (c is Transform) return;
                c.dying = true;
                c.Refresh();
                if (c.awoken) EngineHost.Send(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static void ClearDestroys() => doomed.Clear();

        /// <summary>Keeps the object's root across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.Root().gameObject.kept = true;
        }

        /// <summary>The components of type T on active game objects in the scenes.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            EngineHost.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static Object Instantiate(Object original) => Clone(original, null, false, null);

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Clone(original, null, false, t => { t.position = position; t.rotation = rotation; });

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) =>
            Clone(original, parent, instantiateInWorldSpace, null);

        /// <summary>
        /// Copies the original's whole game object hierarchy: new game objects and components with
        /// every field copied, references into the copied hierarchy pointed at the copies. The
        /// copy is named original.name + "(Clone)", keeps activeSelf and wakes at once when active.
        /// </summary>
        static Object Clone(Object original, Transform parent, bool worldStays, Action<Transform> place)
        {
            // Only game objects and components can be cloned here: any other kind of Object fails
            // this cast and throws, whereas Unity's Instantiate also clones other Object types,
            // such as ScriptableObjects.
            var src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var root = CopyTree(src, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                CopyFields(pair.Key, pair.Value, map, 0);
            if (parent != null) root.transform.SetParent(parent, false);
            if (parent == null ? place == null : worldStays) { root.transform.position = src.transform.position; root.transform.rotation = src.transform.rotation; }
            place?.Invoke(root.transform);
            foreach (var g in root.Subtree()) g.prefab = false;
            root.RefreshTree();
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, activeSelf = src.activeSelf };
            map[src] = go;
            if (src.transform is RectTransform srt) go.UseRectTransform().sizeDelta = srt.sizeDelta;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            map[src.transform] = go.transform;
            foreach (var c in src.components.Skip(1))
            {
                var copy = (Component)New(c.GetType());
                copy.gameObject = go;
                if (c is Behaviour b) ((Behaviour)copy).enabledSelf = b.enabledSelf;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        /// <summary>Copies the fields declared below the engine's own base classes.</summary>
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (var t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) continue;
                // Private fields are copied even when not marked for serialization, whereas Unity
                // copies only serialized fields and leaves the rest at the new instance's initial
                // values.
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Copyable(f.FieldType)) f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
            }
        }

        /// <summary>
        /// Values, strings, engine objects, arrays, lists, UnityEvents and [Serializable] classes
        /// are copied; other references (C# events, dictionaries) keep the copy's own initial
        /// value, as the engine does not carry them over.
        /// </summary>
        static bool Copyable(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || (!typeof(Delegate).IsAssignableFrom(t) && !t.IsInterface
            && !t.IsAbstract && !typeof(IDictionary).IsAssignableFrom(t) && (t.Namespace == "UnityEngine.Events" || (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"))));

        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType || depth > 10) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (v is IList list)
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in list) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            if (!Copyable(v.GetType())) return v;
            var copy = New(v.GetType());
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
