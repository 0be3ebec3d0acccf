/*
 * Drives a hazard that follows the camera at height 8, sweeps back and forth in front of it, and
 * pushes upward any body that stays in its trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Magnet : MonoBehaviour {

	/// <summary>
	/// Cached in Awake; this field hides the inherited transform property.
	/// </summary>
	private Transform transform;
	public float position = 15;
	public float direction = -1;

	void Awake(){
		transform = this.gameObject.transform;
	}

	public void FixedUpdate(){
		transform.position = new Vector3 (CameraScript.Instance.transform.position.x + position, 8);
		// The offset moves 0.15 per physics step and reverses once past -10 or 10, so it swings
		// between about -10.15 and 10.15 from the camera x. Starting at 15, it first drifts left.
		position +=  0.15f * direction;
		if (position < -10 && direction == -1) {
			direction = 1;
		} else if (position > 10 && direction == 1) {
			direction = -1;
		}
	}

	public void OnTriggerStay2D(Collider2D collider) 
	{
		// Because this runs every physics step while the overlap lasts, the push builds up over
		// time.
		if (collider.gameObject.layer.Equals(LayerMask.NameToLayer("CEILING_COLLIDER"))) {
			if (collider.name.Equals("smd_tank_ceiling_collider")){
				// The player's tank gets 0.55 per step unless a smash is in use; other
				// ceiling-layer bodies get 0.3.
				if (!Singleton<EnemyManager>.Instance.player.usedSmash && !Singleton<EnemyManager>.Instance.player.usedSmashUp){
					Singleton<EnemyManager>.Instance.player.GetComponent<Rigidbody2D>().velocity += new Vector2(0, 0.55f);
				}
			}
			else if (collider.attachedRigidbody){
				collider.attachedRigidbody.velocity += new Vector2(0, 0.3f);
			}
		}
		else{
			if (collider.gameObject.layer.Equals(LayerMask.NameToLayer("PLAYER_BULLET")) || 
			    collider.gameObject.layer.Equals(LayerMask.NameToLayer("ENEMY_BULLET"))){
				// Only unparented bullets are pushed, and names containing MSLaser are excluded.
				if (collider.attachedRigidbody && collider.transform.parent==null && !collider.name.Contains("MSLaser")){
					collider.attachedRigidbody.velocity += new Vector2(0, 0.55f);
				}
			}
		}
	}

	void Update()
	{
		// Matches the camera's roll so the hazard tilts with the view.
		transform.rotation = Quaternion.Euler(new Vector3(0, 0, CameraScript.Instance.transform.rotation.eulerAngles.z));
	}
}
