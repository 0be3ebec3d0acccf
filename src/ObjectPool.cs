/*
 * Pre-creates inactive copies of a prefab and reuses them. Spawn reactivates the first inactive
 * copy, searching round-robin from the last index it handed out, and grows the pool only when
 * Dynamic is set. ObjectPoolData carries the same settings in serializable form for the data-based
 * constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ObjectPoolData
{
	public string Name;

	public GameObject OriginalObject;

	public int MaxObjects = 5;

	public bool Dynamic = true;
}
public class ObjectPool
{
	private List<GameObject> pool;

	public GameObject OriginalObject { get; private set; }

	public int CurrentIndex { get; private set; }

	public int Max { get; private set; }

	public bool Dynamic { get; private set; }

	public Transform Parent { get; private set; }

	public ObjectPool(ObjectPoolData poolData, Transform parent)
	{
		OriginalObject = poolData.OriginalObject;
		Max = poolData.MaxObjects;
		Dynamic = poolData.Dynamic;
		Parent = parent;
		Initialize();
	}

	public ObjectPool(GameObject originalObject, Transform parent, int poolCount = 5, bool dynamic = true)
	{
		OriginalObject = originalObject;
		Max = poolCount;
		Dynamic = dynamic;
		Parent = parent;
		Initialize();
	}

	private void Initialize()
	{
		pool = new List<GameObject>();
		for (int i = 0; i < Max; i++)
		{
			// Copies start inactive so Spawn can treat an inactive object as free.
			GameObject instance = UnityEngine.Object.Instantiate(OriginalObject, Parent);
			instance.SetActive(false);
			pool.Add(instance);
		}
	}

	public GameObject Spawn()
	{
		return Spawn(OriginalObject.transform.position, OriginalObject.transform.rotation, Parent);
	}

	public GameObject Spawn(Vector3 position)
	{
		return Spawn(position, OriginalObject.transform.rotation, Parent);
	}

	public GameObject Spawn(Vector3 position, Quaternion rotation, bool prepareEnemy = false)
	{
		return Spawn(position, rotation, Parent, prepareEnemy);
	}

	public GameObject Spawn(Vector3 position, Quaternion rotation, Transform parent, bool prepareEnemy = false)
	{
		for (int i = 0; i < pool.Count; i++)
		{
			// The search wraps from CurrentIndex: with 5 objects and CurrentIndex 3 it checks 3,
			// 4, 0, 1, 2.
			int poolIndex = (i + CurrentIndex) % pool.Count;
			if (!pool[poolIndex].activeInHierarchy)
			{
				GameObject pooledObject = pool[poolIndex];
				CurrentIndex = poolIndex;
				pooledObject.transform.position = position;
				pooledObject.transform.rotation = rotation;
				pooledObject.transform.parent = parent;
				pooledObject.SetActive(true);
				return pool[poolIndex];
			}
		}
		// When every copy is active, a dynamic pool adds a new permanent member, and a fixed pool
		// returns null to the caller.
		if (Dynamic)
		{
			GameObject newObject = UnityEngine.Object.Instantiate(OriginalObject, position, rotation, parent);
			pool.Add(newObject);
			return newObject;
		}
		return null;
	}

	public void Destroy()
	{
		// Destroys every pooled object, whether active or not.
		foreach (GameObject item in pool)
		{
			UnityEngine.Object.Destroy(item);
		}
	}
}
