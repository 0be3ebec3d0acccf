/*
 * Reports the chassis entering enemy-layer triggers to the player, using the same lastCollider
 * check as the barrel so one collider counts once in a row.
 */
using UnityEngine;

public class Chassis : MonoBehaviour
{
	private PlayerTank player;

	private void Awake()
	{
		player = FindObjectOfType<PlayerTank>();
	}

	private void OnTriggerEnter2D(Collider2D collider)
	{
		if ((player.lastCollider == null) ||
		   (player.lastCollider != null && player.lastCollider != collider))
		{
			player.lastCollider = collider;

			if (collider.gameObject.layer == LayerMask.NameToLayer("ENEMY"))
			{
				player.Collision((!collider.tag.Equals("Spikes") && player.distanceFromGround >= 0f), collider.transform.root.gameObject.GetComponent<Enemy>());
			}
		}
	}
}
