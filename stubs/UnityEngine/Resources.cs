// Stand-in for UnityEngine.Resources and TextAsset. An asset path is answered by a builder the host registered,
// else by a file under Resources.Folder: text files (.txt .csv .json .xml .bytes) are TextAssets, other files a
// blank placeholder of the asked type named after the file.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly string[] TextExtensions = { ".txt", ".csv", ".json", ".xml", ".bytes" };
        static readonly Dictionary<string, Func<Object>> builders = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static SortedDictionary<string, string> files;   // lower-case path without extension -> file

        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static void Register(string path, Func<Object> build) => builders[Norm(path)] = build;

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        static Object Load(string path, Type type)
        {
            path = Norm(path);
            if (builders.ContainsKey(path)) return Fit(Built(path), type);
            return Files().TryGetValue(path.ToLowerInvariant(), out string file) ? FromFile(path, file, type) : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Norm(path).ToLowerInvariant(), prefix = dir.Length == 0 ? "" : dir + "/";
            var found = new SortedDictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
            foreach (var f in Files())
                if (f.Key.StartsWith(prefix) && FromFile(f.Key, f.Value, typeof(T)) is Object o) found[f.Key] = o;
            foreach (var b in new List<string>(builders.Keys))
                if (b.ToLowerInvariant().StartsWith(prefix) && Fit(Built(b), typeof(T)) is Object o) found[b] = o;
            var all = new List<T>();
            foreach (var o in found.Values) all.Add((T)o);
            return all.ToArray();
        }

        /// <summary>
        /// The asset is loaded at once, inside this call. Unity loads it over later frames.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { asset = Load<T>(path) };
        /// <summary>
        /// This empty body frees nothing, and the Resources cache keeps the asset. Unity's
        /// UnloadAsset releases the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        static string Norm(string path) => path.Replace('\\', '/').Trim().Trim('/');

        static Object Built(string path)
        {
            if (!cache.TryGetValue(path, out var o) || o == null) cache[path] = o = Engine.Asset(builders[path]);
            return o;
        }

        static Object Fit(Object o, Type type)
        {
            if (type.IsInstanceOfType(o)) return o;
            return o is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
        }

        static Object FromFile(string path, string file, Type type)
        {
            string key = path + "|" + type.FullName;
            if (cache.TryGetValue(key, out var o)) return o;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (Array.IndexOf(TextExtensions, ext) >= 0)
                o = type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(File.ReadAllText(file)) : null;
            else if (!type.IsAbstract && !typeof(Component).IsAssignableFrom(type))
                o = Engine.Asset(() => type == typeof(GameObject) ? new GameObject() : (Object)Reflect.New(type));
            if (o != null) o.name = Path.GetFileNameWithoutExtension(file);
            return cache[key] = o;
        }

        static SortedDictionary<string, string> Files()
        {
            if (files != null) return files;
            files = new SortedDictionary<string, string>(StringComparer.Ordinal);
            if (Directory.Exists(Folder))
                foreach (var f in Directory.GetFiles(Folder, "*", SearchOption.AllDirectories))
                {
                    if (f.EndsWith(".meta")) continue;
                    string rel = Path.GetRelativePath(Folder, f).Replace('\\', '/');
                    string key = (Path.ChangeExtension(rel, null) ?? rel).ToLowerInvariant();
                    if (!files.ContainsKey(key)) files[key] = f;
                }
            return files;
        }
    }
}
