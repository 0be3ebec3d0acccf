using UnityEngine;

/// <summary>
/// Zerstört Objekt, wenn es weit genug von der Kamera entfernt ist, sodass es niemand mehr sieht
/// </summary>
public class DestroyIfOffScreen : MonoBehaviour
{
    private Transform cameraTransform;

    //Wann soll Objekt gelöscht werden?
    const float MAX_DISTANCE_FROM_CAMERA = 40f;

    void Start()
    {
        cameraTransform = CameraScript.Instance.transform;
    }

    void Update()
    {
        if(Vector2.Distance(transform.position, cameraTransform.position) > MAX_DISTANCE_FROM_CAMERA)
            Destroy(gameObject);
    }
}
