/*
 * Builds one ObjectPool per configured entry on Awake, keyed by its Name, and spawns from a pool
 * by that name.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolManager : Singleton<ObjectPoolManager>
{
	public Transform InitialParent;

	public List<ObjectPoolData> PoolDataList;

	private Dictionary<string, ObjectPool> pools;

	public override void Awake()
	{
		base.Awake();
		pools = new Dictionary<string, ObjectPool>();
		foreach (ObjectPoolData poolData in PoolDataList)
		{
			// Dictionary.Add throws on a duplicate Name, and Spawn throws KeyNotFoundException for
			// an unknown one.
			pools.Add(poolData.Name, new ObjectPool(poolData, InitialParent));
		}
	}

	public GameObject Spawn(string name)
	{
		return pools[name].Spawn();
	}

	public GameObject Spawn(string name, Vector3 position, Quaternion rotation, Transform parent)
	{
		return pools[name].Spawn(position, rotation, parent);
	}
}
