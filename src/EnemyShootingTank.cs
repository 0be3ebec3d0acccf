/*
 * Tank that fires at random intervals. OnEnable starts IntervalAttack, which, while attack is
 * true, waits 0.5 to 2.4 seconds and calls Attack if the game is in the GAME state. Attack picks a
 * random spawner and fires either a missile, with recoil on the spawner's parent, for
 * MISSILE_TANK, or a default shell, shrunk for MINI_SHOOTING_TANK.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyShootingTank : EnemyTank
{
    public Transform[]			bulletSpawners;
    protected float				atackInterval = 2;
    private GameObject			bullet;

    protected override void Awake()
    {
        base.Awake(); 
    }

    protected override void OnEnable()
    {
        base.OnEnable(); 

        StopCoroutine (IntervalAttack());
        // If attack is false at this moment, the loop condition fails and the coroutine exits at
        // once.
        StartCoroutine( IntervalAttack());
    }

    IEnumerator IntervalAttack()
    {
        while (this.attack)
        {
            // Int Range(5, 25) yields 5 to 24, so the wait is 0.5 to 2.4 s.
            yield return new WaitForSeconds(UnityEngine.Random.Range(5, 25)/10f);

            if (this.attack && PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.GAME)
            {
                this.Attack();
            }
        }
    }

    public override void Attack() 
    {
        // bulletSpawners must be non-empty; the int overload excludes Length, so any result is a
        // valid index.
        int index = UnityEngine.Random.Range (0, this.bulletSpawners.Length);

        if (enemyType.Equals(EnemyManager.EnemyType.MISSILE_TANK))
        {
            bullet = ProjectileManager.Spawn (BulletType.EnemyMissile, bulletSpawners [index].position, bulletSpawners [index].rotation).gameObject;
            // Recoil pushes the spawner's parent right, so that parent needs a Rigidbody2D.
            bulletSpawners [index].parent.GetComponent<Rigidbody2D> ().AddForce (Vector2.right * 10f, ForceMode2D.Impulse);

            AudioManager.PlaySound (TankRigidbody.position, "enemy_missile_launch");
        } 
        else
        {
            bullet = ProjectileManager.Spawn (BulletType.EnemyDefault, bulletSpawners [index].position, bulletSpawners [index].rotation).gameObject;

            if (enemyType.Equals (EnemyManager.EnemyType.MINI_SHOOTING_TANK))
            {
                bullet.transform.localScale = new Vector3 (0.4f, 0.4f, 1f);
                // Shrinks the shell's particles by the same 0.4 factor as its transform.
                bullet.GetComponentInChildren<ParticleSystem> ().startSize *= 0.4f;
            }

            AudioManager.PlaySound (TankRigidbody.position, "shoot_std_shell");
        }
    }
}
