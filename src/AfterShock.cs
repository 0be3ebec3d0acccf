/*
 * Sends a shockwave along the ground in front of the player. Awake samples ground points once,
 * then the ApplyShock coroutine visits them 0.05 seconds apart. At each point it spawns a rock
 * effect and kills any DestroyableObject with an ENEMY or ENEMY_BULLET collider inside a 3×3 box;
 * the object removes itself after 5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AfterShock : MonoBehaviour
{
	private List<Vector2> shockPoints;

	private int raycount = 10;

	private Vector2 collisionBoxSize = new Vector2(3f, 3f);

	private float delay = 0.05f;

	private void Awake()
	{
		shockPoints = new List<Vector2>();
		Vector3 rayOffset = new Vector3(3f, 10f);
		// Below SMASH level 1 the count halves to 5, and a mushroom scale above 1 multiplies it by
		// 1.5, giving 15 or (int)7.5 = 7.
		if (PlayerData.powerUpsData[PowerUpData.PowerUpType.SMASH].UnlockedLevel < 1)
		{
			raycount /= 2;
		}
		if (PersistentSingleton<GameManager>.Instance.Player.MushroomScale > 1f)
		{
			raycount = (int)(raycount * 1.5f);
		}
		for (int i = 0; i < raycount; i++)
		{
			// The first ray starts 10 units up and 3 ahead of the player, each later one 2 units
			// further right, and each casts up to 50 units down onto GROUND.
			RaycastHit2D groundHit = Physics2D.Raycast(PersistentSingleton<GameManager>.Instance.Player.transform.position + rayOffset, Vector2.down, 50f, 1 << LayerMask.NameToLayer("GROUND"));
			shockPoints.Add(groundHit.point);
			rayOffset.x += 2f;
		}
		StartCoroutine(ApplyShock());
		Object.Destroy(base.gameObject, 5f);
	}

	private IEnumerator ApplyShock()
	{
		for (int i = 0; i < raycount; i++)
		{
			Object.Instantiate(PersistentSingleton<EffectsManager>.Instance.SmashRocks, shockPoints[i], Quaternion.identity).transform.localScale = base.transform.localScale;
			Collider2D[] hitColliders = Physics2D.OverlapBoxAll(shockPoints[i], collisionBoxSize, 0f, (1 << LayerMask.NameToLayer("ENEMY")) | (1 << LayerMask.NameToLayer("ENEMY_BULLET")));
			for (int j = 0; j < hitColliders.Length; j++)
			{
				DestroyableObject destroyable = hitColliders[j].GetComponentInParent<DestroyableObject>();
				if (destroyable != null)
				{
					destroyable.Die();
				}
			}
			yield return new WaitForSeconds(delay);
		}
	}

	private void Update()
	{
	}
}
