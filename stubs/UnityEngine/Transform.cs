// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy (parent, children, paths) and
// local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp = Vector3.zero, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 position
        {
            get => m_parent is null ? lp : m_parent.TransformPoint(lp);
            set => lp = m_parent is null ? value : m_parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_parent is null ? lr : m_parent.rotation * lr;
            set => lr = m_parent is null ? value : Inverse(m_parent.rotation) * value;
        }
        public Vector3 lossyScale => m_parent is null ? ls : Mul(m_parent.lossyScale, ls);
        public Vector3 right => rotation * Vector3.right;
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lr * Mul(ls, p) + lp;
            return m_parent is null ? v : m_parent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = m_parent is null ? p : m_parent.InverseTransformPoint(p), v = Inverse(lr) * (q - lp);
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }

        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Rotate(Vector3 eulers) => lr = lr * Quaternion.Euler(eulers);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public Transform parent { get => m_parent; set => SetParent(value); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (var x = p; !(x is null); x = x.m_parent)
                if (ReferenceEquals(x, this)) { Debug.LogError("Cannot make " + name + " a child of itself or of one of its children."); return; }
            bool was = gameObject.activeInHierarchy;
            Link(p, worldPositionStays);
            Engine.Moved(gameObject, was);
        }
        internal void Link(Transform p, bool worldStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            m_parent?.children.Remove(this);
            m_parent = p;
            p?.children.Add(this);
            if (!worldStays) return;
            position = pos;
            rotation = rot;
            Vector3 ps = p is null ? Vector3.one : p.lossyScale;
            ls = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
        }
        internal void ReplaceWith(Transform t)
        {
            t.gameObject = gameObject;
            t.lp = lp; t.lr = lr; t.ls = ls; t.m_parent = m_parent;
            if (!(m_parent is null)) m_parent.children[m_parent.children.IndexOf(this)] = t;
            foreach (var c in children) { c.m_parent = t; t.children.Add(c); }
            children.Clear();
            gameObject.components[0] = t;
            destroyed = true;
        }

        public Transform root => m_parent is null ? this : m_parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
                if (part.Length > 0 && (t = t.children.Find(c => c.name == part)) == null) return null;
            return t;
        }

        static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static float Div(float a, float b) => b == 0f ? 0f : a / b;
    }

    /// <summary>
    /// This adds nothing to Transform. Unity's RectTransform has anchors, pivot, sizeDelta and
    /// rect.
    /// </summary>
    public class RectTransform : Transform { }
}
