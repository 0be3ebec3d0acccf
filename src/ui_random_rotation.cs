////-RandomRotation----------------------------------------------------------------------

using UnityEngine;

public class ui_random_rotation : MonoBehaviour {

    [Range(0f, 90f)]
    public float rotationRange;

    // Use this for initialization
    private void OnEnable ()
    {
        // Picks a fresh tilt in degrees on every enable. With rotationRange 20, the angle lies
        // between -20 and 20.
        transform.rotation = Quaternion.AngleAxis(Random.Range(-rotationRange, rotationRange), transform.forward);
    }
}
////-RandomRotation----------------------------------------------------------------------
