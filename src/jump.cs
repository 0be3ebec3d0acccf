/*
 * On Space, applies an impulse of jumpDirection times jumpForce to the first child Rigidbody2D,
 * whose center of mass is set at Start; the z components are dropped.
 */
using UnityEngine;

public class jump : MonoBehaviour
{

    public  Vector3     centerOfMass;
    public  float       jumpForce = 100.0f;
    public  Vector3     jumpDirection = Vector3.up;

    void Start()
    {
        Rigidbody2D rb = GetComponentInChildren<Rigidbody2D>();
        rb.centerOfMass = centerOfMass;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            this.GetComponentInChildren<Rigidbody2D>().AddForce(jumpDirection * jumpForce, ForceMode2D.Impulse);
        }
    }
}
