/*
 * Removes a particle effect once it has finished or is far from the camera. Each enable restarts a
 * coroutine that polls every 0.3 seconds. Once Delay seconds have passed since enabling, it
 * destroys the object, or only deactivates it when DisableOnly is set.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleCleaner : MonoBehaviour
{

    private ParticleSystem particles;
    private const float MAX_DISTANCE_FROM_CAMERA = 40;

    private Transform cameraTransform;
    public float Delay;
    public bool DisableOnly;

    private float timer;

    private void Awake()
    {
        particles = GetComponent<ParticleSystem>();
        if (CameraScript.Instance != null)
        {
            cameraTransform = CameraScript.Instance.transform;
        }
        else
        {
            cameraTransform = GameObject.FindGameObjectWithTag("MainCamera").transform;
        }
    }

    private void OnEnable()
    {
        timer = Time.time;
        StartCoroutine(CleanerUpdate());
    }

    private IEnumerator CleanerUpdate()
    {
        while (true)
        {
            if (cameraTransform == null)
            {
                cameraTransform = CameraScript.Instance.transform;
            }

            // Distance is measured in the XY plane only. DisableOnly makes this test pass
            // regardless, so such objects are deactivated once the delay has passed.
            if (!particles.IsAlive() || Vector2.Distance(transform.position, cameraTransform.position)
                > MAX_DISTANCE_FROM_CAMERA || DisableOnly)
            {

                // Example: with Delay 2 and enabling at time 10, the object is removed at the
                // first poll after time 12, up to 0.3 seconds later.
                if (Time.time - Delay > timer)
                {
                    if (DisableOnly)
                    {
                        gameObject.SetActive(false);
                    }
                    else
                    {
                        Destroy(gameObject);
                    }
                    yield break;
                }
            }

            yield return new WaitForSeconds(0.3f);
        }
    }

}
