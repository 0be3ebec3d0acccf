/*
 * Helicopter that holds a fixed height above ground and, once within 10 units ahead of the player,
 * stays pinned 10 units in front of them while a coroutine drops a mine from the MineSpawner child
 * every 3 seconds until destroyed.
 */
using UnityEngine;
using System.Collections;

public class EnemyMinerHeli : Enemy
{
    private bool activeAtack;
    private Transform mineSpawner;
    private Vector3 pos;

    protected override void Awake ()
    {
        base.Awake ();

        // Find returns null if no direct child has this name, and DropMine then fails when placing
        // a mine.
        mineSpawner = gameObject.transform.Find ("MineSpawner");
    }

    protected override void OnEnable ()
    {
        base.OnEnable ();
        activeAtack = false;
    }

    IEnumerator DropMine ()
    {
        while (destroyed == false)
        {
            // Waits before each drop, so the first mine appears 3 s after the attack starts.
            yield return new WaitForSeconds (3f);

            GameObject mine = Instantiate (PersistentSingleton<ResourcesManager>.Instance.mine);
            mine.transform.position = mineSpawner.position;
        }
    }

    protected override void Update () 
    { 
        base.Update ();
        if (!attack || enemyManager.player == null || destroyed)
        {
            return;
        }

        pos = transform.position;
        // Adds the gap between 8.8 and DistanceFromGround; e.g. a reading of 6.0 raises it by 2.8.
        pos.y += (8.8f - DistanceFromGround);

        if (transform.position.x - enemyManager.player.transform.position.x <= 10f)
        {
            pos.x = enemyManager.player.transform.position.x + 10f;

            // activeAtack is reset only in OnEnable, so one mine coroutine runs per activation.
            if (!activeAtack)
            {
                activeAtack = true;
                StartCoroutine (DropMine ());
            }
        }
        transform.position = pos;

    }

}
