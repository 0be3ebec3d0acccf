/*
 * Enemy that summons another enemy when the player comes close. Once the tank is within
 * spawnDistanceFromPlayer ahead of the player, Update starts SpawnTank and plays a sound;
 * SpawnTank marks the attack as done, plays particles, waits spawnDelay and asks enemyManager to
 * create a random type from spawnedEnemies at spawnTransform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyTeleportTank : Enemy
{

    public Transform			spawnTransform;
    public ParticleSystem		spawnParticles;
    public List<EnemyManager.EnemyType>		spawnedEnemies;
    public float				spawnDelay = 1.5f;
    public float				spawnDistanceFromPlayer = 15f;
    public float				spawnDistanceRandomOffset = 1f;
    private bool				atacked = false;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable ()
    {
        base.OnEnable ();
        // Overwrites the inspector value each activation with 15 plus up to
        // spawnDistanceRandomOffset, e.g. 15 to 16 by default.
        spawnDistanceFromPlayer = 15f + UnityEngine.Random.Range (0f, spawnDistanceRandomOffset);

        atacked = false;
    }

    protected override void Update() {
        base.Update();

        if (!attack || enemyManager.player == null || destroyed)
        {
            return;
        }

        if (gameObject.activeInHierarchy)
        {

            if (transform.position.x - enemyManager.player.transform.position.x <= spawnDistanceFromPlayer && atacked == false)
            {
                StartCoroutine (SpawnTank ());
                AudioManager.PlaySound (transform.position, "enemy_teleport_in");
            }
        }
    }

    IEnumerator SpawnTank ()
    {
        // Set before the wait so Update does not start a second coroutine on later frames.
        atacked = true;
        spawnParticles.Play ();

        yield return new WaitForSeconds (spawnDelay);

        if (spawnedEnemies != null)
        {
            // The int overload picks an index from 0 to Count-1.
            enemyManager.CreateEnemy (spawnedEnemies [UnityEngine.Random.Range (0, spawnedEnemies.Count)],  spawnTransform.position, true);
        }
    }
}
