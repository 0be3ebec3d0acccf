using UnityEngine;

/// <summary>
/// Parent class for all the interactable objects.
/// An "interactable", is an object that can triggers effects when it comes into contact with th eplayer object
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class Interactable : MonoBehaviour
{
    private const string LAYER_NAME = "ITEMS";

    public bool Touched;

    protected float MAX_DISTANCE_FROM_CAMERA = 35f;

    //set layer
    private void Start()
    {
        gameObject.layer = LayerMask.NameToLayer(LAYER_NAME);
    }

    //destroy the object once it is too far from the camera
    private void Update()
    {
        if (Vector3.Distance(CameraScript.Instance.transform.position, transform.position) >= MAX_DISTANCE_FROM_CAMERA)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            Touch();
        }
    }

    public virtual void Touch()
    {
        Touched = true;
    }
}
