// Stand-in for UnityEngine.Object: names, instance ids, "== null" once destroyed, Instantiate, Destroy, FindObjectOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        string m_name = "";
        internal bool destroyed;

        public Object()
        {
            if (!Reflect.IsStub(GetType())) Reflect.FillEmpty(this);
        }

        public string name
        {
            get { return this is Component c && c.gameObject != null ? c.gameObject.name : m_name; }
            set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else m_name = value ?? ""; }
        }

        public int GetInstanceID() => id;
        public override int GetHashCode() => id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, true, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
            => Clone(original, parent, instantiateInWorldSpace, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => Clone(original, parent, true, position, rotation);

        static T Clone<T>(T original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = (Object)Reflect.New(original.GetType());
                map[original] = copy;
                Reflect.CopyInto(original, copy, map);
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            GameObject root = CopyTree(src, map);
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component c && !(c is Transform)) Reflect.CopyInto(c, pair.Value, map);
            root.name = src.name + "(Clone)";
            Transform rt = root.transform, st = src.transform;
            rt.localScale = st.localScale;
            rt.localPosition = position ?? (worldStays ? st.position : st.localPosition);
            rt.localRotation = rotation ?? (worldStays ? st.rotation : st.localRotation);
            if (parent != null) rt.Link(parent, worldStays || position.HasValue);
            if (root.activeInHierarchy) Engine.Activate(root);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.SetActiveRaw(src.activeSelf);
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Reflect.New(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                var cc = CopyTree(child.gameObject, map).transform;
                cc.localPosition = child.localPosition;
                cc.localRotation = child.localRotation;
                cc.localScale = child.localScale;
                cc.Link(go.transform, false);
            }
            return go;
        }

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
        public static void DestroyObject(Object obj, float t = 0f) => Engine.Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object marks the root of its whole hierarchy to be kept here, while Unity
            // warns that this call works only for root GameObjects or for components on them.
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in Engine.Find(type)) return o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => new List<Object>(Engine.Find(typeof(T))).ConvertAll(o => (T)o).ToArray();
    }
}
