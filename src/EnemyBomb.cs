/*
 * Enemy bomb that explodes whenever it hits, is damaged or dies.
 */
using UnityEngine;

public class EnemyBomb : Bullet {
    protected override void Awake() {
        // Turns off the base right-edge removal; Update instead removes the bomb once it falls 16
        // units behind the camera.
        destroyIfOffScreen = false;
        HP = 0.1f;
        base.Awake();
    }

    protected override void Update() {
        var pos = CameraScript.Instance.transform.position;
        if(pos.x - transform.position.x >= 16f) {
            Die();
        }

        base.Update();
    }

    protected override void Effect(Collider2D collider, bool isTrigger) {
        Explode();

        base.Effect(collider, isTrigger);
    }

    public override void TakeDamage() {
        Explode();

        base.TakeDamage();
    }

    public override bool Die() {
        Explode();

        return base.Die();
    }
}
