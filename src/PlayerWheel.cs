/*
 * Plays wheel dust while the wheel touches ground and resets the in-air timer in Statistics. The
 * collision callbacks track which ground objects are in contact. First contact with an object
 * moves the dust there and starts it, and losing the last contact starts a 0.1 second countdown
 * after which Update stops emission. Update also keeps the dust scale equal to the mushroom scale.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerWheel : MonoBehaviour
{
	[HideInInspector]
	public int zOrder;

	private ParticleSystem dustParticles;

	private List<GameObject> touchingGroundObjects;

	[HideInInspector]
	public PolygonCollider2D edge;

	private Vector3 contact;

	private Collider2D wheelCollider;

	private ContactFilter2D filter;

	private bool isTouchingGround;

	private float stopFXDelay;

	private float lastPlayerScale = 1f;

	private void Awake()
	{
		InitializeFx();
		touchingGroundObjects = new List<GameObject>();
		wheelCollider = GetComponent<Collider2D>();
		filter = default(ContactFilter2D);
		filter.SetLayerMask(1 << LayerMask.NameToLayer("GROUND"));
	}

	public void InitializeFx()
	{
		if (dustParticles == null)
		{
			GameObject dustFx = Object.Instantiate(PersistentSingleton<EffectsManager>.Instance.WheelDustFx, base.transform.position, PersistentSingleton<EffectsManager>.Instance.WheelDustFx.transform.rotation);
			dustFx.transform.position = base.transform.position;
			// Parenting the dust two levels up keeps it out of the wheel's own hierarchy, so it
			// does not spin with the wheel.
			dustFx.transform.parent = base.transform.parent.parent;
			dustParticles = dustFx.GetComponentInChildren<ParticleSystem>();
			ParticleSystemRenderer dustRenderer = dustParticles.GetComponent<ParticleSystemRenderer>();
			// zOrder only affects the dust if set before the effect is created, since it is
			// created once.
			dustRenderer.sortingOrder += zOrder;
			lastPlayerScale = 1f;
		}
	}

	private void Update()
	{
		// Dust keeps going through bounces shorter than the countdown, because a new contact sets
		// isTouchingGround again before Update checks it.
		stopFXDelay -= Mathf.Clamp(Time.deltaTime, 0f, float.MaxValue);
		if (!isTouchingGround && stopFXDelay <= 0f && dustParticles != null && dustParticles.isEmitting)
		{
			dustParticles.Stop();
		}
		if (lastPlayerScale != PersistentSingleton<GameManager>.Instance.Player.MushroomScale)
		{
			lastPlayerScale = PersistentSingleton<GameManager>.Instance.Player.MushroomScale;
			dustParticles.transform.localScale = Vector3.one * lastPlayerScale;
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.collider.gameObject.layer == LayerMask.NameToLayer("GROUND"))
		{
			// Each ground object is recorded once, so repeated contacts with it do not move or
			// restart the dust.
			if (!touchingGroundObjects.Contains(collision.collider.gameObject))
			{
				isTouchingGround = true;
				touchingGroundObjects.Add(collision.collider.gameObject);
				dustParticles.transform.position = collision.contacts[0].point;
				contact = collision.contacts[0].point;
				if (dustParticles != null && !dustParticles.isPlaying)
				{
					dustParticles.Play();
				}
			}
			// inAirTime is reset on every ground contact and every exit, so Statistics counts
			// seconds since the last change.
			Singleton<Statistics>.Instance.inAirTime = Time.time;
			edge = collision.collider.GetComponentInChildren<PolygonCollider2D>();
		}
	}

	private void OnCollisionExit2D(Collision2D other)
	{
		if (other.collider.gameObject.layer == LayerMask.NameToLayer("GROUND"))
		{
			touchingGroundObjects.Remove(other.collider.gameObject);
			// The wheel counts as airborne only once no ground object remains in contact.
			if (touchingGroundObjects.Count == 0)
			{
				isTouchingGround = false;
				stopFXDelay = 0.1f;
			}
			Singleton<Statistics>.Instance.inAirTime = Time.time;
		}
	}
}
