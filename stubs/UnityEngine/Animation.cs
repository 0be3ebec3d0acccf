// Stand-in for UnityEngine's Animator and AnimationClip: nothing is animated; the Animator records triggers and the state played, runs known states on scaled time and fires their animation events.
// Host API (states and transitions are shared by all Animators, by state name):
//   Animator.DefineState(string state, float length, bool loop, params (float time, string function)[] events)
//       a state's length in seconds, loop flag and animation events; while the state plays each event is sent with
//       gameObject.SendMessage(function) when the state's time passes its time (again on each loop); a non-looping state stays at its end.
//   Animator.DefineTransition(string fromState, string trigger, string toState)
//       fromState null = from any state; trigger null = when fromState reaches its end; a set trigger is used up by the transition.
//   animator.entryState (public field): the state played when the Animator is enabled (it resets, as Unity's does, when disabled).
//   Animator.parameters lists the triggers named in the transitions.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        sealed class StateDef { public float length; public bool loop; public (float time, string function)[] events; }
        sealed class Run { public string state; public float time, fired; public HashSet<string> triggers = new HashSet<string>(); }

        static readonly Dictionary<string, StateDef> states = new Dictionary<string, StateDef>();
        static readonly List<(string from, string trigger, string to)> transitions = new List<(string, string, string)>();

        public static void DefineState(string state, float length, bool loop, params (float time, string function)[] events) =>
            states[state] = new StateDef { length = length, loop = loop, events = (events ?? new (float, string)[0]).OrderBy(e => e.time).ToArray() };
        public static void DefineTransition(string fromState, string trigger, string toState)
        {
            if (!transitions.Contains((fromState, trigger, toState))) transitions.Add((fromState, trigger, toState));
        }

        public string entryState;
        [System.NonSerialized] Run run;
        Run R => run ?? (run = new Run());

        public AnimatorControllerParameter[] parameters =>
            transitions.Where(t => t.trigger != null).Select(t => t.trigger).Distinct().Select(n => new AnimatorControllerParameter { name = n }).ToArray();

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return (int)h;
            }
        }

        public bool HasState(int layerIndex, int stateID) => states.Keys.Any(s => StringToHash(s) == stateID);
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            var r = R;
            Enter(r, stateName);
            if (normalizedTime > 0f && states.TryGetValue(stateName, out var d)) r.time = r.fired = normalizedTime * d.length;
        }
        public void SetTrigger(string name) => R.triggers.Add(name);
        public void ResetTrigger(string name) => R.triggers.Remove(name);
        public bool GetBool(string name) => R.triggers.Contains(name);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var r = R;
            if (r.state == null) return default;
            states.TryGetValue(r.state, out var d);
            return new AnimatorStateInfo(r.state, d != null && d.loop);
        }

        static void Enter(Run r, string state) { r.state = state; r.time = 0f; r.fired = -1f; }

        void OnEnable()
        {
            var r = R;
            if (r.state == null && !string.IsNullOrEmpty(entryState)) Enter(r, entryState);
        }

        void OnDisable() => run = null;

        void Update()
        {
            var r = R;
            if (r.state == null) return;
            foreach (var t in transitions)
                if (t.trigger != null && (t.from == null || t.from == r.state) && r.triggers.Remove(t.trigger)) { Enter(r, t.to); break; }
            if (!states.TryGetValue(r.state, out var d)) return;
            string state = r.state;
            float end = r.time + Time.deltaTime;
            while (true)
            {
                float stop = System.Math.Min(end, d.length), from = r.fired;
                foreach (var e in d.events)
                {
                    if (e.time <= from || e.time > stop) continue;
                    gameObject.SendMessage(e.function);
                    if (run != r || r.state != state) return;
                }
                r.time = r.fired = stop;
                if (end < d.length) return;
                var exit = transitions.FirstOrDefault(t => t.trigger == null && t.from == state);
                if (exit.to != null) { Enter(r, exit.to); return; }
                if (!d.loop || d.length <= 0f) return;
                end -= d.length;
                r.time = r.fired = 0f;
            }
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string name;
        public bool loop { get; }
        internal AnimatorStateInfo(string name, bool loop)
        {
            this.name = name; this.loop = loop;
        }
        public bool IsName(string name) => name != null && (name == this.name || name == "Base Layer." + this.name);
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
    }
}
