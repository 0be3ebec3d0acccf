/*
 * Writes a fixed marker line to the Unity log when ShowAd is called.
 */
using UnityEngine;

public class DebugComponent : MonoBehaviour
{
    public void ShowAd()
    {
        Debug.Log("!$! DebugComponent ShowAd ====================================================");
    }
}
