// Stand-in for UnityEngine.MonoBehaviour: the base of game scripts, with coroutines.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Routines.Start(this, routine);
        public void StopCoroutine(IEnumerator routine) => Routines.Stop(c => c.owner == this && c.root == routine);
        public void StopCoroutine(Coroutine routine) => Routines.Stop(c => c == routine);
    }
}
