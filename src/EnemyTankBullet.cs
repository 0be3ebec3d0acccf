/*
 * Enemy tank shell pushed by a one-time force along its spawn rotation, then turned each physics
 * step to face its velocity. In Bullet.Effect, an x scale under 1 marks it as the mini tank's
 * shot.
 */
using UnityEngine;
using UnityEngine.Events;

public class EnemyTankBullet : Bullet {
    private Rigidbody2D rigidBody;

    public float speed = 1200f;

    /// <summary>
    /// awake
    /// </summary>
    protected override void Awake() {
        base.Awake();
        rigidBody = GetComponent<Rigidbody2D>();
    }

    protected override void OnEnable() {
        base.OnEnable();

        // Unit vector at the object's z angle; for example, 90 degrees gives (0, 1).
        Vector3 direction = Quaternion.AngleAxis(transform.rotation.eulerAngles.z, Vector3.forward) * Vector3.right;

        rigidBody.AddForce(direction * speed);
    }

    /// <summary>
    /// update
    /// </summary>
    protected void FixedUpdate() {
        Vector2 v = rigidBody.velocity;
        // Skips the turn while horizontal velocity is zero, such as before the force takes effect.
        if(v.x != 0) {
            rigidBody.rotation = Mathf.Atan2(rigidBody.velocity.y, rigidBody.velocity.x) * Mathf.Rad2Deg;
        }
    }

    /// <summary>
    /// die
    /// </summary>
    public override bool Die() {
        return base.Die();
    }
}
