// Stand-in for UnityEngine.GameObject: components, active state, layer, tag, Find, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool asset = Engine.assetDepth > 0;
        internal bool keep;
        bool active = true;
        string m_tag = "Untagged";

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            Transform t = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            t.gameObject = this;
            this.components.Add(t);
            if (!asset) Engine.objects.Add(this);
            foreach (var c in components) AddComponent(c);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        /// <summary>
        /// Any int is stored here; Unity accepts only layers 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted and null becomes "Untagged"; Unity throws when given a tag not
        /// defined in the project.
        /// </summary>
        public string tag { get => m_tag; set => m_tag = value ?? "Untagged"; }
        public bool CompareTag(string tag) => m_tag == tag;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Engine.Moved(this, was);
        }
        internal void SetActiveRaw(bool value) => active = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) ((Transform)components[0]).ReplaceWith(new RectTransform());
                return transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && !r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Reflect.New(type);
            Attach(c);
            Engine.Added(c);
            return c;
        }
        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(transform, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            foreach (var c in t.gameObject.components) if (c is T x) list.Add(x);
            foreach (var child in t.children) Collect(child, includeInactive, list);
        }
        public T GetComponentInParent<T>()
        {
            var all = GetComponentsInParent<T>();
            return all.Length > 0 ? all[0] : default;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.components) if (c is T x) list.Add(x);
            return list.ToArray();
        }

        /// <summary>
        /// Only the one-argument form exists here; Unity also has overloads taking a value and
        /// SendMessageOptions.
        /// </summary>
        public void SendMessage(string methodName)
        {
            if (!Engine.Message(this, methodName, null) && activeInHierarchy && !asset)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // name, or a path "a/b" matched from the end (a leading "/" anchors it at a root), over active objects.
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (var go in Engine.Live())
            {
                if (!go.activeInHierarchy) continue;
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.name == parts[i]) { t = t.parent; i--; }
                if (i < 0 && (t == null || !name.StartsWith("/"))) return go;
            }
            return null;
        }

        /// <summary>
        /// A tag not defined in the project gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in Engine.Live()) if (go.activeInHierarchy && go.m_tag == tag) return go;
            return null;
        }
    }
}
