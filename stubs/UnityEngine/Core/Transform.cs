// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform (hierarchy, local and world pose, conversions). Not the real engine.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public partial class Transform : Component, IEnumerable
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent => _parent;
        public Transform root => _parent is null ? this : _parent.root;
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, _parent)) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Engine.ChangingActivity(gameObject, () =>
            {
                _parent?.children.Remove(this);
                _parent = p;
                p?.children.Add(this);
            });
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            var ps = p is null ? Vector3.one : p.lossyScale;
            localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Vector3 position
        {
            get => _parent is null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent is null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent is null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// The scale is multiplied axis by axis up the parents, with rotations ignored; Unity
        /// derives lossyScale from the world matrix, so the two give different values when a
        /// rotated object sits under a parent scaled unevenly.
        /// </summary>
        public Vector3 lossyScale => _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 p)
        {
            var q = localPosition + localRotation * Vector3.Scale(localScale, p);
            return _parent is null ? q : _parent.TransformPoint(q);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var q = Quaternion.Inverse(localRotation) * ((_parent is null ? p : _parent.InverseTransformPoint(p)) - localPosition);
            return new Vector3(Div(q.x, localScale.x), Div(q.y, localScale.y), Div(q.z, localScale.z));
        }
        public Vector3 TransformVector(Vector3 v)
        {
            var q = localRotation * Vector3.Scale(localScale, v);
            return _parent is null ? q : _parent.TransformVector(q);
        }
        public Vector3 InverseTransformVector(Vector3 v)
        {
            var q = Quaternion.Inverse(localRotation) * (_parent is null ? v : _parent.InverseTransformVector(v));
            return new Vector3(Div(q.x, localScale.x), Div(q.y, localScale.y), Div(q.z, localScale.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var r = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRotation * r;
            else rotation = r * rotation;
        }

        // Finds a descendant by a path of names ("a/b"), inactive ones included.
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) is null) return null;
            return t;
        }

        internal IEnumerable<Transform> SelfAndAncestors()
        {
            for (var t = this; t != null; t = t._parent) yield return t;
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (var c in children.ToList())
                foreach (var d in c.SelfAndDescendants()) yield return d;
        }

        // AddComponent<RectTransform>() on a plain object swaps its Transform, as the engine does.
        internal void ReplaceWith(Transform t)
        {
            (t.localPosition, t.localRotation, t.localScale, t._parent) = (localPosition, localRotation, localScale, _parent);
            t.children.AddRange(children);
            foreach (var c in children) c._parent = t;
            if (_parent != null) _parent.children[_parent.children.IndexOf(this)] = t;
            t.gameObject = gameObject;
            gameObject.components[0] = t;
            destroyed = true;
        }
    }

    public partial class RectTransform : Transform
    {
        /// <summary>
        /// Both values are only stored here and never move the object; in Unity, setting
        /// anchoredPosition changes the transform's localPosition, and sizeDelta resizes the
        /// rectangle against its anchors.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
    }
}
