/*
 * Bullet with a fixed life: the object is destroyed 1.5 seconds after Awake.
 */
using UnityEngine;

public class StraightBullet : Bullet {
    protected float speed = 0.5f;

    protected override void Awake() {
        base.Awake();
        Destroy(gameObject, 1.5f);
    }
}
