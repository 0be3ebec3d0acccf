using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using E = EnemyManager.EnemyType;

// Enemies inside the program: each enemy type placed ahead of the tank by EnemyManager.SpawnEnemy (its data the only spawnable one,
// the manager's own spawning off, introductions already seen), its attack's trace on the game's objects; pooled enemies reused afresh.
[Collection("InProcess")]
public class EnemyTests
{
	const string Step = "frames 2";
	const string Fire = "touch 1500 500 began;frames 2;touch 1500 500 ended;frames 6";
	static readonly FieldInfo Next = typeof(EnemyManager).GetField("nextSpawnPosition", BindingFlags.NonPublic | BindingFlags.Instance);
	static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();
	static Enemy[] Alive() => All<Enemy>().Where(e => !e.destroyed).ToArray();
	static Vector2 V(Enemy e) => e.TankRigidbody.velocity;

	static bool Bomb(Enemy e, float y) => All<EnemyBomb>().Any(b => b.transform.parent == null && b.GetComponent<Rigidbody2D>().velocity.y < 0f);

	// Type, commands per step, the trace of its attack (given the type's first enemy and its spawn height).
	static readonly (E, string, Func<Enemy, float, bool>)[] Attacks =
	{
		(E.HELI, Step, Bomb),
		(E.HELI_BULDOGER, Step, Bomb),
		(E.MINER_HELI, Step, (e, y) => All<Mine>().Any()),
		(E.SHOOTING_TANK, Step, (e, y) => All<EnemyTankBullet>().Any(b => b.transform.localScale.x == 1f)),
		(E.MINI_SHOOTING_TANK, Step, (e, y) => All<EnemyTankBullet>().Any(b => b.transform.localScale.x < 1f)),
		(E.MISSILE_TANK, Step, (e, y) => All<EnemyMissile>().Any()),
		(E.MOLE_TANK, Step, (e, y) => e.TankRigidbody.position.y > y + 3f),   // out of its burrow, 3.5 under the ground
		(E.POISON_TANK, Step, (e, y) => CameraScript.Instance.GetComponent<PoisonImageEffect>() is var p && p.enabled && p.Strength > 0f),
		(E.TELEPORT_TANK, Step, (e, y) => Alive().Any(o => o.enemyType != E.TELEPORT_TANK)),
		(E.JUMPING_TRUCK, Step, (e, y) => V(e).y > 3f),
		(E.MINI_JUMPING_PACK, Step, (e, y) => V(e).y > 3f),
		(E.ADHD_TANK, Step, (e, y) => V(e).y > 3f && V(e).x < -3f),
		(E.BULDOGER, Fire, (e, y) => e is EnemyBuldozer b && !(b.frontArmorParent.gameObject.activeSelf && b.topArmorParent.gameObject.activeSelf) && !b.destroyed && b.HP == 1f),
	};

	static string NewRun()
	{
		string output = InProcess.Run("press PauseScreen.OnButton_Quit", "frames 60", "press MenuScreen.OnButton_Play", "frames 60");
		UnityEngine.Object.FindObjectOfType<EnemyManager>().enabled = false;
		return output + InProcess.Run("press TutorialScreen.OnButton_Play", "wait 2");
	}

	// Where the manager's update would place the next one; seeded so that each enemy draws the same lots (jump distance and type).
	static Enemy[] Spawn(E type)
	{
		var manager = EnemyManager.Instance;
		var all = manager.enemyDataList;
		manager.enemyDataList = new List<EnemyData> { new EnemyData(type) { MinimumSpawnDistance = new Dictionary<Level, float> { [LevelManager.CurrentLevel] = 0f } } };
		Next.SetValue(manager, GameManager.Instance.Player.transform.position.x + 28f);
		UnityEngine.Random.InitState(2);
		manager.SpawnEnemy();
		manager.enemyDataList = all;
		return Alive().Where(e => e.enemyType == type).ToArray();
	}

	static string Until(Func<bool> done, string step, float seconds = 12f)
	{
		string output = "";
		for (float end = Time.time + seconds; !done() && Time.time < end;) output += InProcess.Run(step.Split(';'));
		return output;
	}

	// Story runs from the first checkpoint with every type already introduced; back at the menu with the save as it was, whatever happens.
	static string InStory(Func<string> body)
	{
		var saved = PersistentSingleton<PlayerData>.Instance;
		int checkpoint = saved.CurrentLevelCheckpointIndex;
		var seen = new Dictionary<E, int>(PlayerData.SeenEnemyTypes);
		saved.CurrentLevelCheckpointIndex = 0;
		foreach (var t in seen.Keys) PlayerData.SeenEnemyTypes[t] = Math.Max(seen[t], 1);
		try { return body(); }
		finally
		{
			foreach (var t in seen.Keys) PlayerData.SeenEnemyTypes[t] = seen[t];
			saved.CurrentLevelCheckpointIndex = checkpoint;
			InProcess.Run("press PauseScreen.OnButton_Quit", "frames 60");
		}
	}

	[Fact]
	public void EachEnemyTypeAttacksInItsOwnWay()
	{
		string output = InStory(() =>
		{
			string o = "";
			foreach (var (type, step, trace) in Attacks)
			{
				o += NewRun();
				var e = Spawn(type);
				float y = e[0].transform.position.y;
				Assert.False(trace(e[0], y), type + " before");
				o += Until(() => trace(e[0], y), step);
				Assert.True(trace(e[0], y), type + " attacks");
			}
			return o;
		});
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void AnEnemyCulledFarBehindOrKilledGoesBackToItsPoolAndIsReusedAfresh()
	{
		string output = InStory(() =>
		{
			string o = NewRun();
			var heli = Spawn(E.MOVING_HELI)[0];
			o += Until(() => !heli.gameObject.activeSelf, "frames 10");
			Assert.True(!heli.destroyed && heli.transform.position.x < CameraScript.Instance.transform.position.x - 20f, "culled far behind");
			Assert.Same(heli, Spawn(E.MOVING_HELI)[0]);

			var tank = Spawn(E.BIG_TANK)[0];
			float hp = tank.HP;
			o += Until(() => tank.destroyed, Fire) + InProcess.Run("wait 0.5");
			Assert.False(tank.gameObject.activeSelf);
			var again = Spawn(E.BIG_TANK)[0];
			Assert.Same(tank, again);
			Assert.True(!again.destroyed && again.HP == hp && again.killedBulletFireTime == -1f && again.GetComponentsInChildren<Rigidbody2D>().All(b => b.velocity == Vector2.zero && b.angularVelocity == 0f), "afresh");

			o += NewRun();
			var miner = Spawn(E.MINER_HELI)[0];
			o += Until(() => All<Mine>().Any(), Step);
			var dropped = All<Mine>();
			foreach (var mine in dropped) UnityEngine.Object.Destroy(mine.gameObject);   // before the tank drives into it
			EnemyManager.Instance.EnemyOutOfBounds(miner);   // culled, back in its pool
			Assert.Same(miner, Spawn(E.MINER_HELI)[0]);
			o += Until(() => All<Mine>().Except(dropped).Any(), Step);
			Assert.True(All<Mine>().Except(dropped).Any(), "the miner heli drops mines again");
			return o;
		});
		Assert.DoesNotContain("Exception", output);
	}
}
