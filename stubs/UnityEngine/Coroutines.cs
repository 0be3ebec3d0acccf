// Stand-in for Unity's coroutine scheduler, its yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float due;
        internal int frame, stamp;
        internal bool done;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Unity makes this a CustomYieldInstruction, which is an IEnumerator; here it is a plain
    /// YieldInstruction that the scheduler checks against realtimeSinceStartup.
    /// </summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal int readyFrame = Time.frameCount + 1;
        /// <summary>
        /// Done from the frame after the operation is made, whatever it loads; Unity's isDone
        /// follows the real load, and Unity also offers progress, allowSceneActivation and
        /// completed, absent here.
        /// </summary>
        public bool isDone => Time.frameCount >= readyFrame;
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    internal enum Pass { Update, Fixed, EndOfFrame }

    internal static class Routines
    {
        static readonly List<Coroutine> all = new List<Coroutine>();
        static int stamps;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy || owner.gameObject.asset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            all.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(Predicate<Coroutine> which)
        {
            foreach (var c in all) if (which(c)) c.done = true;
        }
        internal static void StopOn(GameObject go) => Stop(c => ReferenceEquals(c.owner.gameObject, go));

        // Runs the coroutine to its next yield: a nested IEnumerator runs at once, anything else is waited for.
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count > 0) continue;
                    c.done = true;
                    foreach (var waiter in all.FindAll(x => x.wait == c && !x.done)) Step(waiter);   // yield return StartCoroutine(...)
                    return;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y;
                c.frame = Time.frameCount;
                c.stamp = ++stamps;
                if (y is WaitForSeconds w) c.due = Time.time + w.seconds;
                else if (y is WaitForSecondsRealtime r) c.due = Time.realtimeSinceStartup + r.seconds;
                return;
            }
        }

        internal static void Resume(Pass pass)
        {
            int mark = stamps;
            foreach (var c in all.ToArray())
            {
                if (c.done || c.stamp > mark) continue;
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (Ready(c, pass)) Step(c);
            }
            all.RemoveAll(c => c.done);
        }

        static bool Ready(Coroutine c, Pass pass)
        {
            if (c.wait is WaitForFixedUpdate) return pass == Pass.Fixed;
            if (c.wait is WaitForEndOfFrame) return pass == Pass.EndOfFrame;
            if (pass != Pass.Update || c.frame >= Time.frameCount) return false;
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.time >= c.due;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= c.due;
                case Coroutine co: return co.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }
    }
}
