/// <summary>
/// Bullet kinds: two for enemies first, then the player's default and further variants.
/// </summary>
public enum BulletType {
    // =================================================================
	// BULLET TYPES
    // =================================================================
    EnemyDefault,
    EnemyMissile,
    Default, //used on player bullets
    RapidFire,
    BigRapidFire,
    BigBullet,
    BigBullet2,
    Bomb,
    MassEffect
}
