public class KillStreak 
{
	public enum KilledBy
	{
		NULL, // if you want it null, then assign it to null, so you don't forget about it
		DUNK, // Also About the null, I made it like this, so if I forget that something is null, it will warn me about it
		LASER,
		MULTI_LASER,
		BIG_JUMP,
		BIG_BULLET,
		JUMP,
		REFLECTED,
		FIREBALL,
		GUNBLADE,
		HOOP,
		GUARDIAN,
		MOLE,
		DASH,
	}

	public float time;

	public EnemyManager.EnemyType enemyType;
	public KilledBy killedBy; 	// if you kill them with reflected, killedBy will be null

	public bool playerInTheAir;		// if you kill them with gunblade in the air this will be true
	public float firedBulletTime;	// if you kill them with gunblade, this is the number of seconds the gun was fired for.


	public KillStreak(EnemyManager.EnemyType type, System.Enum killedBy, float time, bool playerInTheAir, float firedBulletTime)
	{
		this.time = time;

		this.enemyType = type;
		this.playerInTheAir = playerInTheAir;
		this.firedBulletTime = firedBulletTime;
		
		if (killedBy != null)
		{
			this.killedBy = ((KilledBy)killedBy);
		}
	}
}
