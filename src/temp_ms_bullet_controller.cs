/*
 * Turns a 2D bullet to face along its velocity each physics step. On any collision it spawns
 * explosionFX and removes the bullet. The effect is destroyed after the longest main duration
 * among its particle systems.
 */
using UnityEngine;

public class temp_ms_bullet_controller : MonoBehaviour
{
    private Rigidbody2D rb;
    public GameObject explosionFX;
    float maxFxTime;


    void Start()
    {
        rb = GetComponent<Rigidbody2D>();

        //get the duration time for gameobject destroy
        foreach (ParticleSystem fx in explosionFX.GetComponentsInChildren<ParticleSystem>())
        {
            ParticleSystem.MainModule fxMain = fx.main;
            if (fxMain.duration > maxFxTime)
            {
                maxFxTime = fx.main.duration;
            }

        }
    }


    void FixedUpdate()
    {
        // A zero velocity gives LookRotation no direction to face, so the last heading is kept.
        if (rb.velocity != Vector2.zero)
        {
            transform.rotation = Quaternion.LookRotation(rb.velocity) * Quaternion.AngleAxis(-90, Vector3.up);
        }
    }

    private void OnCollisionEnter2D()
    {
        GameObject fx = Instantiate(explosionFX, transform.position, Quaternion.identity);
        Destroy(fx, maxFxTime);
        Destroy(gameObject, 0);
    }
}
