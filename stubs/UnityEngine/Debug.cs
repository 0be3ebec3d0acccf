// Stand-in for UnityEngine.Debug: each log call prints one line on standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Always false here; Unity returns true in Editor and development builds.
        /// </summary>
        public static bool isDebugBuild => false;
        public static void Log(object message) => Write("", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception)
        {
            string at = exception.StackTrace?.Split('\n')[0].Trim();
            Write("Exception: ", exception.GetType().Name + ": " + exception.Message + (string.IsNullOrEmpty(at) ? "" : " (" + at + ")"));
        }
        static void Write(string kind, object message) => System.Console.Out.WriteLine(kind + (message ?? "Null"));
    }
}
