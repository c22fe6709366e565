// Stand-in for the Unity engine: 2D transforms (position, z rotation, scale, parents and children).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 lpos;
        internal float langle;
        internal Vector3 lscale = Vector3.one;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        internal static float Normalize(float a) { a %= 360f; if (a < 0) a += 360f; return a >= 360f ? 0f : a; }
        static Vector3 Rotate(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180.0, c = Math.Cos(r), s = Math.Sin(r);
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
        }
        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        internal float worldAngle => (parentTransform == null ? 0 : parentTransform.worldAngle) + langle;
        internal Vector3 lossyScale => parentTransform == null ? lscale : Mul(parentTransform.lossyScale, lscale);

        public Vector3 localPosition { get => lpos; set => lpos = value; }
        public Vector3 localScale { get => lscale; set => lscale = value; }
        public Vector3 position
        {
            get => parentTransform == null ? lpos : parentTransform.position + Rotate(Mul(parentTransform.lossyScale, lpos), parentTransform.worldAngle);
            set
            {
                if (parentTransform == null) { lpos = value; return; }
                var d = Rotate(value - parentTransform.position, -parentTransform.worldAngle);
                var s = parentTransform.lossyScale;
                lpos = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }
        public Vector3 eulerAngles
        {
            get => new Vector3(0, 0, Normalize(worldAngle));
            set => langle = value.z - (parentTransform == null ? 0 : parentTransform.worldAngle);
        }
        public Quaternion rotation { get => Quaternion.Euler(0, 0, worldAngle); set => eulerAngles = value.eulerAngles; }

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        internal Transform root => parentTransform == null ? this : parentTransform.root;

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            float angle = worldAngle;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            langle = angle - (p == null ? 0 : p.worldAngle);
            var ps = p == null ? Vector3.one : p.lossyScale;
            lscale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
        }

        /// <summary>
        /// Matches only a direct child by its exact name, whereas Unity also takes a path such as
        /// a/b through grandchildren.
        /// </summary>
        public Transform Find(string n) => children.Find(c => c.gameObject.name == n);

        public void Translate(float x, float y, float z) => position += Rotate(new Vector3(x, y, z), worldAngle);
        /// <summary>
        /// Only the z angle counts here; Unity also turns the transform about x and y.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) { langle += zAngle; }

        // A RectTransform replaces the plain transform of a UI object, keeping its place in the tree.
        internal void TakeOver(Transform old)
        {
            lpos = old.lpos; langle = old.langle; lscale = old.lscale;
            parentTransform = old.parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            foreach (var c in old.children) { children.Add(c); c.parentTransform = this; }
        }
        internal void CopyFrom(Transform o) { lpos = o.lpos; langle = o.langle; lscale = o.lscale; }
    }

    /// <summary>
    /// Adds none of Unity's anchors, pivot or size, so a UI object is placed like a plain
    /// transform.
    /// </summary>
    public class RectTransform : Transform { }
}
