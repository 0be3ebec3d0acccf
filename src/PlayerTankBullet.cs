/*
 * Player shell set up by Initialize, which must be called after each spawn. Starting scale, speed,
 * damage, gravity and trail width are cached in Awake and restored there before active power-ups
 * change them.
 * Ballistic shells get one force push and later take on the tank's horizontal speed. Straight
 * shells move a fixed step each physics step. Big shells take no damage through TakeDamage(float)
 * and split off one angled copy on their first hit.
 */
using UnityEngine;

public class PlayerTankBullet : Bullet {
    public float speed = 1200f;

    private float startingSpeed;
    private float startingDamage;
    private float startingGravityScale;
    protected Rigidbody2D player;
    private bool changedVelocity = false;
    private Rigidbody2D rigidbody2D;
    private bool spawnedSmallBullet = false;
    private bool isCloned = false;

    private float lifeTime;
    private Vector3 startingScale;

    private TrailRenderer trail;
    private float trailStartWidth;

    protected override void Awake() {
        base.Awake();
        rigidbody2D = gameObject.GetComponent<Rigidbody2D>();
        startingSpeed = speed;
        startingDamage = damageAmount;
        startingGravityScale = rigidbody2D.gravityScale;
        startingScale = transform.localScale;

        trail = GetComponentInChildren<TrailRenderer>();
        trailStartWidth = trail.startWidth;
    }

    public void Initialize(Rigidbody2D player, bool isCloned = false) {
        trail.startWidth = trailStartWidth;

        transform.localScale = startingScale;
        spawnedSmallBullet = false;
        changedVelocity = false;
        this.isCloned = isCloned;
        speed = startingSpeed;
        damageAmount = startingDamage;
        rigidbody2D.gravityScale = startingGravityScale;
        rigidbody2D.isKinematic = false;
        lifeTime = 0f;

        this.player = player;

        // Rapid fire at level 1 or higher gives a kinematic straight shot with a 1 second life at
        // speed 1700. At level 0 it gives a ballistic shot at 700.
        if (Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.RAPID_FIRE)) {
            if(PlayerData.powerUpsData[PowerUpData.PowerUpType.RAPID_FIRE].UnlockedLevel >= 1) {
                lifeTime = 1f;
                isStraight = true;
                speed = 1700f;
                rigidbody2D.isKinematic = true;
            } else {
                isStraight = false;
                speed = 700f;
                rigidbody2D.isKinematic = false;
            }
        }

        Vector3 direction = Quaternion.AngleAxis(transform.rotation.eulerAngles.z, Vector3.forward) * Vector3.right;

        if (Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.BIG_BULLET)) {
            // For example, 1700 becomes 1275, and 700 becomes 525.
            speed = speed * 3f / 4f;

            if(!isStraight) {
                rigidbody2D.gravityScale *= 0.5f;
            }

            damageAmount = 2f;
            isBig = true;
        }

        if(Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.MUSHROOM) && !isCloned) {
            transform.localScale *= PlayerData.powerUpsData[PowerUpData.PowerUpType.MUSHROOM].CurrentSpecialValue();

            TrailRenderer trail = GetComponentInChildren<TrailRenderer>();

            if(trail != null) {
                trail.startWidth *= PlayerData.powerUpsData[PowerUpData.PowerUpType.MUSHROOM].CurrentSpecialValue();
            }

            damageAmount = 2f;
        }

        // Straight shots get no force; FixedUpdate moves them.
        if(!isStraight) {
            rigidbody2D.AddForce(direction * speed);
        }
    }

    private void FixedUpdate() {
        if(lifeTime > 0f) {
            lifeTime -= Time.fixedDeltaTime;

            if(lifeTime <= 0f) {
                Die();
            }
        }

        if(isStraight) {
            // Moves speed / 2500 units per step along the heading; 1700 gives 0.68 units and 1275
            // gives 0.51.
            transform.position = new Vector3(transform.position.x
                + Mathf.Cos(transform.rotation.eulerAngles.z * Mathf.Deg2Rad) * speed / 2500f, transform.position.y
                + Mathf.Sin(transform.rotation.eulerAngles.z * Mathf.Deg2Rad) * speed / 2500f);
        }

        if(!isStraight) {
            // On the first step with horizontal velocity, the launching tank's x velocity is added
            // once, so the shell carries the tank's motion.
            if(!changedVelocity) {
                Vector2 v = rigidbody2D.velocity;

                if(v.x != 0) {
                    changedVelocity = true;

                    if(player != null) {
                        rigidbody2D.velocity += new Vector2(player.velocity.x, 0);
                    }
                }
            }

            transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(rigidbody2D.velocity.y, rigidbody2D.velocity.x) * Mathf.Rad2Deg);
        }
    }

    /// <summary>
    /// Only the first hit spawns the copy: a shell 0.5 units up at 45 degrees with the same
    /// straight and big flags, set up with the same player. Because base is skipped for big shells,
    /// they keep going after hits.
    /// </summary>
    public override void TakeDamage(float damage) {
        if(!spawnedSmallBullet && isBig && PlayerData.powerUpsData[PowerUpData.PowerUpType.BIG_BULLET].UnlockedLevel >= 1) {
            spawnedSmallBullet = true;

            PlayerTankBullet pb = ProjectileManager.Spawn<PlayerTankBullet>(BulletType, transform.position + new Vector3(0, 0.5f), Quaternion.Euler(new Vector3(0, 0, 45)));
            pb.isStraight = isStraight;
            pb.isBig = isBig;

            pb.Initialize(player, true);
        }

        if(!isBig) {
            base.TakeDamage(damage);
        }
    }
}
