/*
 * Drives the tank barrel's visuals and reports what it touches. Awake caches the mass effect
 * emitter's emission module and takes its starting constant rate as the ceiling that
 * ChargeMassEffect scales toward. Start parents a gun smoke effect at the bullet spawner.
 * SetMassEffect swaps the basic weapon model for the mass effect model. Collisions and triggers
 * both go through one handler that shares the player's lastCollider with other hit sources.
 */
using UnityEngine;

public class Barrel : MonoBehaviour
{
	[Header("General")]
	public Transform bulletSpawner;

	[HideInInspector]
	public LineRenderer trajectoryLine;
	/// <summary>
	/// Backing value for OverheatValue; only SetOverheat writes it, so the field and the material
	/// stay in step.
	/// </summary>
	private float _overheatValue;

	[HideInInspector]
	public ParticleSystem gunSmokeParticles;

	[Header("Basic Weapon")]
	public GameObject basicWeapon;
	public Renderer basicWeapon_HeatRenderer;

	[Header("Mass Effect")]
	public GameObject massEffect;
	public GameObject massEffectClaw_top;
	public GameObject massEffectClaw_bottom;
	public float maxClawRotation = 45f;
	public ParticleSystem massEffectEmitter;
	private ParticleSystem.EmissionModule massEffectEmissionModule;
	private ParticleSystem.MinMaxCurve massEffectEmissionCurve;
	private float maxEmissionRateOverTime;
	private Vector3 clawEuler;

	[Header("Gun Blade")]
	public GameObject gunblade;
	public GameObject gunbladeLevel_1;
	public GameObject gunbladeLevel_2;

	[Header("Laser")]
	public GameObject laser;

	private PlayerTank player;

	public Rigidbody2D RigidBody;

	public float OverheatValue
	{
		set
		{
			SetOverheat(value);
		}
		get
		{
			return _overheatValue;
		}
	}

	void Awake()
	{
		clawEuler = new Vector3(0f, 0f, 0f);

		RigidBody = GetComponent<Rigidbody2D>();

		massEffectEmissionModule = massEffectEmitter.emission;
		massEffectEmissionCurve = massEffectEmissionModule.rateOverTime;
		// Read only here, so the rate authored on the emitter becomes the full-charge rate.
		maxEmissionRateOverTime = massEffectEmissionCurve.constant;
	}

	void Start()
	{
		gunSmokeParticles = Instantiate(PersistentSingleton<EffectsManager>.Instance.GunSmokeFx, bulletSpawner).GetComponent<ParticleSystem>();
		gunSmokeParticles.transform.position = bulletSpawner.position;
	}

	void SetOverheat(float value)
	{
		// The value goes into both the color alpha and the shader's _Alpha float.
		basicWeapon_HeatRenderer.material.color = new Color(0 , 0 , 0 , value );
		basicWeapon_HeatRenderer.material.SetFloat("_Alpha" , value );
		_overheatValue = value;
	}

	public void SetMassEffect(bool enabled)
	{
		basicWeapon.SetActive(!enabled);
		massEffect.SetActive(enabled);

		EffectsManager.RescaleParticles(massEffectEmitter.gameObject, PersistentSingleton<GameManager>.Instance.Player.MushroomScale);
	}

	/// <summary>
	/// Charges the mass effect.
	/// </summary>
	/// <param name="time">Time.</param>
	public void ChargeMassEffect(float time)
	{
		massEffectEmissionModule = massEffectEmitter.emission;
		massEffectEmissionCurve = massEffectEmissionModule.rateOverTime;
		// Lerp clamps its factor, so the rate is half the maximum at time 1 and reaches the
		// maximum at time 2, staying there after.
		massEffectEmissionCurve.constant = Mathf.Lerp(0f, maxEmissionRateOverTime, time / 2f);
		// The curve is a struct copy, so it must be assigned back before the new rate takes
		// effect.
		massEffectEmissionModule.rateOverTime = massEffectEmissionCurve;

		if (time > 0f)
		{
			// Claws open fully by time 1, twice as fast as the emission; with maxClawRotation 45
			// and time 0.5 the angle is 27.5.
			clawEuler.z = Mathf.Lerp(10f, maxClawRotation, time);
		}
		else
		{
			// At zero or negative time the angle eases toward 10 each frame, scaled by deltaTime,
			// instead of snapping.
			clawEuler.z = Mathf.Lerp(clawEuler.z, 10f, Time.deltaTime * 15f);
		}

		massEffectClaw_top.transform.localRotation = Quaternion.Euler(clawEuler);
		// Negated angles make the bottom claw mirror the top one.
		massEffectClaw_bottom.transform.localRotation = Quaternion.Euler(-clawEuler);
	}

	private void Collision(Collider2D collider)
	{
		player = PersistentSingleton<GameManager>.Instance.Player;

		// A collider matching the player's last recorded one is skipped, so repeated hits on the
		// same object count once until something else is touched.
		if ((player.lastCollider == null) ||
		    (player.lastCollider != null && player.lastCollider != collider))
		{
			player.lastCollider = collider;

			if (collider.gameObject.layer == LayerMask.NameToLayer("ENEMY"))
			{
				var enemy = collider.transform.root.gameObject.GetComponent<Enemy>();
				// The barrel always passes false as the first argument and looks the Enemy up on
				// the collider's root object.
				player.Collision(false, enemy);
			}
		}
	}

	void OnCollisionEnter2D (Collision2D collision)
	{
		Collision(collision.collider);
	}

	void OnTriggerEnter2D (Collider2D collision)
	{
		Collision(collision);
	}
}
