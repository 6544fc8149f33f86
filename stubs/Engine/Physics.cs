// Engine stand-in: the engine's physics and scene helpers (Collider, Physics, Ray, RaycastHit, Camera, Terrain, NavMeshAgent).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A box of the given size around its transform's position, moved by center.</summary>
    public class Collider : Component
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public bool enabled = true;
        public bool isTrigger;

        public Bounds bounds => new Bounds(transform.position + center, size);
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;

        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        /// <summary>The enabled colliders of active objects in the scenes.</summary>
        static List<Collider> Live() => Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) =>
            Raycast(new Ray(origin, direction), out hitInfo, float.PositiveInfinity);

        /// <summary>The nearest collider box the ray meets within maxDistance (slab test).</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float best = float.PositiveInfinity;
            foreach (Collider c in Live())
            {
                Bounds b = c.bounds;
                float near = 0f, far = maxDistance;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float o = Axis(ray.origin, i), d = Axis(ray.direction, i), lo = Axis(b.min, i), hi = Axis(b.max, i);
                    if (Math.Abs(d) < 1e-8f)
                    {
                        if (o < lo || o > hi)
                            far = -1f;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < best)
                {
                    best = near;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * near, distance = near, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        /// <summary>The colliders whose box meets the sphere.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Live().Where(c =>
            {
                Bounds b = c.bounds;
                var nearest = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y),
                    Mathf.Clamp(position.z, b.min.z, b.max.z));
                return (nearest - position).sqrMagnitude <= radius * radius;
            }).ToArray();

        static bool Overlap(Bounds a, Bounds b) =>
            Math.Abs(a.center.x - b.center.x) < a.extents.x + b.extents.x &&
            Math.Abs(a.center.y - b.center.y) < a.extents.y + b.extents.y &&
            Math.Abs(a.center.z - b.center.z) < a.extents.z + b.extents.z;

        /// <summary>
        /// One physics step: a trigger and another collider (of another object) that begin to
        /// overlap get OnTriggerEnter on both objects, and OnTriggerExit when they part. A pair
        /// whose collider is disabled, inactive or destroyed is dropped without a message.
        /// </summary>
        internal static void Step()
        {
            List<Collider> live = Live();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(a.bounds, b.bounds))
                        now.Add(_touching.Contains((b, a)) ? (b, a) : (a, b));
                }
            HashSet<(Collider, Collider)> before = _touching;
            _touching = now;
            foreach (var (a, b) in now.Where(p => !before.Contains(p)).ToList())
                Send("OnTriggerEnter", a, b);
            foreach (var (a, b) in before.Where(p => !now.Contains(p) && live.Contains(p.Item1) && live.Contains(p.Item2)).ToList())
                Send("OnTriggerExit", a, b);
        }

        static void Send(string message, Collider a, Collider b)
        {
            a.gameObject.SendMessageInternal(message, b);
            b.gameObject.SendMessageInternal(message, a);
        }

        internal static void Reset() => _touching = new HashSet<(Collider, Collider)>();
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float farClipPlane = 1000f;

        /// <summary>The first enabled camera tagged "MainCamera", or null.</summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.gameObject.tag == "MainCamera");

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        /// <summary>A ray from the camera through a screen point (pixels, origin bottom left); fieldOfView is vertical.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            var local = new Vector3((2f * position.x / pixelWidth - 1f) * h * pixelWidth / pixelHeight, (2f * position.y / pixelHeight - 1f) * h, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    /// <summary>A flat terrain at its transform's height.</summary>
    public class Terrain : Behaviour
    {
        public static Terrain activeTerrain => Object.FindObjectsOfType<Terrain>().FirstOrDefault(t => t.isActiveAndEnabled);

        public float SampleHeight(Vector3 worldPosition) => transform.position.y;
    }

    /// <summary>Walks its transform in a straight line to the destination at speed.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        internal bool isStopped;
        Vector3? _destination;

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            return true;
        }

        public void ResetPath() => _destination = null;

        public void Resume() => isStopped = false;

        void Update()
        {
            if (_destination == null || isStopped)
                return;
            Vector3 to = _destination.Value - transform.position;
            float step = speed * Time.deltaTime;
            if (to.magnitude <= step)
            {
                transform.position = _destination.Value;
                _destination = null;
            }
            else
                transform.position += to.normalized * step;
        }
    }
}
