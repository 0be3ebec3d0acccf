/*
 * Shooting tank whose Awake sets atackInterval to 2 after the base setup.
 */
using UnityEngine;

public class EnemyMissileTank : EnemyShootingTank {

    protected override void Awake() {
        base.Awake();
        atackInterval = 2f;
    }

}
