// Engine stand-in: UnityEngine.Transform and RectTransform (parent/child hierarchy, world position and rotation).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Position, rotation and scale relative to the parent; the world values are worked out
    /// through the parents.
    /// </summary>
    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Transform parent => _parent;

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { Face(value); }
        }

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>With worldPositionStays the world position, rotation and scale are kept.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 pos = position, scale = Lossy();
            Quaternion rot = rotation;
            Detach();
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = p == null ? scale : Div(scale, p.Lossy());
            }
            if (was != gameObject.activeInHierarchy) gameObject.RefreshTree();
        }

        public void LookAt(Transform target) => Face(target.position - position);
        public void LookAt(Vector3 worldPosition) => Face(worldPosition - position);

        /// <summary>Turns by the Euler angles about its own axes.</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        /// <summary>Points forward along the direction, with up kept up; a zero direction changes nothing.</summary>
        void Face(Vector3 d)
        {
            if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d);
        }

        Vector3 TransformPoint(Vector3 p)
        {
            var v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return _parent == null ? v : _parent.TransformPoint(v);
        }

        Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = _parent == null ? p : _parent.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(localRotation) * (v - localPosition), localScale);
        }

        Vector3 Lossy() => _parent == null ? localScale : Vector3.Scale(_parent.Lossy(), localScale);
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);

        internal Transform Root() => _parent == null ? this : _parent.Root();

        internal void Detach()
        {
            _parent?.children.Remove(this);
            _parent = null;
        }

        /// <summary>Takes the place of another transform on the same game object.</summary>
        internal void Take(Transform old)
        {
            localPosition = old.localPosition;
            localRotation = old.localRotation;
            localScale = old.localScale;
            _parent = old._parent;
            if (_parent != null) _parent.children[_parent.children.IndexOf(old)] = this;
            foreach (var c in old.children) { c._parent = this; children.Add(c); }
        }
    }

    /// <summary>The transform of a UI object.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }
}
