/*
 * Pulses a sprite's alpha up and down between about 0 and 0.7 at a random per-object speed.
 */
using UnityEngine;

public class GodRay : MonoBehaviour {
    SpriteRenderer sp;
    Color color;
    float alfa,speed;
    float dir = 1f;

	void Awake ()
    {
        sp = GetComponent<SpriteRenderer>();
        if (sp == null)
        {
            // Without a SpriteRenderer the component removes itself.
            Destroy(this);
            return;
        }
        speed = Random.Range(0.005f, 0.01f);
        color = sp.color;
	}
	
	void Update ()
    {
        alfa += dir * speed ;
        color.a = alfa;
        sp.color = color ;
        // Speed per frame, so the pulse rate depends on frame rate.
        if (alfa > 0.7f || alfa<0f) dir *= -1f;
	}
}
