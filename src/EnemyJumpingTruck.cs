/*
 * Tank that hops in place while attacking. FixedUpdate runs a two-phase cycle: when close to the
 * ground and at least jumpInterval seconds after the last landing, it locks x position and
 * rotation and applies an upward impulse; once back within 1.36 of the ground it unlocks x and
 * restarts the timer.
 */
using UnityEngine;

public class EnemyJumpingTruck : EnemyTank
{
    private float lastJumpTime;
    private bool jump;
    private float jumpForce = 80f;
    private float jumpInterval = 1.5f;

    protected override void Awake ()
    {
        base.Awake ();
        // Overwrites the (0, -2) center of mass set by EnemyTank's Awake with a lower one.
        TankRigidbody.centerOfMass = new Vector2 (0, -3);
    }

    protected override void OnEnable ()
    {
        base.OnEnable ();
        jump = false;
        // Starting the timer here delays the first hop by jumpInterval after activation.
        lastJumpTime = Time.time;
    }

    public override void Initialize (EnemyManager manager, EnemyManager.EnemyType type)
    {
        base.Initialize (manager, type);

    }

    protected override void Update ()
    {
        base.Update ();
    }

    void FixedUpdate ()
    {
        if (attack && !jump && Time.time - lastJumpTime >= jumpInterval && DistanceFromGround <= 1.30f)
        {
            jump = true;
            TankRigidbody.constraints = RigidbodyConstraints2D.FreezeRotation |  RigidbodyConstraints2D.FreezePositionX;
            TankRigidbody.AddForce(Vector2.up * jumpForce, ForceMode2D.Impulse);
            AudioManager.PlaySound (TankRigidbody.position, "enemy_jumping_jump");
        }
        else if (jump && DistanceFromGround <= 1.36f)
        {
            // Back to rotation-only constraints, so x movement is free again.
            TankRigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
            jump = false;
            lastJumpTime = Time.time;
        }
    }
}
