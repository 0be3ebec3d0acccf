/*
 * Shared base for pooled projectiles. OnEnable resets the per-shot state each time a shot is
 * reused. The collision and trigger handlers sort each contact by physics layer, and Effect
 * applies damage, kill-streak credit and the player's nemesis record to the DestroyableObject that
 * was hit. Explode picks either a spark effect or a reusable Explosion, and Update removes shots
 * that drift 16 units right of the camera. Die shakes the camera by distance and deactivates the
 * object instead of destroying it. Subclasses override these hooks and must call base.Awake before
 * they use the cached transform.
 */
using UnityEngine;
using UnityEngine.Events;

public class Bullet : DestroyableObject {
    public BulletType BulletType = BulletType.Default;

    public bool isBig = false;
    public bool reflected = false;
    public float shootTime = 0f;
    public bool isStraight = false;
    /// <summary>
    /// Hides Component.transform with a copy cached in Awake, so it is null until base.Awake has
    /// run.
    /// </summary>
    protected Transform transform;
    public float damageAmount = 1f;
    protected bool destroyIfOffScreen = true;
    protected int killCount = 0;
    protected float shakeAmount = 0.05f;
    private float shakeDecay = 0.005f;
    /// <summary>
    /// Minimum gap between MELaser mass-effect explosions. Update counts it down, and it is set
    /// back to 0.2 seconds each time one spawns.
    /// </summary>
    private float explosionCooldown = 0.2f;

    /// <summary>
    /// The prefab's layer. OnEnable restores it because force-field reflection and MELaser hits
    /// switch a live bullet to PLAYER_BULLET.
    /// </summary>
    private int startingLayer;
    private TrailRenderer trailRenderer;

    /// <summary>
    /// Created by the first Explode call, then reused; Initialize reactivates it each time.
    /// </summary>
    private Explosion explosion;

    protected virtual void Awake() {
        transform = gameObject.transform;
        startingLayer = gameObject.layer;
        trailRenderer = GetComponentInChildren<TrailRenderer>();
    }

    /// <summary>
    /// Runs on every reuse, so each field that hits can change goes back to its start value here.
    /// The trail is cleared so it does not streak from the shot's previous position.
    /// </summary>
    protected virtual void OnEnable() {
        shootTime = Time.time;
        HP = 1f;

        explosionCooldown = 0.2f;

        isBig = false;
        reflected = false;
        isStraight = false;

        killCount = 0;
        gameObject.layer = startingLayer;

        if(trailRenderer) {
            trailRenderer.Clear();
        }
    }

    /// <summary>
    /// The handlers below pass true only for ground hits, which adds a hidden area blast.
    /// </summary>
    public void Explode(bool areaOfEffect = false) {
        if(explosion == null) {
            explosion = Instantiate<GameObject>(PersistentSingleton<ResourcesManager>.Instance.explosion).GetComponent<Explosion>();
            explosion.gameObject.SetActive(false);
        }

        // A MELaser spawns at most one mass-effect explosion per 0.2 seconds; calls inside the
        // cooldown produce nothing.
        if(this is MELaser) {
            if(explosionCooldown <= 0f) {
                explosionCooldown = 0.2f;

                Instantiate(PersistentSingleton<EffectsManager>.Instance.MassEffectExplosion, transform.position, PersistentSingleton<EffectsManager>.Instance.MassEffectExplosion.transform.rotation);
            }
        } else if(isBig && PlayerData.powerUpsData[PowerUpData.PowerUpType.BIG_BULLET].UnlockedLevel >= 1) {
            // Visible blast that grows from scale 0.2 to 1 by 0.1 per physics step, which takes
            // eight steps, then deactivates so it can be reused.
            explosion.Initialize(transform.position, 0.2f, 1f, 0.1f, true, Explosion.ExplosionType.BIG_BULLET, true);
        } else {
            EffectsManager.Spawn(EffectType.BulletExplosion, transform.position);

            if(areaOfEffect) {
                // Hidden blast from 0.6 to 0.8, which takes two steps. Through SimpleDestroy it
                // kills any DestroyableObject it touches.
                explosion.Initialize(transform.position, 0.6f, 0.8f, 0.1f, false, Explosion.ExplosionType.BIG_BULLET, true);
            }
        }
    }

