/*
 * Expanding blast area that grows in equal steps each physics step until it reaches its end scale.
 * It then deactivates for reuse or destroys itself. Through SimpleDestroy it kills any
 * DestroyableObject it touches, except enemies of type MEGAHOG. SMASH blasts record a Smash streak
 * on their third enemy contact.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class Explosion : SimpleDestroy {
    public enum ExplosionType { SMASH, BOMB, BIG_BULLET }

    private bool initialized = false;
    private float scale;
    private float endScale;
    private float expandSpeed;
    private int killCount = 0;
    private bool dontDestroy;
    private ExplosionType type;

    public void Initialize(Vector3 position, float startScale, float endScale, float expandSpeed, bool showExplosion, ExplosionType type, bool dontDestroy = false) {
        initialized = true;
        killCount = 0;

        transform.position = position;

        scale = startScale;
        this.endScale = endScale;
        this.expandSpeed = expandSpeed;
        this.type = type;
        this.dontDestroy = dontDestroy;
        transform.localScale = Vector3.one * startScale;

        // The renderer is only turned off here, never back on.
        if(!showExplosion) {
            GetComponent<Renderer>().enabled = false;
        }

        gameObject.SetActive(true);
    }

    private void FixedUpdate() {
        if(initialized) {
            // Each step adds expandSpeed to both the tracked scale and the transform. For example,
            // 0.2 to 1 by 0.1 takes eight steps.
            if(scale < endScale) {
                scale += expandSpeed;
                transform.localScale += new Vector3(expandSpeed, expandSpeed, expandSpeed);
            } else if(dontDestroy) {
                gameObject.SetActive(false);
            } else {
                Destroy(gameObject, 0.1f);
            }
        }
    }

    protected override void OnTriggerEnter2D(Collider2D collider) {
        if(collider.gameObject.layer == LayerMask.NameToLayer("ENEMY")) {
            Enemy enemy = collider.transform.root.GetComponent<Enemy>();

            // A Megahog returns before the base call, so the blast neither kills nor counts it.
            if(enemy != null && enemy.enemyType.Equals(EnemyManager.EnemyType.MEGAHOG)) {
                return;
            }

            killCount++;

            if(killCount == 3 && type.Equals(ExplosionType.SMASH)) {
                StreakManager.Instance.AddStrikeToList(StreakManager.StreakType.Smash);
            }
        }

        base.OnTriggerEnter2D(collider);
    }
}
