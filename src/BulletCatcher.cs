using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// An empty object that catches a bullet and triggers an event
/// </summary>
public class BulletCatcher : MonoBehaviour
{
    public UnityEvent OnCatch;

    public int MinDistanceFromCamera = 4;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer != LayerMask.NameToLayer("PLAYER_BULLET"))
            return;

        Vector3 camera_position = CameraScript.Instance.transform.position;
        if (Mathf.Abs(camera_position.x - transform.position.x) <= MinDistanceFromCamera)
        {
            OnCatch.Invoke();
        }
    }
}