    /// <summary>
    /// Checked in order: a player bullet meeting an enemy bullet, then ground, ceiling or enemy,
    /// then a catch-all.
    /// </summary>
    protected virtual void OnCollisionEnter2D(Collision2D collision) {
        if(collision.collider.gameObject.layer == LayerMask.NameToLayer("ENEMY_BULLET") && gameObject.layer == LayerMask.NameToLayer("PLAYER_BULLET")) {
            Effect(collision.collider, true);
        } else if(collision.collider.gameObject.layer == LayerMask.NameToLayer("GROUND") || collision.collider.gameObject.layer == LayerMask.NameToLayer("CEILING") || collision.collider.gameObject.layer == LayerMask.NameToLayer("ENEMY")) {

            // Ceiling and enemy hits get the plain explosion; only ground hits add the area blast.
            Explode(collision.collider.gameObject.layer == LayerMask.NameToLayer("GROUND"));

            if(collision.collider.gameObject.layer == LayerMask.NameToLayer("ENEMY")) {
                Effect(collision.collider, true);
            } else {
                Die();
                AudioManager.PlaySound(transform.position, "explosion_ground");
            }
        } else if(collision.collider.gameObject.layer != LayerMask.NameToLayer("GUN_BLADE") && collision.collider.gameObject.layer != LayerMask.NameToLayer("PLAYER_BULLET")
            && (collision.collider.gameObject.layer != LayerMask.NameToLayer("ENEMY_BULLET") || isStraight)) {
            if(collision.collider.gameObject.layer != LayerMask.NameToLayer("MAGNETIC")) {
                Effect(collision.collider, true);
            }
        }
    }

    protected virtual void OnTriggerEnter2D(Collider2D collider) {
        if(collider.gameObject.layer == LayerMask.NameToLayer("ENEMY_BULLET") && gameObject.layer == LayerMask.NameToLayer("PLAYER_BULLET")) {
            Effect(collider, true);
        } else if(collider.gameObject.layer == LayerMask.NameToLayer("GROUND") || collider.gameObject.layer == LayerMask.NameToLayer("CEILING") || collider.gameObject.layer == LayerMask.NameToLayer("ENEMY")) {
            Explode(collider.gameObject.layer == LayerMask.NameToLayer("GROUND"));

            if(collider.gameObject.layer == LayerMask.NameToLayer("ENEMY")) {
                Effect(collider, true);
            } else {
                Die();
            }
        } else if(collider.gameObject.layer == LayerMask.NameToLayer("FORCE_FIELD") && PlayerData.powerUpsData[PowerUpData.PowerUpType.FORCE_FIELD].UnlockedLevel >= 0) {
            if(!reflected) {
                gameObject.layer = LayerMask.NameToLayer("PLAYER_BULLET");
                gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(gameObject.GetComponent<Rigidbody2D>().velocity.x * UnityEngine.Random.Range(0.8f, 1.5f),
                    gameObject.GetComponent<Rigidbody2D>().velocity.y * UnityEngine.Random.Range(0.8f, 1.5f)) * -1f;

                reflected = true;
            }
        } else if(collider.gameObject.layer != LayerMask.NameToLayer("GUN_BLADE") && collider.gameObject.layer != LayerMask.NameToLayer("PLAYER_BULLET")
            && (collider.gameObject.layer != LayerMask.NameToLayer("ENEMY_BULLET") || isStraight)) {
            if(collider.gameObject.layer != LayerMask.NameToLayer("MAGNETIC")) {
                Effect(collider, true);
            }
        }
    }

