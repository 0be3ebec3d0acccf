/*
 * Pools ground decorations, adding each decoration's random vertical offset when spawning and
 * advancing the x where the next one should go.
 */
using UnityEngine;

public class GroundDecorationPool : ObjectPool
{
	public float NextSpawnPositionX;

	public float LastSpawnPositionX;

	private GroundDecorationElement decorationElement;

	public GroundDecorationPool(ObjectPoolData poolData, Transform parent)
		: base(poolData, parent)
	{
		decorationElement = poolData.OriginalObject.GetComponent<GroundDecorationElement>();
	}

	public GroundDecorationPool(GameObject originalObject, Transform parent, int maxObjects, bool dynamic)
		: base(originalObject, parent, maxObjects, dynamic)
	{
		decorationElement = originalObject.GetComponent<GroundDecorationElement>();
	}

	public GameObject SpawnDecoration(Vector2 position, float angle)
	{
		position.y += decorationElement.YPosition.Random;
		// NextSpawnPositionX advances by a random gap plus 0.1 independent of the position passed
		// in, while LastSpawnPositionX records that position.
		NextSpawnPositionX += decorationElement.DistanceBetween.Random + 0.1f;
		LastSpawnPositionX = position.x;
		return Spawn(position, Quaternion.Euler(0f, 0f, angle));
	}

	/// <summary>
	/// Hides ObjectPool.Destroy instead of overriding it, so it runs only through a
	/// GroundDecorationPool reference.
	/// </summary>
	public new void Destroy()
	{
		base.Destroy();
		decorationElement = null;
	}
}
