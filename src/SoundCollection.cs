/// <summary>
/// Named sound groups: ambient, enemy explosion and gunblade hit.
/// </summary>
public enum SoundCollection
{
    Ambient,
    EnemyExplosion,
    GunbladeHit
}
