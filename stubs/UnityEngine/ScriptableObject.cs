// Stand-in for UnityEngine.ScriptableObject: a data asset (made by the host with CreateInstance or new).
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Reflect.New(typeof(T));
    }
}
