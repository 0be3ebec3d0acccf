/*
 * Registers the first T to wake as Instance. A later duplicate removes only its own component,
 * leaving its game object alive, and logs a message.
 */
using UnityEngine;

[System.Obsolete("Use Singleton<T> instead.")]
public class Singleton : MonoBehaviour
{
}

public class Singleton<T> : Singleton where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    public virtual void Awake()
    {
        if (Instance != null)
        {
            Destroy(this);
            Debug.Log((this as T).GetType() + ": Instance already exists!");
        }
        else
        {
            Instance = this as T;
        }
    }
}
