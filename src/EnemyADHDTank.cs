/*
 * Tank that leaps at the player once per activation: OnEnable picks a random trigger distance, and
 * while attacking, once the tank's x lead over the player drops to that distance, Update sets the
 * rigidbody constraints to rotation-only and applies one left-and-up impulse.
 */
using System;
using UnityEngine;

public class EnemyADHDTank : EnemyTank {
    private float jumpDistance;
    private bool jumped;

    protected override void Awake() {
        base.Awake ();

    }

    protected override void OnEnable() {
        base.OnEnable ();
        jumped = false;
        // A negative distance means the jump fires only after the tank has passed the player's x.
        jumpDistance = UnityEngine.Random.Range(-2f, 18f);
    }

    protected override void Update() {
        base.Update();
        if (enemyManager.player == null || destroyed) {
            return;
        }

        // jumped is reset only in OnEnable, so the leap happens at most once per activation.
        if (attack && !jumped) {
            if ((transform.position.x - enemyManager.player.transform.position.x) <= jumpDistance) {
                jumped = true;
                GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
                GetComponent<Rigidbody2D>().AddForce(new Vector2(-800, 450), ForceMode2D.Impulse);
            }
        }
    }
}
