// Stand-in for UnityEngine's ParticleSystem (+ modules, renderers): no particles drawn, but play/stop state runs on a duration clock (scaled time); emitted particles count as alive for 1 second.
namespace UnityEngine
{
    public class ParticleSystemRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Particles count as alive for a fixed 1 second after the last emission, whatever the
        /// settings. A Unity system's default start lifetime is 5 seconds.
        /// </summary>
        const float Lifetime = 1f;
        float duration = 5f, clock, aliveUntil = float.NegativeInfinity;
        bool looping = true, awakePlay = true, emitOn = true, playing, emitting;
        MinMaxCurve rate = 10f, startRot;
        SkinnedMeshRenderer shapeSkin;

        public bool isPlaying => playing;
        public bool isEmitting => emitting;
        public float startSize { get; set; } = 1f;
        public bool loop { get => looping; set => looping = value; }
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        /// <summary>
        /// Returns an empty module with no settings, unlike Unity's module, which has its own
        /// properties.
        /// </summary>
        public RotationOverLifetimeModule rotationOverLifetime => new RotationOverLifetimeModule();

        public void Play(bool withChildren = true) => Each(withChildren, p => p.Begin());
        public void Stop(bool withChildren = true) => Each(withChildren, p => p.End());
        public bool IsAlive(bool withChildren = true)
        {
            bool alive = false;
            Each(withChildren, p => alive |= p.playing || Time.time < p.aliveUntil);
            return alive;
        }

        void Each(bool withChildren, System.Action<ParticleSystem> act)
        {
            act(this);
            if (withChildren)
                foreach (var p in GetComponentsInChildren<ParticleSystem>())
                    if (p != this) act(p);
        }

        void Begin()
        {
            if (!emitting) clock = 0f;
            playing = emitting = true;
            if (emitOn) aliveUntil = Time.time + Lifetime;
        }

        void End()
        {
            playing = emitting = false;
            clock = 0f;
        }

        void OnEnable()
        {
            End();
            aliveUntil = float.NegativeInfinity;
            if (awakePlay) Begin();
        }

        void OnDisable()
        {
            End();
            aliveUntil = float.NegativeInfinity;
        }

        void Update()
        {
            if (!playing) return;
            if (!emitting) { if (Time.time >= aliveUntil) playing = false; return; }
            if (emitOn) aliveUntil = Time.time + Lifetime;
            clock += Time.deltaTime;
            if (clock < duration) return;
            if (looping) clock = duration > 0f ? clock % duration : 0f;
            else emitting = false;
        }

        public struct MinMaxCurve
        {
            public float constant { get; set; }
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MainModule
        {
            readonly ParticleSystem s;
            internal MainModule(ParticleSystem s) { this.s = s; }
            /// <summary>
            /// There is no check here. Unity does not allow changing the duration while the system
            /// is playing and logs a warning instead.
            /// </summary>
            public float duration { get => s.duration; set => s.duration = value; }
            public bool loop { get => s.looping; set => s.looping = value; }
            public bool playOnAwake { get => s.awakePlay; set => s.awakePlay = value; }
            public MinMaxCurve startRotation { get => s.startRot; set => s.startRot = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem s;
            internal EmissionModule(ParticleSystem s) { this.s = s; }
            public bool enabled { get => s.emitOn; set => s.emitOn = value; }
            /// <summary>
            /// The rate is stored but not used. With emission on, the system counts as alive even
            /// at a rate of 0, where Unity would emit nothing.
            /// </summary>
            public MinMaxCurve rateOverTime { get => s.rate; set => s.rate = value; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem s;
            internal ShapeModule(ParticleSystem s) { this.s = s; }
            public SkinnedMeshRenderer skinnedMeshRenderer { get => s.shapeSkin; set => s.shapeSkin = value; }
        }

        public struct RotationOverLifetimeModule { }
    }
}
