/*
 * Player-dropped bomb that deals 2 damage and scales with MushroomScale.
 */
using UnityEngine;

public class DropBomb : Bullet {
    protected override void Awake() {
        base.Awake();
    }

    protected override void OnEnable() {
        base.OnEnable();

        transform.localScale *= GameManager.Instance.Player.MushroomScale;

        damageAmount = 2f;
    }

    /// <summary>
    /// Any non-MAGNETIC contact damages the root object unless the collider is tagged Armor. It
    /// then spawns a new visible BOMB blast that grows from scale 1 to the BOMBARD value in steps
    /// of 0.2 and is destroyed when done. Finally it shakes the camera and damages the bomb itself.
    /// </summary>
    protected override void OnTriggerEnter2D(Collider2D collider) {
        if(collider.gameObject.layer != LayerMask.NameToLayer("MAGNETIC")) {
            DestroyableObject d = collider.transform.root.GetComponent<DestroyableObject>();

            if(d != null && !collider.tag.Equals("Armor")) {
                d.TakeDamage(damageAmount);
            }

            Explosion expl = (Instantiate<GameObject>(PersistentSingleton<ResourcesManager>.Instance.explosion)).GetComponent<Explosion>();
            expl.Initialize(transform.position, 1f, PlayerData.powerUpsData[PowerUpData.PowerUpType.BOMBARD].CurrentSpecialValue(), 0.2f, true, Explosion.ExplosionType.BOMB);

            CameraScript.Shake(0.002f, 0.1f);

            TakeDamage();
        }
    }
}
