/*
 * Base for tank enemies: after the shared Enemy setup it lowers the root rigidbody's center of
 * mass to (0, -2) when one exists.
 */
using UnityEngine;

public class EnemyTank : Enemy
{
    protected override void Awake() {
        base.Awake();
        Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();

        if (rigidbody != null)
        {
            rigidbody.centerOfMass = new Vector2(0f, -2f);
        }
    }
}
