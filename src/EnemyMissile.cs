/*
 * Enemy missile that flies through one of three random checkpoint routes set relative to its spawn
 * point, steering each physics step until reflected or told to stop aiming. Its heading follows
 * its velocity, and it dies after five seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyMissile : Bullet
{
    protected float speed = 12f;
    private float startLifetime = 5f;
    public bool aim = true;

    private Rigidbody2D rigidbody2D;
    private List<Vector3> checkpoints;
    private int currentCheckPoint;
    private Vector3 currentVelocity;
    private Vector3 dir;
    private float lifetime;

    protected override void Awake() {
        base.Awake();
        rigidbody2D = gameObject.GetComponent<Rigidbody2D>();
        checkpoints = new List<Vector3>();
    }

    protected override void OnEnable() {
        base.OnEnable();

        currentCheckPoint = 0;
        currentVelocity = Vector3.zero;
        aim = true;

        checkpoints.Clear();

        // Random.Range with ints excludes 3, so cases 0 to 2 give routes of 3, 4 or 5 checkpoints.
        switch (Random.Range(0, 3)) {
            case 0:
                checkpoints.Add(transform.position + new Vector3(-3, 4));
                checkpoints.Add(transform.position + new Vector3(9f, 7f));
                checkpoints.Add(transform.position + new Vector3(5f, -5f));
                break;
            case 1:
                checkpoints.Add(transform.position + new Vector3(-7f, -1f));
                checkpoints.Add(transform.position + new Vector3(-8f, 4f));
                checkpoints.Add(transform.position + new Vector3(10f, 4f));
                checkpoints.Add(transform.position + new Vector3(20f, -5f));
                break;
            case 2:
                checkpoints.Add(transform.position + new Vector3(-3, 4));
                checkpoints.Add(transform.position + new Vector3(9f, 7f));
                checkpoints.Add(transform.position + new Vector3(15f, 1f));
                checkpoints.Add(transform.position + new Vector3(11f, 0f));
                checkpoints.Add(transform.position + new Vector3(10f, -5f));
                break;
        }

        // Launches straight at the first checkpoint. For example, from (10, 2) case 0 aims at (7,
        // 6): dir is (-3, 4), velocity (-7.2, 9.6) and rotation about 126.9 degrees.
        dir = checkpoints[currentCheckPoint] - transform.position;
        rigidbody2D.velocity = dir.normalized * speed;
        rigidbody2D.rotation = (Mathf.Atan2(rigidbody2D.velocity.y, rigidbody2D.velocity.x) * Mathf.Rad2Deg);
        lifetime = startLifetime;
    }

    protected override void Update() {
        base.Update();

        rigidbody2D.rotation = (Mathf.Atan2(rigidbody2D.velocity.y, rigidbody2D.velocity.x) * Mathf.Rad2Deg);

        // Lifetime is counted in Update, so the missile dies on the frame after it reaches zero.
        if (lifetime <= 0f) {
            Die();
        } else {
            lifetime -= Time.deltaTime;
        }
    }

    /// <summary>
    /// SmoothDamp bends the velocity toward the current checkpoint over about 0.2 seconds. The
    /// route advances within 0.7 units and stays on the last checkpoint, so the missile keeps
    /// heading for it. When reflected or aim is off, steering stops and the current velocity is
    /// kept.
    /// </summary>
    protected virtual void FixedUpdate() {
        if (aim && !reflected) {
            dir = checkpoints[currentCheckPoint] - transform.position;
            rigidbody2D.velocity = Vector3.SmoothDamp(rigidbody2D.velocity, dir.normalized * speed, ref currentVelocity, 0.2f);

            if (currentCheckPoint < checkpoints.Count - 1 && Vector3.Distance(transform.position, checkpoints[currentCheckPoint]) <= 0.7f) {
                currentCheckPoint++;
            }
        }
    }
}
