/*
 * Kills the root DestroyableObject of anything it collides with or triggers, using Die, so HP is
 * ignored.
 */
using UnityEngine;

public class SimpleDestroy : MonoBehaviour {
    protected virtual void OnCollisionEnter2D(Collision2D collision) {
        DestroyableObject d = collision.collider.transform.root.GetComponent<DestroyableObject>();

        if(d != null) {
            d.Die();
        }
    }

    protected virtual void OnTriggerEnter2D(Collider2D collider) {
        DestroyableObject d = collider.transform.root.GetComponent<DestroyableObject>();

        if(d != null) {
            d.Die();
        }
    }
}
