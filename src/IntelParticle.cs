using UnityEngine;

/// <summary>
/// The intel particle effect, which is triggered when a intel object is destroyed.
/// 
/// It simply moves the intel icon to the location of the intel display on the HUD screen after destroying it.
/// </summary>
public class IntelParticle : Interactable
{
    private Rigidbody2D body;
    private float timer = 0f;
    private float activationTime = 0.1f;

    private Camera mainCamera;

    private Vector2 flytoPosition;

    private void Awake()
    {
        body = GetComponent<Rigidbody2D>();
        mainCamera = CameraScript.Instance.GetComponent<Camera>();
        Destroy(gameObject, 2f);
    }

    private void Update()
    {

        if (PersistentSingleton<GameManager>.Instance.Player)
        {
            if (timer > activationTime)
            {
                flytoPosition = mainCamera.ScreenToWorldPoint(new Vector2(Screen.width + 20, Screen.height + 20));
                body.position = Vector2.MoveTowards(body.position, flytoPosition, Time.deltaTime * 50 * timer);
            }
            timer += Time.deltaTime;
        }
        else
        {
            Destroy(gameObject, 0.2f);
        }
    }

}
