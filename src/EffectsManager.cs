/*
 * Keeps effect prefabs assigned in the Inspector and hands out instances of some of them from
 * object pools keyed by EffectType. Awake sets up the singleton base first and then builds the
 * pools. The static Spawn methods reach those pools through Instance, so they must not be called
 * before this object has woken. RescaleParticles is a separate helper that resizes the particle
 * systems of an effect that has already been spawned.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectsManager : PersistentSingleton<EffectsManager>
{
    [Header("UI")]
    public GameObject CheckpointPassSummaryFx;

    [Header("General")]
    public GameObject CrossfadeFx;
    public GameObject CheckpointActivateFx;
    public GameObject PlayerInvincibilityFx;
    public GameObject PlayerInvincibilityBreakFx;
    public GameObject BonusShieldFx;
    public GameObject BonusShieldBreakFx;
    
    [Header("PlayerMovement")]
    public GameObject WheelDustFx;
    public GameObject LandingFx;
    
    [Header("Jump")]
    public GameObject JumpFx;
    public GameObject JumpOnEnemyFx;

    [Header("Weapon")]
    public GameObject GunSmokeFx;

    [Header("Explosions")]
    public GameObject PlayerExplosion;
    public GameObject BasicExplosion;
    public GameObject BulletExplosion;

    [Header("Power Ups")]
    public GameObject PowerupCollectedFx;

    [Header("Double Jump")]
    public GameObject DoubleJumpGlowFx;

    [Header("Smash")]
    public GameObject SmashFx;
    public GameObject SmashRocks;
    public GameObject SmashExplosion;

    [Header("Dash")]
    public GameObject DashTargetFx;
    public GameObject DashTravelFx;
    public GameObject DashActiveFx;
    public GameObject DashKillExplosion;

	[Header("Force Field")]
	public GameObject ForceFieldObject;
	public GameObject ForceFieldBreakFx;
	public GameObject ForceFieldHit;

	[Header("Laser")]
	public GameObject LaserLineRenderer;
	public GameObject LaserSparksFx;

	[Header( "Mass Effect" )]
	public GameObject MassEffectExplosion;

    [Header("GunBlade")]
    public GameObject GunBladeSwingFx;
    public GameObject GunBladeSlashFx;
    public GameObject GunBladeSlashFx2;

    [Header("Mushroom")]
    public GameObject MushroomFx;

    [Header("Balloons")]
    public GameObject BalloonPopFx;
    public GameObject BalloonsUseFx;

	/// <summary>
	/// Only the five effect types added in Awake have pools. Spawn with any other EffectType throws
	/// KeyNotFoundException from the dictionary lookup.
	/// </summary>
	private Dictionary<EffectType, ObjectPool> pooledEffects;
    public static GameObject Spawn( EffectType effectType, Vector3 position)
    {
        return Instance.pooledEffects[effectType].Spawn(position);
    }

    public static GameObject Spawn(EffectType effectType, Vector3 position, Quaternion rotation )
    {
        return Instance.pooledEffects[effectType].Spawn(position, rotation, false);
    }

    /// <summary>
    /// Sets each active ParticleSystem transform under the object, the root included, to a uniform
    /// absolute scale. A scale of 2 gives (2, 2, 2) whatever the earlier scale was. A null object
    /// is ignored.
    /// </summary>
    public static void RescaleParticles(GameObject effectObject, float scale)
    {
        if ( effectObject == null )
        {
            return;
        }

        var particleSystems = effectObject.GetComponentsInChildren<ParticleSystem>();
        foreach (var p in particleSystems)
        {
            p.transform.localScale = Vector3.one * scale;
        }
    }

	public override void Awake()
	{
        base.Awake();
		// The Landing and BasicExplosion pools request two instances each, while the others use
		// ObjectPool's default count. Every pool is parented under this object's transform.
		pooledEffects = new Dictionary<EffectType, ObjectPool>
		{
			{ EffectType.Landing, new ObjectPool(LandingFx, transform, poolCount: 2) },
            { EffectType.BulletExplosion, new ObjectPool(BulletExplosion, transform) },
            { EffectType.BasicExplosion, new ObjectPool(BasicExplosion, transform, poolCount: 2)},
            { EffectType.Jump, new ObjectPool(JumpFx, transform) },
            { EffectType.JumpOnEnemy, new ObjectPool(JumpOnEnemyFx, transform) }
		};

	}
}
