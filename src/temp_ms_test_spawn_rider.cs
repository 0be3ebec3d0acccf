/*
 * At Start, spawns RiderPrefab at the pose of the scene object named dummy_rider and makes it a
 * child of that object. A FixedJoint2D then welds it to the nearest Rigidbody2D on that object or
 * its parents.
 */
using UnityEngine;

public class temp_ms_test_spawn_rider : MonoBehaviour
{
    public GameObject RiderPrefab;
    private Transform dummy_rider;
    private GameObject RiderGameObject;
    
    void Start ()
    {
        placePrefab();

    }


    void placePrefab()
    {
        dummy_rider = GameObject.Find("dummy_rider").transform;
        RiderGameObject = Instantiate(RiderPrefab, dummy_rider.position, dummy_rider.rotation, dummy_rider);
        FixedJoint2D riderJoint = RiderGameObject.AddComponent<FixedJoint2D>();
        riderJoint.connectedBody = dummy_rider.GetComponentInParent<Rigidbody2D>();
    }

}
