// Stand-in for UnityEngine's AudioSource and AudioClip: no sound output; a source plays its clip for the clip's length on unscaled (real) time, for ever when looping.
// Host API: AudioClip.Lengths[name] = seconds gives clips of that name (placeholders loaded from Resources included) their length;
//   clip.length = seconds sets one clip's length; new AudioClip() makes a clip (set its name). Default length: 1 second.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public static readonly Dictionary<string, float> Lengths = new Dictionary<string, float>();
        float ownLength = -1f;
        public float length
        {
            get => ownLength >= 0f ? ownLength : name != null && Lengths.TryGetValue(name, out float l) ? l : 1f;
            set => ownLength = value;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float spatialBlend { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }

        bool playing, paused;
        float delay;
        List<float> shots = new List<float>();

        public bool isPlaying => !paused && (playing || shots.Count > 0);

        public void Play() => PlayDelayed(0f);
        public void PlayDelayed(float delay)
        {
            if (!isActiveAndEnabled || clip == null) return;
            playing = true; paused = false; time = 0f;
            this.delay = delay;
        }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (!isActiveAndEnabled || clip == null) return;
            shots.Add(clip.length);
        }
        public void Stop() { playing = paused = false; time = delay = 0f; shots.Clear(); }
        public void Pause() => paused = true;
        public void UnPause() => paused = false;

        void OnEnable()
        {
            Stop();
            if (playOnAwake) Play();
        }

        void OnDisable() => Stop();

        void Update()
        {
            if (paused) return;
            float dt = Time.unscaledDeltaTime, step = dt * System.Math.Abs(pitch);
            for (int i = shots.Count - 1; i >= 0; i--)
                if ((shots[i] -= step) <= 0f) shots.RemoveAt(i);
            if (!playing) return;
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f) return;
                step = -delay * System.Math.Abs(pitch);
                delay = 0f;
            }
            float len = clip != null ? clip.length : 0f;
            time += step;
            if (time < len) return;
            if (loop && len > 0f) time %= len;
            else { playing = false; time = 0f; }
        }
    }
}
