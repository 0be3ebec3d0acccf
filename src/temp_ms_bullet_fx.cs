/*
 * A turret that spins about Z at rotatioSpeed degrees per second. On V it spawns bulletPrefab at
 * its own pose and pushes it along the bullet's local right, so shots fan out as it turns.
 */
using UnityEngine;

public class temp_ms_bullet_fx : MonoBehaviour
{
    [Tooltip("Adds a Impulse Force to given object in a random direction after pressing V")]
    public GameObject bulletPrefab;
    public float shootPower = 10;
    public float rotatioSpeed = 5;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.V))
        {
            GameObject bullet = Instantiate(bulletPrefab, transform.position, transform.rotation);
            // bulletPrefab needs a Rigidbody2D.
            bullet.GetComponent<Rigidbody2D>().AddForce(bullet.transform.right * shootPower, ForceMode2D.Impulse);
        }
        //temp turret rotating code

        transform.Rotate(Vector3.forward * rotatioSpeed * Time.deltaTime);
    }
}
