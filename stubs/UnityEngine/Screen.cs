// Stand-in for UnityEngine.Screen and Resolution: a fixed 1920x1080 screen.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };
        public static void SetResolution(int width, int height, bool fullscreen) { }   // the stand-in's screen keeps its size
    }
}