    protected virtual void Effect(Collider2D collider, bool isTrigger) {
        // The search starts from the hit collider's root, so a hit on any child part reaches the
        // owner's DestroyableObject.
        DestroyableObject destroyableObject = collider.transform.root.GetComponentInChildren<DestroyableObject>();

        if(destroyableObject != null) {
            if(destroyableObject is PlayerTank) {
                // A dashing player takes no damage; the bullet dies and the dash is turned off by
                // a coroutine 0.15 seconds later.
                if(GameManager.Instance.Player.isDashing) {
                    Die();
                    GameManager.Instance.Player.StartCoroutine(GameManager.Instance.Player.DisableDash(0.15f));
                } else {
                    // nemesis records the enemy type that last hurt the player. A tank bullet with
                    // x scale under 1 counts as the mini tank, and any other shot counts as the
                    // heli.
                    if(this is EnemyMissile) {
                        EnemyManager.Instance.player.nemesis = EnemyManager.EnemyType.MISSILE_TANK;
                    } else if(this is EnemyTankBullet) {
                        if(transform.localScale.x < 1f) {
                            EnemyManager.Instance.player.nemesis = EnemyManager.EnemyType.MINI_SHOOTING_TANK;
                        } else {
                            EnemyManager.Instance.player.nemesis = EnemyManager.EnemyType.SHOOTING_TANK;
                        }
                    } else {
                        EnemyManager.Instance.player.nemesis = EnemyManager.EnemyType.HELI;
                    }

                    destroyableObject.TakeDamage();
                    Die();
                }
            } else if(!collider.tag.Equals("Megahog")) {
                // Armor and AirArmor tags block damage unless the shell is big. The last clause
                // needs isTrigger false, which neither handler here passes.
                if(isBig || (!collider.tag.Equals("Armor") && !collider.tag.Equals("AirArmor")) || (!isTrigger && collider.gameObject.layer != LayerMask.NameToLayer("PLAYER_BULLET"))) {
                    if(reflected) {
                        destroyableObject.hitBy = KillStreak.KilledBy.REFLECTED;
                    } else if(name.Equals("FireBall(Clone)")) {
                        destroyableObject.hitBy = KillStreak.KilledBy.FIREBALL;
                    } else if(isBig) {
                        destroyableObject.hitBy = KillStreak.KilledBy.BIG_BULLET;
                    } else if(name.Equals("GuardianBullet(Clone)")) {
                        destroyableObject.hitBy = KillStreak.KilledBy.GUARDIAN;
                    }

                    destroyableObject.killedBulletFireTime = shootTime;
                    destroyableObject.TakeDamage(damageAmount);

                    if(isBig && gameObject.layer == LayerMask.NameToLayer("PLAYER_BULLET")) {
                        killCount++;
                        // Each hit by a big player shell adds one to shootTime, so each victim
                        // records a different fire time. The third hit records a Farmed streak.
                        shootTime++;

                        if(killCount == 3) {
                            StreakManager.Instance.AddStrikeToList(StreakManager.StreakType.Farmed);
                        }
                    }
                }

                // A hit on bulldozer armor strips that armor and shows an explosion.
                if(collider.tag.Equals("Armor") && destroyableObject is EnemyBuldozer) {
                    ((EnemyBuldozer) destroyableObject).DestroyArmor(collider.attachedRigidbody);
                    Explode();
                }

                // The shot itself takes damage on every hit that is not a Megahog, even when the
                // armor check dealt none.
                TakeDamage();
            } else {
                // Megahog-tagged colliders absorb the shot without being damaged.
                Die();
            }

            if(this is PlayerTankBullet) {
                Singleton<Statistics>.Instance.bulletsHit++;
            }
        } else {
            // Anything without a DestroyableObject ends the shot.
            Die();
        }
    }

    protected virtual void Update() {
        if(explosionCooldown > 0f) {
            explosionCooldown -= Time.deltaTime;
        }

        if(destroyIfOffScreen) {
            var pos = transform.position;
            // Only the right edge is checked here: a shot 16 or more units right of the camera is
            // removed.
            if(pos.x - CameraScript.Instance.transform.position.x >= 16f) {
                Die();
            }
        }
    }

    public override bool Die() {
        // Distance is clamped to 1 to 1.5, so shake drops by at most a third. For example, 3 units
        // away gives 1.5, so the shake is 0.05 / 1.5 ≈ 0.033, doubled for big shells.
        float dist = Mathf.Clamp(Mathf.Abs(CameraScript.Instance.transform.position.x - transform.position.x), 1f, 1.5f);

        if(isBig) {
            CameraScript.Shake(shakeDecay, shakeAmount * 2f / dist);
        } else {
            CameraScript.Shake(shakeDecay, shakeAmount / dist);
        }

        // Deactivated rather than destroyed so the object can be reused; OnEnable resets it.
        gameObject.SetActive(false);

        return true;
    }
}
