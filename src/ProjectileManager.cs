/*
 * Keeps one object pool per bullet type and hands out pooled projectiles. Awake builds every pool
 * from prefab references on the ResourcesManager instance and parents pooled objects under
 * PoolParent. The static Spawn overloads look up the pool for a BulletType and return a component
 * from the spawned object, so Awake must have run before any Spawn call.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjectileManager : Singleton<ProjectileManager> {

	public Transform PoolParent;

	/// <summary>
	/// Keyed by BulletType; asking Spawn for a type never added in Awake makes the indexer throw
	/// KeyNotFoundException.
	/// </summary>
	private Dictionary<BulletType, ObjectPool> bulletPools;

	public int MaxDefaultBullets = 5;
	public int MaxRapidFireBullets = 10;
	public int MaxEnemyBullets = 2;
	public int MaxBombs = 2;


	public override void Awake()
	{
		base.Awake();

		// One settings object is reused for every pool, and only MaxObjects and OriginalObject
		// change between constructions, so the order of assignments decides each cap: with the
		// defaults, BigBullet, BigBullet2, Default and MassEffect get 5, RapidFire and
		// BigRapidFire get 10, Bomb gets 2, and EnemyDefault and EnemyMissile get 2.
		ObjectPoolData objectData = new ObjectPoolData {
			MaxObjects = MaxDefaultBullets,
			Dynamic = true
		};

		bulletPools = new Dictionary<BulletType, ObjectPool>();

		objectData.OriginalObject = PersistentSingleton<ResourcesManager>.Instance.bigBullet1;
		bulletPools.Add (BulletType.BigBullet, new ObjectPool (objectData, PoolParent));

		objectData.OriginalObject = PersistentSingleton<ResourcesManager>.Instance.bigBullet2;
		bulletPools.Add (BulletType.BigBullet2, new ObjectPool (objectData, PoolParent));

		objectData.OriginalObject = PersistentSingleton<ResourcesManager>.Instance.playerBullet;
		bulletPools.Add (BulletType.Default, new ObjectPool (objectData, PoolParent));

		objectData.OriginalObject = PersistentSingleton<ResourcesManager>.Instance.massEffectProjectile;
		bulletPools.Add (BulletType.MassEffect, new ObjectPool (objectData, PoolParent));

		objectData.MaxObjects = MaxRapidFireBullets;

		objectData.OriginalObject = PersistentSingleton<ResourcesManager>.Instance.rapidFireBullet;
		bulletPools.Add(BulletType.RapidFire, new ObjectPool(objectData, PoolParent));

		objectData.OriginalObject = PersistentSingleton<ResourcesManager>.Instance.bigRapidFireBullet;
		bulletPools.Add(BulletType.BigRapidFire, new ObjectPool(objectData, PoolParent));

		objectData.MaxObjects = MaxBombs;
		objectData.OriginalObject = PersistentSingleton<ResourcesManager>.Instance.playerBomb;
		bulletPools.Add (BulletType.Bomb, new ObjectPool (objectData, PoolParent));

		objectData.MaxObjects = MaxEnemyBullets;
		objectData.OriginalObject = PersistentSingleton<ResourcesManager>.Instance.enemyBullet;
		bulletPools.Add (BulletType.EnemyDefault, new ObjectPool (objectData, PoolParent));

		objectData.OriginalObject = PersistentSingleton<ResourcesManager>.Instance.enemyMissile;
		bulletPools.Add (BulletType.EnemyMissile, new ObjectPool (objectData, PoolParent));
	}

	public static Bullet Spawn(BulletType bulletType, Vector3 position, Quaternion rotation)
	{
		Bullet newBullet = Singleton<ProjectileManager>.Instance.bulletPools [bulletType].Spawn (position, rotation, false).GetComponent<Bullet>();
		return newBullet;
	}

	/// <summary>
	/// Same lookup as the Bullet overload, but returns any component type T from the spawned
	/// object.
	/// </summary>
	public static T Spawn<T>(BulletType bulletType, Vector3 position, Quaternion rotation)
	{
		T newBullet = Singleton<ProjectileManager>.Instance.bulletPools [bulletType].Spawn (position, rotation, false).GetComponent<T> ();
		return newBullet;
	}
}
