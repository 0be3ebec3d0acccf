// Stand-in for UnityEngine.MonoBehaviour: the base of game scripts, with coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Routines.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = Reflect.Method(GetType(), methodName, value);
            var routine = m == null ? null : Reflect.Invoke(this, m, value) as IEnumerator;
            return routine == null ? null : Routines.Start(this, routine, methodName);
        }
        public void StopCoroutine(IEnumerator routine) => Routines.Stop(c => c.owner == this && c.root == routine);
        public void StopCoroutine(Coroutine routine) => Routines.Stop(c => c == routine);
        public void StopCoroutine(string methodName) => Routines.Stop(c => c.owner == this && c.method == methodName);
        public void StopAllCoroutines() => Routines.Stop(c => c.owner == this);

        public void Invoke(string methodName, float time) => Routines.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Routines.AddInvoke(this, methodName, time, repeatRate);
    }
}
