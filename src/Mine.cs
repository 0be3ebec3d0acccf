/*
 * Mine that stops on the ground, damages the first valid thing it touches and damages itself, and
 * is destroyed after six seconds regardless.
 */
using UnityEngine;

public class Mine : DestroyableObject {
    private void Awake() {
        Destroy(gameObject, 6f);
    }

    protected virtual void OnCollisionEnter2D(Collision2D collision) {
        if(collision.collider.gameObject.layer == LayerMask.NameToLayer("GROUND")) {
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }
    }

    protected virtual void OnTriggerEnter2D(Collider2D collider) {
        // Ignores gun blades, ground and player bullets. Hitting the player sets MINER_HELI as
        // nemesis before the damage.
        if(collider.gameObject.layer != LayerMask.NameToLayer("GUN_BLADE") && collider.gameObject.layer != LayerMask.NameToLayer("GROUND") && collider.gameObject.layer != LayerMask.NameToLayer("PLAYER_BULLET")) {
            DestroyableObject d = collider.transform.root.GetComponent<DestroyableObject>();

            if(d != null) {
                if(d is PlayerTank) {
                    EnemyManager.Instance.player.nemesis = EnemyManager.EnemyType.MINER_HELI;
                }

                d.TakeDamage();
            }

            TakeDamage();
        }
    }
}
