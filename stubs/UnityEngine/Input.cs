// Stand-in for UnityEngine.Input (touches, keys, mouse; no axes), fed by the host; Touch, TouchPhase, KeyCode.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    /// <summary>
    /// Only a few of Unity's key codes exist here, with the same numbers Unity uses.
    /// </summary>
    public enum KeyCode { None = 0, Tab = 9, Escape = 27, Space = 32, Alpha3 = 51, B = 98, C = 99, V = 118, X = 120, Z = 122 }

    /// <summary>
    /// Carries only finger, position and phase; Unity's Touch also has deltaPosition, tapCount,
    /// pressure and more.
    /// </summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly List<(int frame, Action apply)> queue = new List<(int, Action)>();
        static readonly Dictionary<string, int> lastFrame = new Dictionary<string, int>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly bool[] mouse = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        static readonly List<Touch> frameTouches = new List<Touch>();
        static readonly Dictionary<int, Vector2> fingers = new Dictionary<int, Vector2>();

        /// <summary>
        /// Unity also offers touchCount and GetTouch, which are absent here.
        /// </summary>
        public static Touch[] touches => frameTouches.ToArray();
        public static Vector3 mousePosition { get; private set; }
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
        public static bool GetMouseButton(int button) => mouse[button];
        public static bool GetMouseButtonDown(int button) => mouseDown[button];
        public static bool GetMouseButtonUp(int button) => mouseUp[button];
        public static float GetAxis(string axisName) => 0f;   // the host feeds no axes or virtual buttons
        public static bool GetButtonDown(string buttonName) => false;
        public static bool GetButtonUp(string buttonName) => false;
        public static bool anyKeyDown => keysDown.Count > 0 || Array.IndexOf(mouseDown, true) >= 0;

        // Host API: each event is seen from the next frame; events on one finger, key or mouse button land one frame apart.
        // Finger 0 also drives mouse button 0 and mousePosition, as on a phone.
        public static void AddTouch(float x, float y, TouchPhase phase, int fingerId = 0) => Queue("touch" + fingerId, () =>
        {
            var p = new Vector2(x, y);
            frameTouches.Add(new Touch { fingerId = fingerId, position = p, phase = phase });
            if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) fingers.Remove(fingerId); else fingers[fingerId] = p;
            if (fingerId != 0) return;
            mousePosition = p;
            if (phase == TouchPhase.Began) Mouse(0, true);
            else if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) Mouse(0, false);
        });
        public static void SetKey(KeyCode key, bool down) => Queue("key" + key, () =>
        {
            if (down ? keys.Add(key) : keys.Remove(key)) (down ? keysDown : keysUp).Add(key);
        });
        public static void PressKey(KeyCode key) { SetKey(key, true); SetKey(key, false); }

        static void Mouse(int button, bool down)
        {
            if (mouse[button] == down) return;
            mouse[button] = down;
            (down ? mouseDown : mouseUp)[button] = true;
        }

        static void Queue(string channel, Action apply)
        {
            int f = Time.frameCount + 1;
            if (lastFrame.TryGetValue(channel, out int last) && last >= f) f = last + 1;
            lastFrame[channel] = f;
            queue.Add((f, apply));
        }

        internal static void NextFrame()
        {
            keysDown.Clear(); keysUp.Clear(); frameTouches.Clear();
            Array.Clear(mouseDown); Array.Clear(mouseUp);
            var held = new Dictionary<int, Vector2>(fingers);
            foreach (var e in queue.FindAll(e => e.frame <= Time.frameCount)) e.apply();
            queue.RemoveAll(e => e.frame <= Time.frameCount);
            foreach (var f in held)
                if (!frameTouches.Exists(t => t.fingerId == f.Key)) frameTouches.Add(new Touch { fingerId = f.Key, position = f.Value, phase = TouchPhase.Stationary });
        }
    }
}
