/*
 * Keeps the current run's counters and adds their changes to PlayerData.TotalStatistics, checking
 * achievements as values move. Initialize resets the run and snapshots the lifetime distance.
 * FixedUpdate then rebuilds the lifetime total from that snapshot plus the current run's distance,
 * and updates the time in air.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Statistics : Singleton<Statistics>
{
	[HideInInspector]
	public int bulletsHit;

	[HideInInspector]
	public float inAirTime;

	[HideInInspector]
	public bool newRecord;

	[HideInInspector]
	public EnemyManager.EnemyType nemesis;

	public Dictionary<EnemyManager.EnemyType, int> enemiesKilledList;

	private int distanceTraveledAtStart;

	private int _bulletsFired;

	private int _enemiesKilled;

	public int BulletsFired
	{
		get
		{
			return _bulletsFired;
		}
		set
		{
			// Only the change is added to the lifetime total: going from 10 to 12 adds 2.
			PlayerData.TotalStatistics.bulletsFired += value - _bulletsFired;
			_bulletsFired = value;
			PersistentSingleton<Achievements>.Instance.Checkachievement(Achievements.AchievementType.Gunner);
		}
	}

	public int EnemiesKilled
	{
		get
		{
			return _enemiesKilled;
		}
		set
		{
			PlayerData.TotalStatistics.killedEnemies += value - _enemiesKilled;
			_enemiesKilled = value;
		}
	}

	public int Accuracy
	{
		get
		{
			if (BulletsFired == 0)
			{
				return 0;
			}
			// A truncated whole percentage: 2 hits of 3 fired gives 66, and zero fired gives 0
			// instead of dividing by zero.
			return (int)((float)bulletsHit / (float)BulletsFired * 100f);
		}
	}

	public override void Awake()
	{
		base.Awake();
		Initialize();
	}

	public void Initialize()
	{
		distanceTraveledAtStart = PlayerData.TotalStatistics.distanceTraveled;
		enemiesKilledList = new Dictionary<EnemyManager.EnemyType, int>();
		// Seeds a zero for each enemy type below COUNT so every such type has a key.
		for (int i = 0; i < (int)EnemyManager.EnemyType.COUNT; i++)
		{
			enemiesKilledList[(EnemyManager.EnemyType)i] = 0;
		}
		_bulletsFired = 0;
		_enemiesKilled = 0;
		inAirTime = Time.time;
	}

	private void FixedUpdate()
	{
		if (PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.GAME)
		{
			PlayerData.TotalStatistics.distanceTraveled = distanceTraveledAtStart + PlayerData.currentDistance;
			PersistentSingleton<Achievements>.Instance.Checkachievement(Achievements.AchievementType.Distance);
			// Floored seconds since the last ground contact change: 2.7 seconds gives 2.
			PlayerData.timeInAir = Mathf.FloorToInt(Time.time - inAirTime);
			PersistentSingleton<Achievements>.Instance.Checkachievement(Achievements.AchievementType.Fly);
		}
	}

	public StreakManager.StreakType MostStreak()
	{
		// Keeps the entry with the higher value, and a tie goes to the later entry; an empty
		// dictionary makes Aggregate throw.
		return PlayerData.TotalStatistics.streaks.Aggregate((l, r) => (l.Value > r.Value) ? l : r).Key;
	}

	public EnemyManager.EnemyType Nemesis()
	{
		return PlayerData.TotalStatistics.nemesis.Aggregate((l, r) => (l.Value > r.Value) ? l : r).Key;
	}
}
