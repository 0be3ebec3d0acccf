/*
 * Tank that tilts up from cover and leaps toward the player. Awake makes all colliders triggers
 * and all bodies kinematic; each activation picks a trigger distance and one of four jump
 * profiles. When the player is within that distance, Update tilts the tank one angleStep per frame
 * until maxAngle, then on the frame angle equals maxAngle turns physics on, sets gravity and
 * applies the impulse. After that the drill follows the main body's velocity. Damage and death are
 * refused while it is attacking at small tilt angles.
 */
using UnityEngine;

public class EnemyMoleTank : Enemy
{
    private float	jumpDistance;
    private int		angle;
    private int		maxAngle = 45;
    private int		angleStep = 1;
    private Vector2 force;
    private float	gravity = 1f;
    /// <summary>
    /// Sign on the tilt direction; this class never changes it from 1.
    /// </summary>
    private float	isTop = 1f;
    public Rigidbody2D	drillBody;
    private Rigidbody2D	mainBody;
    private Quaternion	startingDrillRotation;

    protected override void Awake()
    {
        base.Awake();
        Collider2D[] colliders = GetComponentsInChildren<Collider2D>();

        foreach (Collider2D collider in colliders)
        {
            // Set once here; nothing in this class turns them back into solid colliders.
            collider.isTrigger = true;
        }

        foreach (Rigidbody2D body in rigidBodies)
        {
            body.isKinematic = true;
        }
        this.mainBody = GetComponent<Rigidbody2D>();
        this.startingDrillRotation = this.drillBody.transform.localRotation;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        angle = 0;
        maxAngle = 45;
        angleStep = 1;
        gravity = 1f;
        jumpDistance = UnityEngine.Random.Range(7f, 25f);
        // The int overload excludes the max, so jumpType is 0 to 3 and the default case never
        // runs.
        int jumpType = Random.Range (0, 4);
        switch (jumpType)
        {
        case 0:
            force = new Vector2(-200, 600);
            break;
        case 1:
            force = new Vector2(-200, 800);
            break;
        case 2:
            force = new Vector2(-200, 1000);
            gravity = 2f;
            break;
        case 3:
            // Straight-up jump; tilting to 90 in steps of 2 takes 45 frames.
            force = new Vector2(0f, 1200f);
            maxAngle = 90;
            angleStep = 2;
            gravity = 2f;
            break;
        default:
            break;
        }

        foreach (Rigidbody2D body in rigidBodies)
        {
            body.isKinematic = true;
        }

        this.drillBody.transform.localRotation =  this.startingDrillRotation;
    }

    protected override void Update() {
        base.Update();

        // After launch, the drill points along the body's velocity: atan2 in degrees plus 190,
        // e.g. moving straight down gives -90 + 190 = 100.
        if(angle > maxAngle) {
            this.drillBody.transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(this.mainBody.velocity.y, this.mainBody.velocity.x) * 180f / Mathf.PI + 10f + 180f);
        }

        if (!attack || enemyManager.player == null || destroyed)
        {
            return;
        }
        if (transform.position.x - enemyManager.player.transform.position.x <= jumpDistance)
        {
            // angle counts tilt degrees; steps divide maxAngle exactly (45 by 1, 90 by 2), so the
            // equality branch is reached.
            if (angle < maxAngle)
            {
                // A negative z rotation tilts clockwise by angleStep degrees.
                TankRigidbody.transform.Rotate(0, 0, -angleStep * isTop);
                angle += angleStep;
            }
            else if (angle == maxAngle)
            {
                foreach (Rigidbody2D body in rigidBodies)
                {
                    body.isKinematic = false;
                }
                this.mainBody.gravityScale = this.gravity;
                // Impulse is one fifth of the chosen force, e.g. (-200, 600) becomes (-40, 120).
                this.mainBody.AddForce(force/5, ForceMode2D.Impulse);

                AudioManager.PlaySound (TankRigidbody.position, "enemy_mole_tank");

                // Pushes angle past maxAngle so the launch happens once and drill tracking begins.
                angle++;
            }
        }
    }

    public override void TakeDamage (float damage)
    {
        // While attacking, damage is ignored until the tilt reaches 35 degrees.
        if (angle < 35 && attack)
        { 
            return; 
        }

        base.TakeDamage (damage);
    }

    public override bool Die()
    {
        // While attacking, death is refused below 25 degrees and false is returned instead of
        // base.Die's result.
        if (angle < 25 && attack)
        { 
            return false; 
        }
        return base.Die ();
    }
}
