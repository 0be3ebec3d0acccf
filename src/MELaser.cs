/*
 * Mass-effect beam that moves a fixed distance each physics step and lasts two seconds. Its HP is
 * the number of hits it can spend. Enemies get ApplyMassEffect, enemy bullets are turned back as
 * player bullets, and any other DestroyableObject dies. Its Charge setter sizes HP, speed and
 * strength from the MASS_EFFECT level.
 */
using UnityEngine;

public class MELaser : Bullet {
    private float lifeTime;
    private float charge;

    private float speed = 0.5f;

    /// <summary>
    /// At value 4 with level 0: HP 2, speed 0.75, charge 3. At level 1 or higher: HP 8, speed 2,
    /// charge 4.
    /// </summary>
    public float Charge {
        get {
            return charge;
        }
        set {
            if (PlayerData.powerUpsData[PowerUpData.PowerUpType.MASS_EFFECT].UnlockedLevel >= 1) {
                HP = value * 2f;
                speed = Mathf.Clamp(0.5f * value, 0.25f, 2f);
                charge = Mathf.Clamp(value, 0.7f, float.MaxValue);
            } else {
                HP = Mathf.Clamp(value, 0f, 2f);
                speed = Mathf.Clamp(0.5f * value, 0.25f, 0.75f);
                charge = Mathf.Clamp(value, 0.7f, 3f);
            }
        }
    }

    protected override void Awake() {
        base.Awake();

        // Straight shots also react to ENEMY_BULLET contacts in the base handlers.
        isStraight = true;
    }

    protected override void OnEnable() {
        base.OnEnable();

        lifeTime = 2f;
        shakeAmount = 0f;
        // Used until Charge is set.
        speed = 0.7f;
        // The 180 degree flip is undone in FixedUpdate, so travel follows the heading from before
        // the flip.
        transform.Rotate(0f, 0f, 180f);

        if (Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.MUSHROOM)) {
            transform.localScale *= PlayerData.powerUpsData[PowerUpData.PowerUpType.MUSHROOM].CurrentSpecialValue();
        }
    }

    protected virtual void FixedUpdate() {
        if(lifeTime > 0f) {
            lifeTime -= Time.fixedDeltaTime;

            if(lifeTime <= 0f) {
                Die();
            }
        }

        transform.position = new Vector3(transform.position.x
            + Mathf.Cos((transform.rotation.eulerAngles.z - 180f) * Mathf.Deg2Rad) * speed, transform.position.y
            + Mathf.Sin((transform.rotation.eulerAngles.z - 180f) * Mathf.Deg2Rad) * speed);
    }

    protected override void Effect(Collider2D collider, bool isTrigger) {
        if(HP <= 0f) {
            Die();

            return;
        }

        DestroyableObject d = collider.transform.root.GetComponent<DestroyableObject>();

        if(d != null) {
            if(d is Enemy) {
                // The hit list lives in PowerUpsManager, so each enemy costs HP only once, yet
                // gets the mass effect on every contact.
                if(!Singleton<PowerUpsManager>.Instance.objectsHitByMEGun.Contains(d)) {
                    Singleton<PowerUpsManager>.Instance.objectsHitByMEGun.Add(d);
                    HP--;
                    AudioManager.PlaySound(transform.position, "powerup_mass_effect_hit");
                }

                ((Enemy) d).ApplyMassEffect(charge);
            } else if(d is Bullet && d.gameObject.layer == LayerMask.NameToLayer("ENEMY_BULLET")) {
                ((Bullet)d).reflected = true;
                d.gameObject.layer = LayerMask.NameToLayer("PLAYER_BULLET");

                // Turned-back bullets become kinematic, and their y velocity is flipped and scaled
                // by charge; for example, charge 2 turns (3, -1) into (3, 2).
                foreach(Rigidbody2D r in d.GetComponentsInChildren<Rigidbody2D>()) {
                    r.isKinematic = true;
                    r.centerOfMass = Vector2.zero;
                    r.angularDrag = 0f;
                    r.velocity = new Vector2(r.velocity.x, r.velocity.y * charge * -1f);
                }

                HP--;
                AudioManager.PlaySound(transform.position, "powerup_mass_effect_hit");
            } else {
                d.Die(3f);
            }
        }

        if(HP <= 0f) {
            Die();
        }
    }
}
