/*
 * Keeps one instance of T alive across scene loads. The first Awake registers itself and marks it
 * DontDestroyOnLoad, and any later copy destroys its whole game object.
 */
using UnityEngine;

[System.Obsolete("Use Singleton<T> instead.")]
public class PersistentSingleton : MonoBehaviour
{
}

public class PersistentSingleton<T> : PersistentSingleton where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    public virtual void Awake()
    {
        Debug.Log("!$! PersistentSingleton Awake ===============================");
        if (Instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        Instance = this as T;
        DontDestroyOnLoad(Instance);
    }
}
