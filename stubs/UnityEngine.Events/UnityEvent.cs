// Stand-in for UnityEngine.Events (UnityAction, UnityEvent): runtime listeners called in the order added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Runtime listeners are not serialized (as in Unity), so an Instantiate copy starts without them.
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] List<UnityAction> calls;
        public void AddListener(UnityAction call) { (calls ??= new List<UnityAction>()).Add(call); }
        public void Invoke() { if (calls != null) foreach (var c in calls.ToArray()) c?.Invoke(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] List<UnityAction<T0>> calls;
        public void AddListener(UnityAction<T0> call) { (calls ??= new List<UnityAction<T0>>()).Add(call); }
        public void Invoke(T0 arg0) { if (calls != null) foreach (var c in calls.ToArray()) c?.Invoke(arg0); }
    }
}
