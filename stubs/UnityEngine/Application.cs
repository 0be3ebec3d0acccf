// Stand-in for UnityEngine.Application (an Android player) and RuntimePlatform.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsPlayer = 2, Android = 11 }

    public static class Application
    {
        static string dataFolder;

        // Host sets it; the environment variable GAME_DATA_PATH overrides it.
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = dataFolder ?? Path.Combine(Path.GetTempPath(), "game-data");
                Directory.CreateDirectory(p);
                return p;
            }
            set => dataFolder = value;
        }
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>
        /// Fixed here, where Unity returns the built app's bundle identifier.
        /// </summary>
        public static string identifier => "com.example.tankgame";
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Only prints it; Unity asks the system to open the URL.
        /// </summary>
        public static void OpenURL(string url) => System.Console.WriteLine("OpenURL: " + url);
        public static void Quit() => Engine.RequestQuit();
    }
}
