// Stand-in for the Unity player itself: the frame loop, object lifecycle messages and the host API.
//
// Host API (for example/ and tests/):
//   SceneManager.RegisterBuilder(string sceneName, Action build)  a scene: build makes its objects.
//   Resources.Register(string path, Func<Object> build)          an asset at a Resources path, built once on first load.
//   Resources.Folder                                              folder of Resources files (default Resources/ beside the assembly).
//   Application.persistentDataPath = folder                       PlayerPrefs and services files (env GAME_DATA_PATH overrides).
//   Engine.Asset<T>(Func<T> build)                                build a prefab/asset: objects made inside are not in the scene
//                                                                 (no messages, not found by Find*, kept across loads); Instantiate copies are.
//   Engine.Boot(string sceneName)                                 load the first scene now; sceneLoaded is raised in the first frame.
//   Engine.Frames(int n)   Engine.Seconds(float s)                run frames of 1/60 s (stop early once quitting).
//   Engine.Quitting                                               true once Application.Quit (or the Android bridge's exit) was called.
//   Input.AddTouch(x, y, TouchPhase, fingerId = 0), Input.SetKey(KeyCode, bool down), Input.PressKey(KeyCode): seen from the next frame.
//
// A scene builder runs like a scene load: Awake/OnEnable of its objects wait until it returns, so it can fill fields first.
// One frame: input; sceneLoaded (after a load); Start of new components; fixed steps as the clock demands (FixedUpdate,
// Physics2D.Simulate, WaitForFixedUpdate coroutines); Start again; Update; coroutines (null, WaitForSeconds, ...);
// LateUpdate; WaitForEndOfFrame coroutines; due Destroy calls; a requested scene load; quitting.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static int assetDepth, loading;
        static readonly List<Component> starts = new List<Component>();
        static readonly List<(Object obj, float due)> doomed = new List<(Object, float)>();
        static bool quitPending, inFrame;

        public static bool Quitting { get; private set; }

        public static void Boot(string sceneName) => SceneManager.Load(sceneName);
        public static void Frames(int n) { for (int i = 0; i < n && !Quitting; i++) Frame(); }
        public static void Seconds(float s) => Frames((int)Math.Ceiling(s / Time.FrameTime - 1e-3));
        public static T Asset<T>(Func<T> build)
        {
            assetDepth++;
            try { return build(); } finally { assetDepth--; }
        }

        static void Frame()
        {
            inFrame = true;
            Time.NextFrame();
            Input.NextFrame();
            SceneManager.RaiseLoaded();
            RunStarts();
            while (Time.NextFixedStep())
            {
                Time.inFixed = true;
                try
                {
                    Broadcast("FixedUpdate", null, Updating);
                    try { Physics2D.Simulate(Time.fixedDeltaTime); } catch (Exception e) { Debug.LogException(e); }
                    Routines.Resume(Pass.Fixed);
                }
                finally { Time.inFixed = false; }
            }
            RunStarts();
            Broadcast("Update", null, Updating);
            Routines.Resume(Pass.Update);
            Broadcast("LateUpdate", null, Updating);
            Routines.Resume(Pass.EndOfFrame);
            DestroyDue();
            SceneManager.LoadPending();
            DestroyDue();   // what the new scene destroyed while waking (duplicate singletons) goes before its first Start/Update
            if (quitPending) Shutdown();
            objects.RemoveAll(g => g.destroyed);
            inFrame = false;
        }

        static bool Updating(Component c) => c.enabledOn && c.started;

        static void Broadcast(string message, object arg, Func<Component, bool> gate)
        {
            foreach (var go in objects.ToArray())
            {
                var cs = go.components;
                for (int i = 0; i < cs.Count && !go.destroyed; i++)
                {
                    var c = cs[i];
                    if (c.destroyed || !gate(c)) continue;
                    var h = Reflect.Method(c.GetType(), message, arg);
                    if (h != null) Run(c, h, arg);
                }
            }
        }

        static void Run(Component c, Reflect.Handler h, object arg)
        {
            if (Reflect.Invoke(c, h, arg) is IEnumerator routine && c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) Routines.Start(mb, routine);
        }
        static void Call(Component c, string message)
        {
            var h = Reflect.Method(c.GetType(), message, null);
            if (h != null) Run(c, h, null);
        }

        // SendMessage and the physics messages: every component of an active object that has the method.
        internal static bool Message(GameObject go, string message, object arg)
        {
            if (go == null || go.asset || !go.activeInHierarchy) return false;
            bool any = false;
            foreach (var c in go.components.ToArray())
            {
                var h = c.destroyed ? null : Reflect.Method(c.GetType(), message, arg);
                if (h != null) { any = true; Run(c, h, arg); }
            }
            return any;
        }

        static void RunStarts()
        {
            var batch = starts.ToArray();
            starts.Clear();
            foreach (var c in batch)
                if (!c.destroyed && c.enabledOn && !c.started) { c.started = true; Call(c, "Start"); }
        }

        // Lifecycle: Awake once the object is active, OnEnable/OnDisable as the component comes and goes.
        internal static void Added(Component c)
        {
            if (loading == 0 && !c.gameObject.asset && c.gameObject.activeInHierarchy) { Wake(c); Enable(c); }
        }
        internal static void Activate(GameObject go)
        {
            if (go.asset || loading > 0 || go.destroyed) return;
            var cs = go.components;
            for (int i = 0; i < cs.Count && go.activeInHierarchy; i++) { Wake(cs[i]); Enable(cs[i]); }
            foreach (var t in go.transform.children.ToArray())
                if (go.activeInHierarchy && t.gameObject.activeSelf) Activate(t.gameObject);
        }
        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray()) Disable(c);
            Routines.StopOn(go);
            foreach (var t in go.transform.children.ToArray()) Deactivate(t.gameObject);
        }
        internal static void Moved(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActive) Activate(go);
            else if (!now && wasActive) Deactivate(go);
        }
        static void Wake(Component c)
        {
            if (c.awake || c.destroyed) return;
            c.awake = true;
            Call(c, "Awake");
        }
        internal static void Enable(Component c)
        {
            if (c.enabledOn || !c.awake || c.destroyed || c is Behaviour b && !b.m_enabled || !c.gameObject.activeInHierarchy) return;
            c.enabledOn = true;
            Call(c, "OnEnable");
            if (!c.started) starts.Add(c);
        }
        internal static void Disable(Component c)
        {
            if (!c.enabledOn) return;
            c.enabledOn = false;
            if (c is Rigidbody2D rb) { rb.velocity = Vector2.zero; rb.angularVelocity = 0f; rb.force = Vector2.zero; }   // its physics body goes; a reactivated one starts at rest
            Call(c, "OnDisable");
        }

        // A scene's objects: Awake/OnEnable once the builder has made and filled them all.
        internal static void Build(Action build)
        {
            int mark = objects.Count;
            loading++;
            try { build(); } catch (Exception e) { Debug.LogException(e); } finally { loading--; }
            for (int i = mark; i < objects.Count; i++) if (objects[i].activeInHierarchy) Activate(objects[i]);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj != null) doomed.Add((obj, t > 0f ? Time.time + t : float.MinValue));
        }
        static void DestroyDue()
        {
            for (int round = 0; round < 10; round++)
            {
                var due = doomed.FindAll(d => d.due <= Time.time);
                if (due.Count == 0) return;
                doomed.RemoveAll(d => d.due <= Time.time);
                foreach (var d in due) DestroyNow(d.obj);
            }
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.asset && assetDepth == 0) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
                Teardown(go);
                go.transform.m_parent?.children.Remove(go.transform);
                go.transform.m_parent = null;
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                Disable(c);
                if (c.awake) Call(c, "OnDestroy");
                Routines.Stop(r => ReferenceEquals(r.owner, c));
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }
        static void Teardown(GameObject go)
        {
            foreach (var c in go.components.ToArray()) Disable(c);
            foreach (var c in go.components.ToArray()) if (c.awake && !c.destroyed) Call(c, "OnDestroy");
            Routines.StopOn(go);
            foreach (var t in go.transform.children.ToArray()) Teardown(t.gameObject);
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
        }

        internal static IEnumerable<GameObject> Live()
        {
            for (int i = 0; i < objects.Count; i++) if (!objects[i].destroyed) yield return objects[i];
        }
        internal static IEnumerable<Object> Find(Type type)
        {
            foreach (var go in Live())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                var cs = go.components;
                for (int i = 0; i < cs.Count; i++) if (!cs[i].destroyed && type.IsInstanceOfType(cs[i])) yield return cs[i];
            }
        }

        // Application.Quit: at the end of the frame OnApplicationQuit reaches every object, then all are destroyed.
        internal static void RequestQuit()
        {
            if (Quitting) return;
            Quitting = quitPending = true;
            if (!inFrame) Shutdown();
        }
        static void Shutdown()
        {
            quitPending = false;
            Broadcast("OnApplicationQuit", null, c => c.awake);
            foreach (var go in objects.ToArray()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.RemoveAll(g => g.destroyed);
            PlayerPrefs.Save();
        }
    }
}
