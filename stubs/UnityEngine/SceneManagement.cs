// Stand-in for UnityEngine.SceneManagement: scenes are builders registered by the host; a load replaces every
// object not kept by DontDestroyOnLoad at the end of the frame, and sceneLoaded is raised at the next frame's start.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>
    /// Only Single exists here. Unity also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> builders = new List<(string, Action)>();
        static Scene active;
        static string pending;
        static AsyncOperation pendingOp;
        static bool raise;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void RegisterBuilder(string sceneName, Action build)
        {
            int i = builders.FindIndex(b => b.name == sceneName);
            if (i >= 0) builders[i] = (sceneName, build); else builders.Add((sceneName, build));
        }

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            if (builders.FindIndex(b => b.name == sceneName) < 0)
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            else pending = sceneName;
        }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            // For a name that isn't registered, Unity gives null. This stub still returns an
            // operation after logging the error.
            return pendingOp = new AsyncOperation { readyFrame = pending == null ? Time.frameCount + 1 : int.MaxValue };
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            foreach (var go in Engine.objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keep) Engine.DestroyNow(go);
            Load(name);
            if (pendingOp != null) pendingOp.readyFrame = Time.frameCount + 1;
            pendingOp = null;
        }

        internal static void Load(string name)
        {
            int i = builders.FindIndex(b => b.name == name);
            if (i < 0) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
            active = new Scene { name = name };
            Engine.Build(builders[i].build);
            raise = true;
        }

        internal static void RaiseLoaded()
        {
            if (!raise) return;
            raise = false;
            if (sceneLoaded == null) return;
            foreach (Action<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList())
                try { h(active, LoadSceneMode.Single); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
