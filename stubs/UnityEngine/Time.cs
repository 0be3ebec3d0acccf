// Stand-in for UnityEngine.Time: a simulated clock (no sleeping), 60 frames a second, fixed steps of fixedDeltaTime.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameTime = 1f / 60f;
        static double now, fixedNow, unscaled;
        static float scale = 1f, fixedStep = 0.02f;
        internal static bool inFixed;

        public static float time => (float)(inFixed ? fixedNow : now);
        public static float deltaTime => inFixed ? fixedStep : FrameTime * scale;
        public static float unscaledTime => (float)unscaled;
        public static float unscaledDeltaTime => FrameTime;
        /// <summary>
        /// This is the simulated unscaled clock, which only moves forward by 1/60 in each
        /// NextFrame. Unity reads the real time since startup.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaled;
        public static float fixedDeltaTime { get => fixedStep; set => fixedStep = Math.Max(0.0001f, value); }
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }
        public static int frameCount { get; private set; }

        internal static void NextFrame()
        {
            frameCount++;
            unscaled += FrameTime;
            now += FrameTime * scale;
        }

        internal static bool NextFixedStep()
        {
            if (fixedNow + fixedStep > now + 1e-7) return false;
            fixedNow += fixedStep;
            return true;
        }
    }
}
