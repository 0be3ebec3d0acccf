/*
 * Runs the player's tank in a 2D Unity side-scroller. Wheel motors drive it forward at a ramped
 * speed. The left touch side jumps, smashes and drops bombs, and the right side aims and fires up
 * to five barrels. Awake builds the barrels, effects and per-barrel lists that the rest of the
 * class indexes by barrel. Update handles per-frame state such as shields, distance records, dash
 * targeting and the laser, and FixedUpdate handles ground distance, overheat, held-jump lift and
 * speed. Power-ups act through flags and properties set from outside plus PowerUpsManager's active
 * list, and enemy contacts end in Collision, TakeDamage, Die and Kill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Class that handles player movement and powerups
/// </summary>
public class PlayerTank : DestroyableObject
{
    /// <summary>
    /// Cached in Awake from the game object's transform. This field hides the inherited transform
    /// property inside this class, so it holds null until Awake has run.
    /// </summary>
    protected Transform transform;

#pragma warning disable 0649
    /// <summary>
    /// Main physics body, fetched in Awake. DisableFunctions fetches it again if it is still null,
    /// so that method also works when called before Awake.
    /// </summary>
    private Rigidbody2D tankRigidbody;
    #region Rider
    [Header("Rider")]
    public Transform fxCenter;
    /// <summary>
    /// Body the rider prefab is spawned under; ChangeRider pins each new rider to it with a
    /// FixedJoint2D.
    /// </summary>
    public Rigidbody2D riderParentRigidbody;
    /// <summary>
    /// Current rider instance. ChangeRider destroys it before spawning a replacement, so at most
    /// one rider exists at a time.
    /// </summary>
    private TankRider tankRider;
    #endregion
    #region Movement & aiming
    /// <summary>
    /// PlayerWheel components found under the tank in Awake; they are only used to set up their
    /// effects there.
    /// </summary>
    private List<PlayerWheel> wheelObjects;
    /// <summary>
    /// Hinge joints tagged "Wheel". FixedUpdate copies the motor of the first one onto all of them,
    /// so at least one must exist.
    /// </summary>
    private List<HingeJoint2D> wheelJoints;
    /// <summary>
    /// Motor speed, ramped toward targetSpeed once per physics step. Update also divides it by 900
    /// to get the engine pitch.
    /// </summary>
    private float currentSpeed;
    [Header("Movement")]
    public float targetSpeed = 900f;
    /// <summary>
    /// Added once per FixedUpdate rather than per second, so the ramp time depends on the physics
    /// rate: going from 0 to 900 takes 45 steps.
    /// </summary>
    public float acceleration = 20f;
    /// <summary>
    /// Minimuim speed the tank cannot go under
    /// </summary>
    public float minimumSpeed = 7f;
    /// <summary>
    /// Max height allowed to reach
    /// </summary>
    public float maxYPosition = 1.8e+06f;
    /// <summary>
    /// The maximum angle the barrels can aim up
    /// </summary>
    public float maxBarrelAngle = 90f;
    /// <summary>
    /// The maximum angle the barrels can aim down
    /// </summary>
    public float minBarrelAngle = -5f;
    /// <summary>
    /// The barrels speed multiplier when aiming
    /// </summary>
    public float barrelMoveSpeed = 400f;

    /// <summary>
    /// The object the player barrels
    /// </summary>
    [Header("Barrels")]
    public Barrel barrelObject;
    /// <summary>
    /// All barrels maintained by this object
    /// </summary>
    [HideInInspector]
    public List<Barrel> barrels;

    /// <summary>
    /// Count of visible barrels. SetBarrelNumber clamps it to barrels.Count, which is five after
    /// Awake.
    /// </summary>
    private int numberOfBarrels;
    /// <summary>
    /// Angle of barrel 0 in degrees. Barrel i is placed at this angle plus barrelOffset * i, so the
    /// spread fans upward from here.
    /// </summary>
    private float currentBarrelAngle;
    /// <summary>
    /// The last time the tank shot
    /// </summary>
    private float lastShootTime = -1;
    /// <summary>
    /// Viewport position of the previous aim sample. Aim moves the angle by the vertical change
    /// since this point, so it is reset on each new press.
    /// </summary>
    private Vector2 barrelMove;
    /// <summary>
    /// Degrees between neighbouring barrels. SetBarrelNumber sets it to 20 for four or more barrels
    /// and to 35 otherwise.
    /// </summary>
    private float barrelOffset = 30f;
    /// <summary>
    /// Amount of time needed to reload the tank
    /// </summary>
    public float shootDelay = 2f;
    /// <summary>
    /// Rapid fire time overheat value
    /// </summary>
    [HideInInspector]
    public float rapidFire;
    /// <summary>
    /// One value per barrel, created as 0 in Awake. While rapid fire is active and its unlock level
    /// is below 1, FireBullet adds 0.2 + 0.05 * index to a barrel's value for each shot it fires.
    /// </summary>
    [HideInInspector]
    public List<float> rapidAlfa;
    /// <summary>
    /// One flag per barrel, created false in Awake. FireBullet reads them only inside its
    /// rapid-fire readiness test.
    /// </summary>
    [HideInInspector]
    public List<bool> rapidPenality;
    /// <summary>
    /// Reading returns the stored count. Writing goes through SetBarrelNumber, which clamps the
    /// count, respaces the barrels and shows or hides them.
    /// </summary>
    public virtual int NumberOfBarrels
    {
        get { return numberOfBarrels; }
        set { SetBarrelNumber(value); }
    }
    #endregion
    #region Power-Up variables
    [HideInInspector]
    public bool activeDropBomb;
    [HideInInspector]
    public bool activeBigBullet;
    /// <summary>
    /// Set while the fire side is pressed or aiming and cleared on release. Update draws predicted
    /// arcs only while it is set.
    /// </summary>
    private bool displayingTrajectory;
    /// <summary>
    /// Limits DropBomb to once per airtime. It is cleared on landing and by a double jump.
    /// </summary>
    private bool dropedBomb;
    /// <summary>
    /// Write-only property; assigning it turns the gunblade models on every barrel on or off
    /// through SetGunBlade.
    /// </summary>
    public bool GunBlade { set { SetGunBlade(value); } }
    private PlayerTankBullet bullet;

    /// <summary>
    /// Time of the last mass-effect volley. FireBullet uses it to enforce a gap of 0.5 s, or 0.3 s
    /// from unlock level 1.
    /// </summary>
    private float meGunTime;

    bool _activeMassEffectGun;

    /// <summary>
    /// Setting this stores the value and passes it to every barrel, but only while the laser is
    /// off. While the laser is on, the barrels keep the laser visuals, and EnableLaser(false) later
    /// restores them from this value.
    /// </summary>
    public bool ActiveMassEffectGun
    {
        get => _activeMassEffectGun;
        set
        {
            _activeMassEffectGun = value;

            for (int i = 0; i < barrels.Count; i++)
            {
                if (!activeLaser)
                {
                    barrels[i].SetMassEffect(value);
                }
            }
        }
    }

    /// <summary>
    /// Final charge value of the mass effect gun
    /// </summary>
    [HideInInspector]
    public float massEffectChargeTime = 0;
    #endregion
    #region Jump
    /// <summary>
    /// Object used to spawn the jump effect at the correct location
    /// </summary>
    public Transform jumpFxSource;
    /// <summary>
    /// Boolean that tells if the player is in the air or not
    /// </summary>
    [HideInInspector]
    public bool isInTheAir = true;

    /// <summary>
    /// Shortest of three downward ray distances to the ground layer, recomputed each FixedUpdate.
    /// Jump, smash, bomb and balloon checks all read it.
    /// </summary>
    [HideInInspector]
    public float distanceFromGround;

    [HideInInspector]
    public bool activeSmash;
    [HideInInspector]
    public bool activeBaloons;
    /// <summary>
    /// Jumps used in the current airtime. Landing resets it to 0, and a jump started in mid-air
    /// counts twice.
    /// </summary>
    [HideInInspector]
    public int jumpCount;
    /// <summary>
    /// Time the jump side was last pressed. FixedUpdate keeps lifting the tank for maxJumpTime
    /// after this while the press is held.
    /// </summary>
    private float startJumpTime;
    /// <summary>
    /// Time of the last jump from the ground. OnCollisionEnter2D ignores ground contacts within 0.1
    /// s (effects) and 0.2 s (reset) of it, so take-off contacts do not count as a landing.
    /// </summary>
    private float lastJumpTime;
    /// <summary>
    /// Height above ground past which balloons pop or switch off.
    /// </summary>
    private float maxBalloonHeight = 20f;
    /// <summary>
    /// Time of the last bounce off an enemy. Bounces are limited to one per 0.1 s, and held-jump
    /// lift pauses for 0.1 s after each one.
    /// </summary>
    private float lastBounceJump;
    /// <summary>
    /// While set, FixedUpdate adds 0.5 upward velocity per step whenever the tank is falling. This
    /// class only ever clears it.
    /// </summary>
    private bool slowFall;
    /// <summary>
    /// Maximum number of jumps allowed
    /// </summary>
    [Header("Jump")]
    public int maxJumpCount = 1;
    /// <summary>
    /// Force applied to the tank when jumping
    /// </summary>
    public float jumpSpeed = 9f;
    /// <summary>
    /// Number of pops the balloons can take at maximum height before the power-up is switched off.
    /// Each pop lowers it by one, and this class never raises it again.
    /// </summary>
    private int balloonHp = 1;
    /// <summary>
    /// Set by any jump and cleared when the jump side is released. While it is set, OnInputFlick
    /// ignores flicks, so the press that started a jump cannot also smash.
    /// </summary>
    private bool jumped;
    /// <summary>
    /// Window in seconds after a press during which holding the jump side keeps lifting the tank.
    /// </summary>
    private float maxJumpTime = 0.4f;

    #endregion
    #region Double Jump
    /// <summary>
    /// GameObject spawned to display the double jump effect
    /// </summary>
    public Transform caterpillar;

    /// <summary>
    /// Object used to spawn the double jump particles at the correct location
    /// </summary>
    public Transform doubleJumpCaterpillar;
    /// <summary>
    /// Replaced in Awake by an instantiated glow effect. Each of its particle shapes emits from the
    /// double-jump caterpillar's skinned mesh.
    /// </summary>
    public ParticleSystem doubleJumpFx;
    #endregion
    #region Transformations
    /// <summary>
    /// Particle burst played each time a balloon jump is used.
    /// </summary>
    private ParticleSystem balloonsFxObject;
    /// <summary>
    /// Balloons script to control 
    /// </summary>
    private Balloons balloons;
    /// <summary>
    /// True from a smash until landing, or until DisableSmashUp ends an upward smash. While it is
    /// set, jumps and bounces are blocked, TakeDamage ignores hits and contacts kill enemies.
    /// </summary>
    [HideInInspector]
    public bool usedSmash;
    /// <summary>
    /// Allows one smash per airtime. Both smash directions set it, and landing clears it.
    /// </summary>
    [HideInInspector]
    public bool usedSmashUp;
    /// <summary>
    /// Current smash or aftershock effect. One field serves both, so a smash landing detaches the
    /// old effect before storing the new aftershock.
    /// </summary>
    private GameObject smashFx;
    private float _mushroomScale = 1;
    #endregion
    #region Dash
    /// <summary>
    /// True while a smash-landing aftershock effect loops. Update stops the loop 3 s after
    /// afterShockTime.
    /// </summary>
    private bool activeAfterShock;

    /// <summary>
    /// Offset from the target enemy's position at which the dash target marker is placed.
    /// </summary>
    public Vector3 dashTargetFxOffset;
    /// <summary>
    /// Object used to display the dash effect
    /// </summary>
    private ParticleSystem dashEffectParticles;

    /// <summary>
    /// Range of blocks to look for enemies
    /// </summary>
    [Header("Dash")]
    public float proximityRange = 22f;

    /// <summary>
    /// Speed of the dash
    /// </summary>
    public float dashSpeed = 60f;
    /// <summary>
    /// Duration of the dash cooldown
    /// </summary>
    public float dashCooldown = 1f;
    /// <summary>
    /// Pause, with zero velocity and no gravity, before the dash starts steering toward its target.
    /// </summary>
    public float dashChargeTime = 0.2f;
    [HideInInspector]
    public bool isDashing;
    /// <summary>
    /// Recomputed every frame by UpdateDash: true only when DASH is active and the cooldown has
    /// passed.
    /// </summary>
    private bool canDash = true;
    private float lastDashTime;
    /// <summary>
    /// Side length in world units of the square around the target that a tap must land in to start
    /// a dash.
    /// </summary>
    private float dashTouchSize = 5;
    /// <summary>
    /// Set by DisableDash. It stops the dash loop from steering and lets FixedUpdate's
    /// minimum-speed rule apply again.
    /// </summary>
    private bool dashStopped;
    /// <summary>
    /// Marker shown on the current dash target. It is re-parented to each new target and destroyed
    /// when there is none.
    /// </summary>
    private GameObject dashTargetObject;
    /// <summary>
    /// Reference to the active dash object FX
    /// </summary>
    private GameObject dashActiveObject;
    /// <summary>
    /// Gravity scale read in Awake. DisableDash restores it, because Dash sets gravity to 0.
    /// </summary>
    private float defaultGravityScale;

    /// <summary>
    /// Reference to the closest enemy in the range selected
    /// </summary>
    private Enemy closestEnemy;

    /// <summary>
    /// Reset value for the throttle counter below. With 3, the enemy search runs every fourth frame
    /// while a dash is available (3, 2, 1, 0, search).
    /// </summary>
    private int closestEnemyCheckWait = 3;
    /// <summary>
    /// Counts frames down to the next GetClosestEnemyInFront call. It only changes while canDash is
    /// true.
    /// </summary>
    private int framesTillClosestEnemyCheck = 3;
    #endregion
    #region Force Field
    /// <summary>
    /// Object with the prefab for force field to keep all in the same reference
    /// </summary>
    [Header("Force Field")]
    public GameObject forceFieldParentObject;
    /// <summary>
    /// Particles inside the instantiated force field object, played when the field is switched off.
    /// </summary>
    private ParticleSystem forceFieldParticles;
    /// <summary>
    /// Backing value for ForceField. Collision and TakeDamage branch on it.
    /// </summary>
    private bool forceField;
    [HideInInspector]
    public float shieldLife;
    #endregion
    #region Laser

    /// <summary>
    /// Set only through EnableLaser. While it is true, Update runs UpdateLaser and FireBullet fires
    /// no shells.
    /// </summary>
    [HideInInspector]
    public bool activeLaser;
    /// <summary>
    /// List of particles spawned to display the gun sparks
    /// </summary>
    private List<ParticleSystem> laserEffects;
    /// <summary>
    /// List of particles spawned to display the laser
    /// </summary>
    private List<List<LaserPart>> laserParts;

    /// <summary>
    /// Ground and air laser to check for collisions
    /// </summary>
    private RaycastHit2D hit;
    /// <summary>
    /// Result of the upward ground-layer ray in UpdateLaser. The hit field is reused for the
    /// downward ceiling ray and for each beam segment.
    /// </summary>
    private RaycastHit2D groundHit;

    private float laserTime;
    /// <summary>
    /// Direction of the beam segment being traced. Each reflection replaces it with the vector from
    /// the hit point to the computed reflection point.
    /// </summary>
    private Vector3 laserAngleVector;
    /// <summary>
    /// Controls UpdateLaser's segment loop. It is cleared when a segment misses or ends on
    /// something that does not reflect.
    /// </summary>
    private bool reflectedLaser;
    /// <summary>
    /// Point one segment length away from the hit, in the reflected direction, used to build the
    /// next segment's direction.
    /// </summary>
    private Vector3 laserReflectionPoint;
    /// <summary>
    /// Start of the segment being traced: the muzzle first, then each reflection's hit point.
    /// </summary>
    private Vector3 laserBasePoint;
    /// <summary>
    /// Rotation in degrees applied at a reflection; the value depends on the tag of what was hit.
    /// </summary>
    private float laserAngle;

    #endregion

    /// <summary>
    /// Keeps the last collider touched so it does not collide twice
    /// </summary>
    [HideInInspector]
    public Collider2D lastCollider;
    /// <summary>
    /// Whether the player is destroyed or not
    /// </summary>
    private bool destroyed;
    private HUDScreen hudScreen;
    private AudioSource engineAudioSource;

    /// <summary>
    /// While true, Update pauses the engine sound and returns, and FixedUpdate holds velocity at
    /// zero. DisableFunctions also makes the body kinematic.
    /// </summary>
    private bool functionsDisabled;
    [HideInInspector]
    public bool entrance;
    /// <summary>
    /// Set by a jump press and cleared on release. While it is set within maxJumpTime of the press,
    /// FixedUpdate keeps lifting the tank.
    /// </summary>
    protected bool isPressedLeft;
    protected bool isPressedRight;
    private Vector3[] trajectoryPlotPoints;
    private float trajectorySpeed = 700;
    private bool trajectoryIsStraight;
    private float trajectoryGravityScale = 1;

    /// <summary>
    /// Allows only one revive offer per tank. Die checks and sets it.
    /// </summary>
    private bool lastChanceTriggered = false;

    /// <summary>
    /// Duration of the invincibility
    /// </summary>
    public float InvincibilityDuration = 3f;
    /// <summary>
    /// Counts down in Update. While it is positive, Die and TakeDamage do nothing.
    /// </summary>
    private float invincibilityTimer;

    /// <summary>
    /// Previous-frame state of the invincibility effect, so UpdateBonusShields only plays or stops
    /// particles when the state changes.
    /// </summary>
    private bool invincibilityEffectActive;
    private GameObject invincibilityEffect;
    private ParticleSystem invincibilityParticles;
    private ParticleSystem invincibilityBreakParticles;

    private bool bonusShieldEffectActive;
    private GameObject bonusShieldEffect;
    private ParticleSystem bonusShieldParticles;
    private ParticleSystem bonusShieldBreakParticles;

    /// <summary>
    /// Shared reload meter from 0 to 1. It is 1 right after a shot, falls linearly to 0 over
    /// shootDelay, and is pulled lower by rapidFire. Barrels fire only at 0.5 or below.
    /// </summary>
    private float overHeatValue = 0;
    /// <summary>
    /// Starts at -1 so that the first FixedUpdate always pushes a value to the barrels; after that,
    /// only changes are pushed.
    /// </summary>
    private float previousOverHeatValue = -1F;

    /// <summary>
    /// Time of the last smash landing. TakeDamage ignores hits for 0.1 s after it. Jumps set it 4 s
    /// in the past, which closes that window and ends any running aftershock on the next Update.
    /// </summary>
    private float afterShockTime;

    /// <summary>
    /// Enemy type blamed for the player's death. Collision sets it on contact and UpdateLaser sets
    /// it when a reflected beam hits the player. Kill adds it to the statistics. It starts as
    /// COUNT.
    /// </summary>
    [HideInInspector]
    public EnemyManager.EnemyType nemesis = EnemyManager.EnemyType.COUNT;
#pragma warning restore 0649

    #region Variables setting
    /// <summary>
    /// Size multiplier of the mushroom form; 1 is normal size. Setting it goes through
    /// SetMushroomScale, which rescales the active effects.
    /// </summary>
    public float MushroomScale
    {
        get => _mushroomScale;
        set => SetMushroomScale(value);
    }

    /// <summary>
    /// Setting it shows or hides the force field object, and spawns a break effect when the field
    /// is turned off.
    /// </summary>
    public bool ForceField { get => forceField; set => SetForceField(value); }

    /// <summary>
    /// Builds everything the other methods index into. It clones the barrels, creates the
    /// per-barrel lists, spawns effects, connects child collision relays and starts the entrance
    /// camera. The lists must exist before NumberOfBarrels is first set.
    /// </summary>
    protected void Awake()
    {
        tankRigidbody = GetComponent<Rigidbody2D>();
        transform = this.gameObject.transform;
        Vector3 tankPosition = transform.position;
        // Distance is measured from this x, so the spawn point counts as zero travelled.
        PlayerData.startDistance = tankPosition.x;

        // Child CollisionInfo relays forward their contacts to this class's handlers, so a hit on
        // any part of the tank reaches the same logic.
        foreach (var contactVerification in GetComponentsInChildren<CollisionInfo>())
        {
            contactVerification.onCollisionEnter2D += this.OnCollisionEnter2D;
            contactVerification.onTriggerEnter2D += this.OnTriggerEnter2D;
        }

        wheelJoints = new List<HingeJoint2D>();
        foreach (var joint in GetComponentsInChildren<HingeJoint2D>())
        {
            // Only joints tagged Wheel receive the drive motor; other hinge joints under the tank
            // are left alone.
            if (joint.tag.Equals("Wheel"))
            {
                wheelJoints.Add(joint);
            }
        }

        barrels = new List<Barrel> { barrelObject };
        // Four copies of the inspector barrel are made, giving five barrels in all. Each copy
        // shares barrel 0's parent and local position and gets its own heat material, numbered 1
        // to 4.
        for (int i = 0; i < 4; i++)
        {
            var barrel = Instantiate(barrels[0]);
            barrel.transform.parent = barrels[0].transform.parent;
            barrel.transform.localPosition = barrels[0].transform.localPosition;
            barrels.Add(barrel);

            barrel.basicWeapon_HeatRenderer.material = Resources.Load<Material>("Materials/brivilia_tank_cannon_heat_" + (i + 1));
        }

        // Moves the centre of mass 0.1 left and 0.7 down from the value the physics engine
        // computed, which changes how the body tilts and rotates.
        tankRigidbody.centerOfMass = tankRigidbody.centerOfMass + new Vector2(-0.1f,-0.7f);

        laserEffects = new List<ParticleSystem>();

        laserParts = new List<List<LaserPart>>();
        rapidAlfa = new List<float>();
        rapidPenality = new List<bool>();
        // Adds one laser segment list, rapid value and penalty flag per barrel, so index i in each
        // list always refers to barrels[i].
        for (int i = 0; i < barrels.Count; i++)
        {
            laserParts.Add(new List<LaserPart>());
            rapidAlfa.Add(0f);
            rapidPenality.Add(false);
        }
        // Shows only barrel 0 and hides the four copies. This runs after the lists above because
        // SetBarrelNumber can touch laserParts.
        NumberOfBarrels = 1;

        forceFieldParticles = Instantiate(PersistentSingleton<EffectsManager>.Instance.ForceFieldObject, forceFieldParentObject.transform, false).GetComponentInChildren<ParticleSystem>();
        forceFieldParentObject.SetActive(false);
        defaultGravityScale = tankRigidbody.gravityScale;

        // Each barrel gets its own trajectory line renderer, parented to the tank, which
        // PredictTrajectory fills in.
        for (int i = 0; i < barrels.Count; i++)
        {
            barrels[i].trajectoryLine = Instantiate(PersistentSingleton<ResourcesManager>.Instance.TrajectoryLine, transform);

        }

        wheelObjects = (transform.GetComponentsInChildren<PlayerWheel>()).ToList();
        foreach (var wheel in wheelObjects)
        {
            wheel.InitializeFx();
        }

        // The glow effect is parented to the double-jump caterpillar, and its particle shapes emit
        // from that caterpillar's skinned mesh.
        doubleJumpFx = Instantiate(PersistentSingleton<EffectsManager>.Instance.DoubleJumpGlowFx, doubleJumpCaterpillar, false).GetComponent<ParticleSystem>();
        foreach (var particles in doubleJumpFx.transform.GetComponentsInChildren<ParticleSystem>())
        {
            var shapeModule = particles.shape;
            shapeModule.skinnedMeshRenderer = doubleJumpCaterpillar.GetComponent<SkinnedMeshRenderer>();
        }

        balloonsFxObject = Instantiate(PersistentSingleton<EffectsManager>.Instance.BalloonsUseFx, fxCenter, false).GetComponent<ParticleSystem>();
        balloons = GetComponentInChildren<Balloons>();

        // Invincibility and bonus shield effects are created hidden or stopped. UpdateBonusShields
        // turns them on and off as the state changes.
        invincibilityEffect = Instantiate(PersistentSingleton<EffectsManager>.Instance.PlayerInvincibilityFx, fxCenter, false);
        invincibilityParticles = invincibilityEffect.GetComponent<ParticleSystem>();
        invincibilityEffect.SetActive(false);
        invincibilityBreakParticles = Instantiate(PersistentSingleton<EffectsManager>.Instance.PlayerInvincibilityBreakFx, fxCenter, false).GetComponent<ParticleSystem>();
        invincibilityBreakParticles.Stop();

        bonusShieldEffect = Instantiate(PersistentSingleton<EffectsManager>.Instance.BonusShieldFx, fxCenter, false);
        bonusShieldParticles = bonusShieldEffect.GetComponent<ParticleSystem>();
        bonusShieldEffect.SetActive(false);
        bonusShieldBreakParticles = Instantiate(PersistentSingleton<EffectsManager>.Instance.BonusShieldBreakFx, fxCenter, false).GetComponent<ParticleSystem>();
        bonusShieldBreakParticles.Stop();

        engineAudioSource = AudioManager.AttachEngineSound(transform, "tank_engine");

        hudScreen = ScreenManager.GetScreen<HUDScreen>();

        // Spawns the rider type stored in PlayerData.
        ChangeRider(PlayerData.TankRiderType);

        // Starts the entrance sequence. Input stays ignored until the first landing clears this
        // flag in OnCollisionEnter2D.
        entrance = true;
        CameraScript.ChangeMode(CameraScript.CameraMode.Entrance);
    }



    #endregion
    #region Updates
    /// <summary>
    /// Per-frame logic: invincibility countdown, shield visuals, double-jump glow, mass-effect
    /// charge, trajectory preview, dash targeting, distance records, aftershock expiry, laser and
    /// engine sound. All of it is skipped while functions are disabled.
    /// </summary>
    protected void Update()
    {
        if (functionsDisabled)
        {
            engineAudioSource.Pause();
            return;
        }

        // Unless a booster is active or debug immortality is on, any extra HP is dropped back to 1
        // each frame. Extra HP therefore only lasts while a booster runs, and dropping it also
        // ends the bonus shield effect.
        if (!PersistentSingleton<GameManager>.Instance.IsBoosterActive && HP > 1 && !GlobalSettings.DebugImmortal)
        {
            HP = 1;
        }

        if (invincibilityTimer > 0)
        {
            invincibilityTimer -= Time.deltaTime;
        }

        UpdateBonusShields();

        // In the air the body may not rotate; on the ground rotation is free. The glow shows in
        // the air only while jumps remain, and on the ground whenever DOUBLE_JUMP is active.
        if (isInTheAir)
        {
            tankRigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
            if (jumpCount < maxJumpCount && Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.DOUBLE_JUMP))
            {
                EnableDoubleJumpFX(true, true);
            }
            else
            {
                EnableDoubleJumpFX(false, true);
            }
        }
        else
        {
            tankRigidbody.constraints = RigidbodyConstraints2D.None;
            if (Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.DOUBLE_JUMP))
            {
                EnableDoubleJumpFX(true, true);
            }
        }

        // Charge grows by frame time while fire is held, and every barrel is updated with the
        // current charge.
        if (ActiveMassEffectGun)
        {
            if (isPressedRight)
            {
                massEffectChargeTime += UnityEngine.Time.deltaTime;
            }

            foreach (var barrel in barrels)
            {
                barrel.ChargeMassEffect(massEffectChargeTime);
            }
        }

        // FireBullet reads the charge when fire is released, and the charge is reset here on the
        // first Update after release. Each volley therefore charges from zero.
        if (!isPressedRight || !ActiveMassEffectGun)
        {
            massEffectChargeTime = 0;
        }

        // Trajectory lines are hidden while not aiming and whenever LASER is active.
        if (!displayingTrajectory || Singleton<PowerUpsManager>.Instance.activePowerUps.Any(s => s == PowerUpData.PowerUpType.LASER))
        {
            for (int i = 0; i < barrels.Count; i++)
            {
                barrels[i].trajectoryLine.enabled = false;
            }
        }
        else
        {
            PredictTrajectory();
        }

        UpdateDash();

        // Example: startDistance 10, x 135.7 and startCheckpointPosition 200 give a float distance
        // of 325.7, currentDistance 325 and 125 units travelled.
        if (HP > 0 && PersistentSingleton<GameManager>.Instance.state.Equals(GameManager.GameState.GAME))
        {
            Vector3 tankPosition = transform.position;
            PlayerData.currentFloatDistance = tankPosition.x - PlayerData.startDistance + PlayerData.startCheckpointPosition;
            PlayerData.currentDistance = (int)PlayerData.currentFloatDistance;
            PlayerData.currentTraveledDistance = (int)(transform.position.x - PlayerData.startDistance);
        }

        // Records are compared with >=, so an equal distance is written back again and still sets
        // newRecord.
        if (PlayerData.currentDistance >= PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel])
        {
            PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel] = PlayerData.currentDistance;

            Singleton<Statistics>.Instance.newRecord = true;
        }

        if (PlayerData.currentDistance >= PersistentSingleton<PlayerData>.Instance.TodaysBest)
        {
            PersistentSingleton<PlayerData>.Instance.TodaysBest = PlayerData.currentDistance;
        }

        // An aftershock ends 3 s after afterShockTime. Its particles stop looping so they fade
        // out, and the camera shake stops.
        if (Time.time - afterShockTime >= 3f && activeAfterShock && smashFx != null)
        {
            foreach (ParticleSystem particles in smashFx.GetComponentsInChildren<ParticleSystem>())
            {
                particles.loop = false;
            }
            activeAfterShock = false;
            // Pushing the time 4 s back also closes TakeDamage's 0.1 s grace window.
            afterShockTime = Time.time - 4;
            CameraScript.StopShake();
        }

        if (activeLaser)
        {
            UpdateLaser();
        }

        if (engineAudioSource != null && !functionsDisabled)
        {
            if (!engineAudioSource.isPlaying)
            {
                engineAudioSource.UnPause();
            }
            // Pitch follows speed: the default target of 900 gives 1.0 and half speed gives 0.5.
            // The mushroom form uses a fixed 0.8.
            if (MushroomScale > 1)
            {
                engineAudioSource.pitch = 0.8F;
            }
            else
            {
                engineAudioSource.pitch = currentSpeed / 900f;
            }
            if (isInTheAir)
            {
                // In the air, pitch rises smoothly by up to 0.1 over the first second after the
                // jump press.
                engineAudioSource.pitch += Mathf.SmoothStep(0, 0.1f, Time.time - startJumpTime);
            }
        }
    }

    /// <summary>
    /// Physics-step logic: airborne check, overheat, ground rays, smash fall cap, balloons,
    /// held-jump lift, slow fall, wheel motor speed, minimum forward speed and rotation limits.
    /// While functions are disabled, velocity is held at zero.
    /// </summary>
    private void FixedUpdate()
    {
        if (functionsDisabled)
        {
            tankRigidbody.velocity = Vector2.zero;
            return;
        }

        // Above 1.5 units from the ground the tank counts as airborne even without a jump. Only a
        // landing collision sets it back to grounded. The mushroom form skips this check.
        if (distanceFromGround > 1.5f && MushroomScale <= 1f)
        {
            isInTheAir = true;
        }
        // Example: with shootDelay 2 and rapidFire 0, a shot 0.5 s ago gives 1 - 0.25 = 0.75.
        // Barrels need 0.5 or less, so they can fire again 1 s after a shot.
        overHeatValue = Mathf.Clamp(1f - Mathf.Abs(Time.time - lastShootTime) / shootDelay - rapidFire, 0f, 1f);

        if (previousOverHeatValue != overHeatValue)
        {
            for (int i = 0; i < barrels.Count; i++)
            {
                barrels[i].OverheatValue = overHeatValue;
            }
            previousOverHeatValue = overHeatValue;
        }

        // Casts three rays 20 units down, starting from x-1, x and x+1, and keeps the shortest
        // distance. A single gap under the tank therefore does not make it airborne.
        float minimumAirDistance = float.MaxValue;
        float lastAirDistance = 0;
        Vector2 position = new Vector2(transform.position.x - 1, transform.position.y);
        int mask = 1 << LayerMask.NameToLayer("GROUND");

        for (var i = 0; i < 3; i++)
        {
            hit = Physics2D.Raycast(position, -Vector2.up, 20f, mask);
            lastAirDistance = Vector2.Distance(position, hit.point);
            if (minimumAirDistance > lastAirDistance)
            {
                minimumAirDistance = lastAirDistance;
            }
            position.x += 1;
        }
        distanceFromGround = minimumAirDistance;

        // During a smash, close to the ground (within twice the scale), downward speed is capped
        // at 20.
        if (distanceFromGround < 2f * MushroomScale && usedSmash)
        {
            tankRigidbody.velocity = new Vector2(tankRigidbody.velocity.x, Mathf.Max(tankRigidbody.velocity.y, -20));
        }

        // Above maxBalloonHeight, either the power-up is switched off (unlock level 0 or no pops
        // left), or one balloon pops: the tank drops 1.5 units and its vertical speed becomes 0.
        if (activeBaloons && distanceFromGround > maxBalloonHeight)
        {
            if (PlayerData.powerUpsData[PowerUpData.PowerUpType.BALLOONS].UnlockedLevel == 0 || balloonHp <= 0)
            {
                StartCoroutine(Singleton<PowerUpsManager>.Instance.DisablePowerUp(PowerUpData.PowerUpType.BALLOONS, 0));
            }
            else
            {
                balloons.Pop();
                balloonHp--;
                transform.position -= new Vector3(0, 1.5f, 0);
                tankRigidbody.velocity = new Vector2(tankRigidbody.velocity.x, 0);
            }
        }
        balloons.enabled = activeBaloons;

        // While the jump side is held within maxJumpTime of the press, and not within 0.1 s of a
        // bounce, vertical speed is held at jumpSpeed and forward speed grows by 0.5 per step. A
        // longer hold therefore gives a higher jump.
        if (!activeBaloons && isPressedLeft && Time.time - startJumpTime < maxJumpTime && Time.time - lastBounceJump > 0.1f)
        {
            tankRigidbody.velocity = new Vector2(tankRigidbody.velocity.x + 0.5f, jumpSpeed);
        }

        if (slowFall)
        {
            if (tankRigidbody.velocity.y < 0)
            {
                tankRigidbody.velocity += new Vector2(0, 0.5f);
            }
        }

        // Example: with acceleration 20, target 900 and current 890, the speed snaps to 900
        // instead of overshooting to 910. Above the target it falls by 5% per step: 1000 becomes
        // 950, then 902.5.
        if (currentSpeed < targetSpeed)
        {
            if (currentSpeed + acceleration > targetSpeed)
            {
                currentSpeed = targetSpeed;
            }
            else
            {
                currentSpeed += acceleration;
            }
        }
        else if (currentSpeed > targetSpeed)
        {
            currentSpeed *= 0.95f;
        }

        // JointMotor2D is a struct, so the motor is copied, changed and then assigned to every
        // wheel joint.
        var motor = wheelJoints[0].motor;
        motor.motorSpeed = currentSpeed;
        foreach (var joint in wheelJoints)
        {
            joint.motor = motor;
        }

        //Minimum speed it will reach. It does not substract current, only does this if it is under the minimum
        if (!isDashing || (isDashing && dashStopped))
        {
            // Skipped while a dash is steering, so the dash velocity toward the target is not
            // overridden.
            tankRigidbody.velocity = new Vector2(Mathf.Max(tankRigidbody.velocity.x, minimumSpeed), tankRigidbody.velocity.y);
        }

        // Spin is limited to 6 degrees per second either way. In the air the body angle is also
        // held between -30 and 60 degrees.
        tankRigidbody.angularVelocity = Mathf.Clamp(tankRigidbody.angularVelocity, -6f, 6f);
        if (isInTheAir)
        {
            tankRigidbody.rotation = Mathf.Clamp(tankRigidbody.rotation, -30f, 60f);
        }
    }

    /// <summary>
    /// Plays or stops the invincibility and bonus shield effects only when their state changes,
    /// found by comparing with the previous frame's flag.
    /// </summary>
    private void UpdateBonusShields()
    {
        // invincibility (+0.1 to make flickering start a bit earlier)
        var wasActive = invincibilityEffectActive;
        // With InvincibilityDuration 3, the effect turns on once the timer drops below 2.9 and
        // stays on until it reaches 0.
        invincibilityEffectActive = invincibilityTimer > 0f && (InvincibilityDuration - invincibilityTimer) > 0.1f;
        if (invincibilityEffectActive)
        {
            if (invincibilityBreakParticles != null && !wasActive)
            {
                invincibilityParticles.Play();
                invincibilityEffect.SetActive(true);
            }
        }
        else if (invincibilityBreakParticles != null)
        {
            if (wasActive)
            {
                invincibilityParticles.Stop();
                invincibilityBreakParticles.Play();
            }
        }

        // bonus shield
        wasActive = bonusShieldEffectActive;
        // The bonus shield shows whenever HP is above 1, which Update only allows while a booster
        // is active.
        bonusShieldEffectActive = HP > 1;
        if (bonusShieldEffectActive)
        {
            if (bonusShieldBreakParticles != null && !wasActive)
            {
                bonusShieldParticles.Play();
                bonusShieldEffect.SetActive(true);
            }
        }
        else if (bonusShieldBreakParticles != null)
        {
            if (wasActive)
            {
                bonusShieldParticles.Stop();
                bonusShieldBreakParticles.Play();
            }
        }
    }
    #endregion

    /// <summary>
    /// Freezes or releases the tank by switching the body to kinematic and making Update and
    /// FixedUpdate return early. Setting the state it already has does nothing.
    /// </summary>
    public void DisableFunctions(bool state)
    {
        if (functionsDisabled == state)
        {
            return;
        }
        functionsDisabled = state;
        if (tankRigidbody == null)
        {
            tankRigidbody = GetComponent<Rigidbody2D>();
        }
        tankRigidbody.isKinematic = state;
    }

    /// <summary>
    /// Replaces the rider with the first prefab of the requested type. If the list is null or no
    /// prefab matches, the current rider stays.
    /// </summary>
    public void ChangeRider(TankRider.Type riderType)
    {
        if (PersistentSingleton<ResourcesManager>.Instance.tankRiders != null)
        {
            TankRider riderObject = PersistentSingleton<ResourcesManager>.Instance.tankRiders.FirstOrDefault(s => s.riderType == riderType);
            if (riderObject != null)
            {
                if (tankRider != null)
                {
                    Destroy(tankRider.gameObject);
                }
                tankRider = Instantiate(riderObject, riderParentRigidbody.position, riderParentRigidbody.transform.rotation, riderParentRigidbody.transform);
                // The new rider's main body is pinned to the parent body, so it follows the tank's
                // physics.
                tankRider.mainRigidbody.gameObject.AddComponent<FixedJoint2D>().connectedBody = riderParentRigidbody.GetComponent<Rigidbody2D>();
            }
        }
    }

    /// <summary>
    /// Updates barrels rotation
    /// </summary>
    /// <param name="position">Current position to aim to</param>
    public void Aim(Vector2 position)
    {
        // Highest allowed angle for barrel 0, so that the top barrel never passes maxBarrelAngle.
        // Example: 3 barrels, 35 apart, give 90 - 70 = 20.
        float tempMax = maxBarrelAngle - barrelOffset * (NumberOfBarrels - 1);
        // Vertical drag in viewport units times barrelMoveSpeed. Dragging up by 0.05 of the screen
        // height raises the angle by 0.05 * 400 = 20 degrees.
        currentBarrelAngle -= (barrelMove.y - Camera.main.ScreenToViewportPoint(position).y) * barrelMoveSpeed;
        if (currentBarrelAngle < minBarrelAngle)
            currentBarrelAngle = minBarrelAngle;
        if (currentBarrelAngle > tempMax)
            currentBarrelAngle = tempMax;

        for (int i = 0; i < barrels.Count; i++)
        {
            // All five barrels are rotated, including hidden ones, so they are already in place if
            // shown later.
            barrels[i].transform.localRotation = Quaternion.Euler(0, 0, currentBarrelAngle + barrelOffset * i);
        }

        if (tankRider != null && tankRider.targetPointerObject != null)
        {
            // The rider's pointer copies the middle visible barrel: index 1 for 3 barrels, index 2
            // for 4 or 5.
            tankRider.targetPointerObject.localRotation = barrels[numberOfBarrels/2].transform.localRotation;
        }

        // Stores this sample so the next Aim call only applies the movement made since now.
        barrelMove = Camera.main.ScreenToViewportPoint(position);
        displayingTrajectory = true;
    }

    /// <summary>
    /// Releases a bullet after tank input is released
    /// </summary>
    public void FireBullet()
    {
        BulletType type = BulletType.Default;
        CameraScript.Shake(0.001f, 0.01f);

        // Each visible barrel with overheat at 0.5 or below fires a shell, unless the laser or the
        // mass effect gun is active. Those modes fire nothing here, or fire the volley below
        // instead.
        for (int i = 0; i < NumberOfBarrels; i++)
        {
            if (rapidFire > 0 && !rapidPenality[i] && barrels[i].OverheatValue <= 0.5 || barrels[i].OverheatValue <= 0.5)
            {
                if (!activeLaser && !ActiveMassEffectGun)
                {
                    // Shell type: rapid fire wins, with a big variant if BIG_BULLET is active;
                    // otherwise BIG_BULLET gives BigBullet2 from unlock level 1, else BigBullet;
                    // otherwise Default.
                    if (rapidFire > 0)
                    {
                        if (Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.BIG_BULLET))
                        {
                            type = BulletType.BigRapidFire;
                        }
                        else
                        {
                            type = BulletType.RapidFire;
                        }

                    }
                    else if (Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.BIG_BULLET))
                    {
                        if (PlayerData.powerUpsData[PowerUpData.PowerUpType.BIG_BULLET].UnlockedLevel >= 1)
                        {
                            type = BulletType.BigBullet2;
                        }
                        else
                        {
                            type = BulletType.BigBullet;
                        }
                    }
                    else
                    {
                        type = BulletType.Default;
                    }
                    bullet = ProjectileManager.Spawn<PlayerTankBullet>(type, barrels[i].bulletSpawner.position, barrels[i].transform.rotation);
                    // The bullet receives the tank's body, so it can take the tank's motion into
                    // account.
                    bullet.Initialize(tankRigidbody);
                    barrels[i].gunSmokeParticles.Play();
                    Singleton<Statistics>.Instance.BulletsFired += 1;
                    // Updating the shot time makes the next FixedUpdate raise overheat back to 1
                    // and block further shots for about half of shootDelay.
                    lastShootTime = Time.time;

                    if (rapidFire > 0 && PlayerData.powerUpsData[PowerUpData.PowerUpType.RAPID_FIRE].UnlockedLevel < 1)
                    {
                        rapidAlfa[i] += 0.2f + i * 0.05f;
                    }

                    if (rapidFire > 0)
                    {
                        AudioManager.PlaySound(barrels[i].transform.position, "powerup_rapidfire_shell");
                    }
                    else
                    {
                        AudioManager.PlaySound(barrels[i].transform.position, "shoot_std_shell");
                    }

                    // Turns the barrel's z angle into a unit direction, which Recoil mirrors into
                    // a push on the tank.
                    Vector3 barrelDirection = Quaternion.AngleAxis(barrels[i].transform.rotation.eulerAngles.z, Vector3.forward) * Vector3.right;
                    StartCoroutine(Recoil(barrelDirection));
                }
            }
        }
        // Mass effect volleys fire from every visible barrel at most once per 0.5 s, or once per
        // 0.3 s from unlock level 1. A release inside that gap fires nothing.
        if (ActiveMassEffectGun && !activeLaser)
        {
            float tempTime = 0.5f;
            if (PlayerData.powerUpsData[PowerUpData.PowerUpType.MASS_EFFECT].UnlockedLevel >= 1)
            {
                tempTime = 0.3f;
            }
            if (Time.time - meGunTime >= tempTime)
            {
                meGunTime = Time.time;
                for (int i = 0; i < NumberOfBarrels; i++)
                {
                    var bullet = ProjectileManager.Spawn<MELaser>(BulletType.MassEffect, barrels[i].bulletSpawner.position, barrels[i].transform.rotation);
                    // Projectiles and their particles are scaled by MushroomScale and carry the
                    // charge built up while fire was held.
                    bullet.transform.localScale = Vector3.one * MushroomScale;
                    EffectsManager.RescaleParticles(bullet.gameObject, MushroomScale);
                    bullet.Charge = massEffectChargeTime;
                    AudioManager.PlaySound(barrels[i].transform.position, "powerup_mass_effect_shoot");
                }
            }
        }
            
    }

    /// <summary>
    /// Pushes the tank back along the reverse of the barrel direction. Horizontal push is at most
    /// 10 and downward push at most 0.1, before the modifiers. Example: aimed straight right gives
    /// (-10, 0), with MULTI_BARREL (-3.33, 0), then a force of about -16,667. Aimed straight up
    /// gives (0, -0.1), then a force of -500.
    /// </summary>
    private IEnumerator Recoil(Vector3 recoil)
    {
        recoil = -recoil;
        recoil.y = Mathf.Clamp(recoil.y, -0.1f, 0f);
        recoil.x = Mathf.Clamp(recoil.x, -1f, 0f) * 10f;

        if (Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.MULTI_BARREL))
        {
            recoil /= 3;
        }

        if (Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.RAPID_FIRE)
           && PlayerData.powerUpsData[PowerUpData.PowerUpType.RAPID_FIRE].UnlockedLevel >= 1)
        {
            recoil *= 0.75f;
        }

        if (Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.BIG_BULLET))
        {
            recoil *= 2;
        }

        // Two fixed-step waits apply the push two physics steps after the shot, not in the same
        // frame.
        yield return new WaitForFixedUpdate();

        yield return new WaitForFixedUpdate();

        tankRigidbody.AddForce(recoil * 5000);
    }

    /// <summary>
    /// Turning the field off spawns a break effect on the tank and plays the field particles before
    /// the field object is hidden.
    /// </summary>
    private void SetForceField(bool enabled)
    {
        if (!enabled)
        {
            Instantiate(PersistentSingleton<EffectsManager>.Instance.ForceFieldBreakFx, transform.position, transform.rotation, transform);
            forceFieldParticles.Play();
        }
        forceField = enabled;
        forceFieldParentObject.SetActive(forceField);
    }

    /// <summary>
    /// Enables double jump effect
    /// </summary>
    public void EnableDoubleJumpFX(bool active, bool onlyParticles = false)
    {
        // With onlyParticles it starts or stops the glow only when its playing state differs.
        // Otherwise it swaps which caterpillar model is visible.
        if (onlyParticles)
        {
            if (active && !doubleJumpFx.isPlaying)
            {
                doubleJumpFx.Play();
            }
            else if (!active && doubleJumpFx.isPlaying)
            {
                doubleJumpFx.Stop();
            }
        }
        else
        {
            caterpillar.gameObject.SetActive(!active);
            doubleJumpCaterpillar.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Spawns jump assets on the correct position
    /// </summary>
    public void SpawnJumpFx()
    {
        EffectsManager.Spawn(EffectType.Jump, jumpFxSource.position);
    }

    /// <summary>
    /// Checks for correct variables to jump and applies it
    /// </summary>
    public void ApplyJump()
    {
        // Smashes and dashes block jumping. Balloons replace the jump with a delayed upward boost.
        // Otherwise a second jump is tried first, then a first jump.
        if (!usedSmash && !isDashing)
        {
            if (!activeBaloons)
            {
                // Second and later jumps: at least one jump used and one remaining. They set
                // vertical speed to 18, or 20 when the DOUBLE_JUMP unlock level is 0 or more, and
                // add 2 to forward speed.
                if (jumpCount > 0 && jumpCount < maxJumpCount)
                {
                    float jumpMultiplier = 18f;
                    if (PlayerData.powerUpsData[PowerUpData.PowerUpType.DOUBLE_JUMP].UnlockedLevel >= 0)
                        jumpMultiplier = 20f;

                    tankRigidbody.velocity = new Vector3(tankRigidbody.velocity.x + 2, jumpMultiplier);
                    dropedBomb = false;
                    jumpCount++;
                    jumped = true;
                    SpawnJumpFx();
                    AudioManager.PlaySound(transform.position, "powerup_double_jump");

                }
                else if (!isInTheAir || maxJumpCount > 1)
                {
                    if (jumpCount == 0)
                    {
                        if (isInTheAir)
                        {
                            jumpCount++;
                        }
                        lastJumpTime = Time.time;
                        // The vertical speed is not set here. Setting isPressedLeft lets
                        // FixedUpdate apply jumpSpeed while the press is held.
                        isPressedLeft = true;
                        isInTheAir = true;
                        jumpCount++;
                        jumped = true;
                        SpawnJumpFx();

                        afterShockTime = Time.time - 4;
                        AudioManager.PlaySound(transform.position, "std_jump");
                    }
                }
            }
            else if (activeBaloons)
            {
                // Balloon jumps are not counted and can repeat. The boost itself comes from
                // JumpBalloonsDelay.
                AudioManager.PlaySound("powerup_balloons_use");
                StartCoroutine(JumpBalloonsDelay());
                isPressedLeft = true;
                isInTheAir = true;
                afterShockTime = Time.time - 4;
                balloonsFxObject.Play();
            }
        }
    }
    /// <summary>
    /// Generates a DropBomb object
    /// </summary>
    public void DropBomb()
    {
        // Spawns the bomb 1.5 units ahead of the tank. When the BOMBARD unlock level is 0 or more,
        // it also gets the tank's horizontal velocity.
        dropedBomb = true;
        DropBomb dropObject = Instantiate(PersistentSingleton<ResourcesManager>.Instance.playerBomb).GetComponent<DropBomb>();
        dropObject.transform.position = transform.position + new Vector3(1.5f, 0f);

        if (PlayerData.powerUpsData[PowerUpData.PowerUpType.BOMBARD].UnlockedLevel >= 0)
        {
            dropObject.GetComponent<Rigidbody2D>().velocity += new Vector2(tankRigidbody.velocity.x, 0);
        }

        AudioManager.PlaySound(transform.position, "powerup_bombardment_bomb");
    }

    /// <summary>
    /// Transform the player tank into a smash
    /// </summary>
    public void ApplySmash(TankInputManager.Direction direction, bool entranceSequence = false)
    {
        // Needs to be airborne with SMASH active and no smash used yet this airtime. An entrance
        // sequence bypasses all three checks.
        if (!isInTheAir || usedSmashUp || !activeSmash)
        {
            if (!entranceSequence)
            {
                return;
            }
        }

        // A down smash needs height above 3 + (MushroomScale - 1), so 4 at scale 2. It drives the
        // tank down at 20, and landing then triggers the explosion in OnCollisionEnter2D.
        if (direction == TankInputManager.Direction.DOWN && distanceFromGround > 3 + (MushroomScale - 1) && !usedSmash)
        {
            smashFx = Instantiate(PersistentSingleton<EffectsManager>.Instance.SmashFx);
            smashFx.transform.parent = transform;
            smashFx.transform.localPosition = Vector3.zero;
            smashFx.transform.localScale = Vector3.one;
            smashFx.GetComponentInChildren<ParticleSystem>().startSize *= (MushroomScale);
            tankRigidbody.velocity = new Vector3(tankRigidbody.velocity.x, -20);
            usedSmash = true;
            usedSmashUp = true;
        }

        // An up smash launches the tank at 30 upward. DisableSmashUp then ends it after 0.3 s if
        // it has not landed by then.
        if (direction == TankInputManager.Direction.UP)
        {
            smashFx = Instantiate(PersistentSingleton<EffectsManager>.Instance.SmashFx);
            smashFx.transform.parent = transform;
            smashFx.transform.localPosition = new Vector3(0.23f, -1.46f, 0);
            smashFx.transform.localScale = Vector3.one;
            smashFx.GetComponentInChildren<ParticleSystem>().startSize *= (MushroomScale);
            tankRigidbody.velocity = new Vector3(tankRigidbody.velocity.x, 30);
            usedSmashUp = true;
            usedSmash = true;
            StartCoroutine(DisableSmashUp());
        }
        AudioManager.PlaySound(transform.position, "powerup_smash_use");
    }

    /// <summary>
    /// Starts a dash towards the closest enemy
    /// </summary>
    public void ApplyDash()
    {
        // Starts a dash only when one is available, a target exists and no dash is running. The
        // cooldown counts from now.
        if (canDash && closestEnemy != null && !isDashing)
        {
            lastDashTime = Time.time;
            AudioManager.PlaySound("powerup_dash_use");
            StartCoroutine(Dash(closestEnemy));
        }
    }

    /// <summary>
    /// Gravity and velocity are set to zero for dashChargeTime. The dash then steers at dashSpeed
    /// toward the target for up to about 1 s of physics steps, and stops early if the target is
    /// gone or DisableDash ran.
    /// </summary>
    private IEnumerator Dash(Enemy target)
    {
        if (!isDashing)
        {
            float timer = 1;
            Vector2 direction = new Vector2();
            dashStopped = false;
            tankRigidbody.gravityScale = 0;
            if (dashEffectParticles == null)
            {
                dashEffectParticles = Instantiate(PersistentSingleton<EffectsManager>.Instance.DashTravelFx, fxCenter.position, fxCenter.rotation, fxCenter).GetComponent<ParticleSystem>();
            }
            else
            {
                dashEffectParticles.Play();
            }

            EffectsManager.RescaleParticles(dashEffectParticles.gameObject, MushroomScale);
            // The particle object's scale is divided by MushroomScale after rescaling its
            // particles.
            dashEffectParticles.gameObject.transform.localScale = Vector2.one / MushroomScale;

            tankRigidbody.velocity = Vector3.zero;
            isDashing = true;
            yield return new WaitForSeconds(dashChargeTime);
            while (timer > 0 && isDashing)
            {
                if (target != null && target.gameObject.activeInHierarchy && !dashStopped)
                {
                    // Steers toward the target's lastPosition every physics step, so a moving
                    // target is followed.
                    direction = target.lastPosition - transform.position;
                    tankRigidbody.velocity = direction.normalized * dashSpeed;
                    tankRigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
                    float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
                    dashEffectParticles.transform.rotation = Quaternion.Euler(0, 0, angle);
                }
                else
                {
                    StartCoroutine(DisableDash(0));
                }
                timer -= Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            }
            // Ends the dash when time runs out. DisableDash ignores repeated calls once
            // dashStopped is set.
            StartCoroutine(DisableDash(0));
        }
    }

    /// <summary>
    /// Only the first call per dash acts: it restores gravity, removes horizontal velocity and
    /// halves vertical velocity on the tank and its child bodies. After the optional delay,
    /// rotation is freed and isDashing is cleared.
    /// </summary>
    public IEnumerator DisableDash(float delay)
    {
        if (isDashing && !dashStopped)
        {
            dashStopped = true;
            tankRigidbody.gravityScale = defaultGravityScale;

            tankRigidbody.velocity = new Vector3(0, tankRigidbody.velocity.y * 0.5f, 0);
            var wheels = tankRigidbody.GetComponentsInChildren<Rigidbody2D>();
            for(int i = 0; i < wheels.Length; i++)
            {
                var rb = wheels[i];

                rb.velocity = new Vector3(0, rb.velocity.y * 0.5f, 0);
            }

            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            tankRigidbody.constraints = RigidbodyConstraints2D.None;
            isDashing = false;
            if (dashEffectParticles != null)
            {
                dashEffectParticles.Stop();
            }
        }
    }

    /// <summary>
    /// Gives the player an upward boost after a short delay
    /// </summary>
    /// <returns>The delay for the powerup.</returns>
    private IEnumerator JumpBalloonsDelay()
    {
        // At unlock level 1 or lower the boost waits 0.1 s; at higher levels it waits one frame.
        // It then sets vertical speed to 12.
        if (PlayerData.powerUpsData[PowerUpData.PowerUpType.BALLOONS].UnlockedLevel <= 1)
        {
            yield return new WaitForSeconds(0.1f);
        }
        else
        {
            yield return null;
        }

        tankRigidbody.velocity = new Vector2(tankRigidbody.velocity.x, 12);
    }

    /// <summary>
    /// If the tank has not landed 0.3 s after an up smash, its upward speed is cut to 5, the effect
    /// is removed and usedSmash is cleared. usedSmashUp stays set, so no further smash is possible
    /// before landing.
    /// </summary>
    private IEnumerator DisableSmashUp()
    {
        yield return new WaitForSeconds(0.3f);
        if (usedSmashUp)
        {
            tankRigidbody.velocity = new Vector3(tankRigidbody.velocity.x, 5);
            Destroy(smashFx);
            usedSmash = false;
        }
    }

    /// <summary>
    /// When the scale changes, laser sparks are rebuilt at the new size, two per barrel, and any
    /// aftershock effect is resized. The value is then stored, and the dash, shield, invincibility
    /// and force field effects and the balloons are rescaled or refreshed.
    /// </summary>
    private void SetMushroomScale(float value)
    {
        if (_mushroomScale != value)
        {
            if (activeLaser)
            {
                for (int i = 0; i < laserEffects.Count; i++)
                {
                    Destroy(laserEffects[i].gameObject);
                }
                laserEffects.Clear();
                for (int i = 0; i < barrels.Count; i++)
                {
                    laserEffects.Add(Instantiate(PersistentSingleton<EffectsManager>.Instance.LaserSparksFx).GetComponent<ParticleSystem>());
                    EffectsManager.RescaleParticles(laserEffects[laserEffects.Count-1].gameObject, value);
                    laserEffects[laserEffects.Count - 1].transform.parent = barrels[i].bulletSpawner;
                    laserEffects[laserEffects.Count - 1].transform.localPosition = Vector3.zero;

                    laserEffects.Add(Instantiate(PersistentSingleton<EffectsManager>.Instance.LaserSparksFx).GetComponent<ParticleSystem>());
                    EffectsManager.RescaleParticles(laserEffects[laserEffects.Count-1].gameObject, value);
                    laserEffects[laserEffects.Count - 1].transform.parent = barrels[i].bulletSpawner;
                    laserEffects[laserEffects.Count - 1].transform.localPosition = Vector3.zero;
                }
            }

            if (activeAfterShock && smashFx != null)
            {
                // Shrinking divides by the old scale and growing multiplies by the new one.
                // Example: 1 to 2 multiplies by 2, and 2 to 1 divides by 2, which returns to the
                // original size.
                if (_mushroomScale > value)
                {
                    smashFx.transform.localScale /= _mushroomScale;

                    foreach (ParticleSystem particles in smashFx.GetComponentsInChildren<ParticleSystem>())
                    {
                        particles.startSize /= _mushroomScale;
                    }
                }
                else if (value > _mushroomScale)
                {
                    smashFx.transform.localScale *= value;

                    foreach (ParticleSystem particles in smashFx.GetComponentsInChildren<ParticleSystem>())
                    {
                        particles.startSize *= value;
                    }
                }
            }
        }

        _mushroomScale = value;

        EffectsManager.RescaleParticles(dashActiveObject, value);
        if (ActiveMassEffectGun)
        {
            for (int i = 0; i < barrels.Count; i++)
            {
                barrels[i].SetMassEffect(ActiveMassEffectGun);
            }
        }

        EffectsManager.RescaleParticles(forceFieldParentObject, value);
        EffectsManager.RescaleParticles(bonusShieldEffect, value);
        EffectsManager.RescaleParticles(invincibilityEffect, value);

        if (activeBaloons)
        {
            balloons.Refresh();
        }
    }
    #region TankInput
    /// <summary>
    /// Fires the bullet when input is released, calls jump if LEFT
    /// </summary>
    public void OnInputUp(TankInputManager.Side side, Vector2 position)
    {
        // Release handler. The right side fires, unless dashing, and stops the mass-effect charge
        // sound. The left side ends the held jump and slow fall.
        if (entrance)
        {
            return;
        }
        displayingTrajectory = false;
        switch (side)
        {
            case TankInputManager.Side.RIGHT:
                isPressedRight = false;
                if (!isDashing)
                {
                    FireBullet();
                }
                if (ActiveMassEffectGun)
                {
                    AudioManager.StopLoopingSound("powerup_mass_effect_charge");
                }
                break;
            case TankInputManager.Side.LEFT:
                isPressedLeft = false;
                slowFall = false;
                jumped = false;
                break;
        }
    }

    /// <summary>
    /// Keeps track of input while pressing
    /// </summary>
    /// The control side pressed
    public void OnInputDown(TankInputManager.Side side, Vector2 position)
    {
        // Press handler. The right side starts aiming from the press point. The left side jumps,
        // and may drop a bomb, on a fresh press. Afterwards any tap inside the dash target square
        // starts a dash.
        if (entrance)
        {
            return;
        }
        switch (side)
        {
            case TankInputManager.Side.RIGHT:
                isPressedRight = true;
                barrelMove = Camera.main.ScreenToViewportPoint(position);
                displayingTrajectory = true;

                if (ActiveMassEffectGun)
                {
                    AudioManager.PlaySound("powerup_mass_effect_charge", true);
                }
                break;
            case TankInputManager.Side.LEFT:
                // The hold window restarts only if 0.05 s have passed since the last press, so
                // very fast repeated presses keep the earlier start.
                if (Time.time - startJumpTime >= 0.05f)
                {
                    startJumpTime = Time.time;
                }
                // Jump and bomb only happen on a fresh press; they are skipped while isPressedLeft
                // is still set.
                if (!isPressedLeft)
                {
                    ApplyJump();
                    // A bomb needs more than 3 units of height and no bomb dropped yet this
                    // airtime.
                    if (distanceFromGround > 3 && !dropedBomb && activeDropBomb)
                    {
                        DropBomb();
                    }
                }
                break;
        }

        if (canDash && closestEnemy != null)
        {
            Vector3 tap = CameraScript.Instance.cameraComponent.ScreenToWorldPoint(position);
            // The square is dashTouchSize wide and centred on the target's lastPosition. With size
            // 5, it spans 2.5 units in each direction in world space.
            Rect dashTouchRect = new Rect(closestEnemy.lastPosition - (Vector3.one * dashTouchSize / 2), Vector2.one * dashTouchSize);
            if (dashTouchRect.Contains(tap))
            {
                ApplyDash();
            }
        }
    }

    /// <summary>
    /// Keeps aiming as long as input is pressed
    /// </summary>
    /// <param name="side">The control side pressed</param>
    public void OnInputHold(TankInputManager.Side side, Vector2 position)
    {
        if (entrance)
        {
            return;
        }
        switch (side)
        {
            case TankInputManager.Side.RIGHT:
                // Aiming only follows the hold while a right-side press is being tracked, so a
                // hold that began during the entrance does nothing.
                if (isPressedRight)
                {
                    Aim(position);
                }
                break;
            case TankInputManager.Side.LEFT:
                break;
        }
    }

    /// <summary>
    /// Whether to jump or not if dragging is activated
    /// </summary>
    /// <param name="side">The input pressed</param>
    /// <param name="direction">The dragging direction</param>
    public void OnInputFlick(TankInputManager.Side side, TankInputManager.Direction direction)
    {
        if (entrance)
        {
            return;
        }
        // Only a downward flick on the left side does anything; it tries a smash. Flicks are
        // ignored while the jump press is still held.
        if (side.Equals(TankInputManager.Side.LEFT))
        {
            if (!jumped)
            {
                switch (direction)
                {
                    case TankInputManager.Direction.DOWN:
                        ApplySmash(direction);
                        break;
                    case TankInputManager.Direction.UP:
                        break;
                    case TankInputManager.Direction.RIGHT:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Clears every held-input flag, so losing focus or pausing mid-press does not leave the tank
    /// jumping or aiming.
    /// </summary>
    public void ResetInput()
    {
        isPressedLeft = false;
        isPressedRight = false;
        slowFall = false;
        jumped = false;
        displayingTrajectory = false;
    }

    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            ResetInput();
        }
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            ResetInput();
        }
    }
    #endregion
    /// <summary>
    /// Hides and display barrels
    /// </summary>
    private void SetBarrelNumber(int value)
    {
        // Example: a value of 3 gives a spacing of 35. With barrel 0 at 40, the top barrel would
        // be at 110, so barrel 0 drops to 20. A value of 7 gives a spacing of 20 and is then
        // clamped to 5.
        if (numberOfBarrels == value)
        {
            return;
        }
        numberOfBarrels = value;
        if (numberOfBarrels >= 4)
        {
            barrelOffset = 20f;
        }
        else
        {
            barrelOffset = 35f;
        }

        if (numberOfBarrels > barrels.Count)
        {
            numberOfBarrels = barrels.Count;
        }
        if (currentBarrelAngle + (numberOfBarrels - 1) * barrelOffset > maxBarrelAngle)
        {
            currentBarrelAngle = maxBarrelAngle - ((numberOfBarrels - 1) * barrelOffset);
        }

        for (int i = 0; i < barrels.Count; i++)
        {
            if (i < numberOfBarrels)
            {
                barrels[i].gameObject.SetActive(true);
                barrels[i].transform.localRotation = Quaternion.Euler(0, 0, currentBarrelAngle + barrelOffset * i);
            }
            else
            {
                // Hidden barrels also stop their laser segments, so no beam is drawn from them.
                if (activeLaser)
                {
                    for (int j = 0; j < laserParts[i].Count; j++)
                    {
                        laserParts[i][j].Stop();
                    }
                }
                barrels[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Level 3 is treated as 2. Above level 0 the level-2 gunblade model is shown on all barrels,
    /// otherwise the level-1 model.
    /// </summary>
    public void SetGunBlade(bool active)
    {
        int level = PlayerData.powerUpsData[PowerUpData.PowerUpType.GUNBLADE].UnlockedLevel;
        if (level == 3)
        {
            level = 2;
        }

        for (int i =0; i < barrels.Count; i++)
        {
            barrels[i].gunblade.SetActive(active);
            if (level > 0)
            {
                barrels[i].gunbladeLevel_2.SetActive(true);
            }
            else
            {
                barrels[i].gunbladeLevel_1.SetActive(true);
            }
        }
        
    }
    /// <summary>
    /// Plots the trajectory for the player projectile
    /// </summary>
    private void PredictTrajectory()
    {
        // No arcs are drawn while the laser is active.
        if (Singleton<PowerUpsManager>.Instance.activePowerUps.Any(s => s == PowerUpData.PowerUpType.LASER))
        {
            for (int i = 0; i < barrels.Count; i++)
            {
                barrels[i].trajectoryLine.enabled = false;
            }
            return;
        }

        // Defaults for a curved shell path. Mass effect, or rapid fire at unlock level 1, makes
        // the path straight, and rapid fire adds 500 to the speed.
        trajectorySpeed = 700f;
        trajectoryIsStraight = false;
        trajectoryGravityScale = 1;

        if (Singleton<PowerUpsManager>.Instance.activePowerUps.Any(s => s == PowerUpData.PowerUpType.MASS_EFFECT))
        {
            trajectoryIsStraight = true;
        }

        if (Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.RAPID_FIRE)
            && PlayerData.powerUpsData[PowerUpData.PowerUpType.RAPID_FIRE].UnlockedLevel >= 1)
        {
            trajectoryIsStraight = true;
            trajectorySpeed += 500f;
        }
        for (int i = 0; i < numberOfBarrels; i++)
        {
            // Only barrels cool enough to fire get a line; a barrel still overheated keeps its
            // last line.
            if (barrels[i].OverheatValue <= 0.5)
            {
                Vector3 barrelDirection = Quaternion.AngleAxis(barrels[i].transform.rotation.eulerAngles.z, Vector3.forward) * Vector3.right;
                // Big bullets scale the predicted speed by 3/4 at this step and, on curved paths,
                // halve the gravity.
                if (Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.BIG_BULLET))
                {
                    trajectorySpeed = trajectorySpeed * 3f / 4f;
                    if (!trajectoryIsStraight)
                    {
                        trajectoryGravityScale = trajectoryGravityScale * 0.5f;
                    }
                }

                // Speed is divided by 50 to give the launch velocity: 700 becomes 14 along the
                // barrel. Curved paths also add the tank's horizontal velocity.
                Vector2 force = barrelDirection * trajectorySpeed / 50;

                if (trajectoryIsStraight)
                {
                    trajectoryGravityScale = 0;
                }
                else
                {
                    force += new Vector2(tankRigidbody.velocity.x, 0);
                }
                trajectoryPlotPoints = TrajectoryPredictor.Plot(trajectoryGravityScale, barrels[i].bulletSpawner.position, force, 8, false);
                if (!barrels[i].trajectoryLine.enabled)
                {
                    barrels[i].trajectoryLine.enabled = true;
                }

                barrels[i].trajectoryLine.positionCount = trajectoryPlotPoints.Length;
                barrels[i].trajectoryLine.SetPositions(trajectoryPlotPoints);
            }
        }

        // Hides the lines of barrels that are not currently visible.
        for (int i = numberOfBarrels; i < barrels.Count; i++)
        {
            if (barrels[i].trajectoryLine.enabled)
            {
                barrels[i].trajectoryLine.enabled = false;
            }
        }

    }
    #region Gameplay functions

    /// <summary>
    /// Checks what the player does after bouncing on an enemy
    /// </summary>
    /// <param name="e"></param>
    private void ProcessBounce(Enemy e)
    {
        // A bounce does nothing during a smash. Spikes and Megahog hurt the tank even from above.
        // Other enemies take damage, and in normal size the tank also bounces.
        if (!usedSmash)
        {
            if (e.enemyType.Equals(EnemyManager.EnemyType.SPIKES) || e.enemyType.Equals(EnemyManager.EnemyType.MEGAHOG))
            {
                // With the force field or mushroom form active (unlock level 0 or more), spikes
                // and Megahog die, otherwise they only take damage. The tank takes damage either
                // way, and TakeDamage may absorb it.
                if (ForceField && PlayerData.powerUpsData[PowerUpData.PowerUpType.FORCE_FIELD].UnlockedLevel >= 0
                    || MushroomScale > 1 && PlayerData.powerUpsData[PowerUpData.PowerUpType.MUSHROOM].UnlockedLevel >= 0)
                {
                    e.Die();
                }
                else
                {
                    e.TakeDamage();
                }
                TakeDamage();
            }
            else
            {
                // The mushroom form deals 2 damage on landing and does not bounce.
                if (MushroomScale > 1)
                {
                    e.hitBy = KillStreak.KilledBy.BIG_JUMP;
                    e.TakeDamage(2);
                }
                else
                {
                    e.hitBy = KillStreak.KilledBy.JUMP;
                    e.TakeDamage();
                    // At most one bounce per 0.1 s. A bounce sets vertical speed to 18 and adds
                    // 3.5 to forward speed. Helicopter-type enemies give no camera shake.
                    if (Time.time - lastBounceJump >= 0.1f)
                    {
                        if (!e.enemyType.Equals(EnemyManager.EnemyType.HELI) && !e.enemyType.Equals(EnemyManager.EnemyType.MOVING_HELI)
                        && !e.enemyType.Equals(EnemyManager.EnemyType.HELI_BULDOGER) && !e.enemyType.Equals(EnemyManager.EnemyType.MINER_HELI))
                        {
                            if (MushroomScale > 1) {
                                CameraScript.Shake(0.001f, 0.05f);
                            } else {
                                CameraScript.Shake(0.001f, 0.02f);
                            }
                        }
                        EffectsManager.Spawn(EffectType.JumpOnEnemy, jumpFxSource.position);
                        tankRigidbody.velocity = new Vector3(tankRigidbody.velocity.x + 3.5f, 18);
                        lastBounceJump = Time.time;
                        isInTheAir = true;
                    }
                    PlayerData.TotalStatistics.jumpsOnEnemies += 1;
                    PersistentSingleton<Achievements>.Instance.Checkachievement(Achievements.AchievementType.Jump);
                }
            }
        }
    }

    /// <summary>
    /// Restores normal time, releases input locks and adds one HP back after a continue.
    /// </summary>
    public void Revive()
    {
        Time.timeScale = 1f;
        InputManager.ReleaseAllLocks();
        PersistentSingleton<GameManager>.Instance.PlayerRevived = true;
        ++HP;
    }

    /// <summary>
    /// Stops the tank whe killed
    /// </summary>
    public void Kill()
    {
        // Ends the run: switches off the laser, records the nemesis, stops movement and sounds,
        // spawns the explosion, destroys the tank after 0.2 s and ends the game.
        CameraScript.Shake(0.003f, 0.3f);

        if (activeLaser)
        {
            EnableLaser(false);
        }

        PlayerData.TotalStatistics.nemesis[nemesis] += 1;
        Singleton<Statistics>.Instance.nemesis = nemesis;
        destroyed = true;
        targetSpeed = 0;
        currentSpeed = 0;
        Instantiate(PersistentSingleton<EffectsManager>.Instance.PlayerExplosion, transform.position, PersistentSingleton<EffectsManager>.Instance.PlayerExplosion.transform.rotation);
        AudioManager.StopAllLoopingSounds();
        AudioManager.PlaySound(transform.position, "player_death");
        Destroy(gameObject, 0.2f);
        PersistentSingleton<GameManager>.Instance.EndGame();
    }

    /// <summary>
    /// Checks when player is destroyed and stops the barrels and the engine
    /// </summary>
    public override bool Die()
    {
        // Ignored once destroyed or while invincible. The first lethal hit with enough intel
        // collected opens the continue screen, starts invincibility and returns false. Any later
        // lethal hit calls Kill.
        if (!destroyed && invincibilityTimer <= 0)
        {
            if (!lastChanceTriggered && PlayerData.TotalStatistics.intelCollected >= GlobalSettings.ReviveUnlockIntel)
            {
                lastChanceTriggered = true;
                ScreenManager.ShowScreen<ContinueScreen>();
                invincibilityTimer = InvincibilityDuration;
                return destroyed;
            }
            else
            {
                Kill();
                return true;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Calculates the damage taken
    /// </summary>
    /// <param name="damage">Damage received</param>
    public override void TakeDamage(float damage)
    {
        // Ignored during a smash, within 0.1 s of a smash landing, and while invincible. Otherwise
        // a force field loses one life and breaks at 0, the mushroom form is removed, or the base
        // class applies the damage.
        if (!usedSmash && (Time.time - afterShockTime) > 0.1f && invincibilityTimer <= 0)
        {
            if (ForceField)
            {
                shieldLife--;
                if (shieldLife <= 0)
                {
                    StartCoroutine(Singleton<PowerUpsManager>.Instance.DisablePowerUp(PowerUpData.PowerUpType.FORCE_FIELD, 0));
                    AudioManager.PlaySound(transform.position, "powerup_forcefield_break");
                }
                else
                {
                    Instantiate(PersistentSingleton<EffectsManager>.Instance.ForceFieldHit, forceFieldParentObject.transform);
                    AudioManager.PlaySound(transform.position, "powerup_forcefield_hit");
                }
            }
            else if (MushroomScale > 1)
            {
                StartCoroutine(Singleton<PowerUpsManager>.Instance.DisablePowerUp(PowerUpData.PowerUpType.MUSHROOM, 0));
            }
            else
            {
                base.TakeDamage(damage);
            }
        }
    }
    #endregion
    #region Dash
    /// <summary>
    /// Searches for the closest enemy to set the dash target
    /// </summary>
    private Enemy GetClosestEnemyInFront()
    {
        // Searches the enemy layer within proximityRange and takes the Enemy on each collider's
        // root object. Only enemies at least 2 units ahead in x count, and the nearest of them is
        // returned.
        string tag = "ENEMY";

        Collider2D[] enemies = Physics2D.OverlapCircleAll(transform.position, proximityRange, 1 << LayerMask.NameToLayer(tag));
        float closestDistance = float.MaxValue;
        Enemy closestEnemyObject = null;

        for (int i = 0; i < enemies.Length; i++)
        {
            Enemy enemy = enemies[i].transform.root.gameObject.GetComponent<Enemy>();

            if (enemy == null)
            {
                continue;
            }
            float distance = Vector2.Distance(enemy.lastPosition, transform.position);
            Vector2 positionDiference = enemy.lastPosition - transform.position;
            if (distance < closestDistance && positionDiference.x >= 2)
            {
                closestEnemyObject = enemy;
                closestDistance = distance;
            }
        }
        return closestEnemyObject;
    }

    /// <summary>
    /// Each frame, removes the target marker if DASH is off, works out whether a dash is available,
    /// shows or hides the ready effect, refreshes the target every fourth frame and moves the
    /// marker onto it.
    /// </summary>
    private void UpdateDash()
    {
        // generate and disable target
        if (!Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.DASH))
        {
            if (dashTargetObject)
            {
                Destroy(dashTargetObject);
            }
        }

        // can dash?
        if ((lastDashTime + dashCooldown) <= Time.time && Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.DASH))
        {
            canDash = true;
        }
        else
        {
            canDash = false;
        }

        // active object, no target object
        if (dashActiveObject == null)
        {
            // The ready effect is created again whenever it is missing, for instance after a
            // parent object has been destroyed.
            dashActiveObject = Instantiate(PersistentSingleton<EffectsManager>.Instance.DashActiveFx, fxCenter.position, fxCenter.rotation, fxCenter);
            EffectsManager.RescaleParticles(dashActiveObject, MushroomScale);
        }

        dashActiveObject.SetActive(canDash);

        // closest enemy in front of the player
        if (canDash)
        {
            if (framesTillClosestEnemyCheck <= 0)
            {
                closestEnemy = GetClosestEnemyInFront();
                framesTillClosestEnemyCheck = closestEnemyCheckWait;
            }
            else
            {
                framesTillClosestEnemyCheck--;
            }

            if (closestEnemy != null)
            {
                // The marker is parented to the target, so it moves with it until the next search.
                if (dashTargetObject == null)
                {
                    dashTargetObject = Instantiate(PersistentSingleton<EffectsManager>.Instance.DashTargetFx, closestEnemy.lastPosition + dashTargetFxOffset, closestEnemy.transform.rotation, closestEnemy.transform);
                }
                else
                {
                    dashTargetObject.transform.parent = closestEnemy.transform;
                    dashTargetObject.transform.position = closestEnemy.lastPosition + dashTargetFxOffset;
                }
            }
            else
            {
                Destroy(dashTargetObject);
                dashTargetObject = null;
            }
        }
    }
    #endregion

    /// <summary>
    /// Activate or deactivate the laser
    /// </summary>
    /// <param name="enable"></param>
    public void EnableLaser(bool enable)
    {
        // Switching on adds two spark effects per barrel, at indexes 2i and 2i+1, which
        // UpdateLaser plays and stops, and swaps the barrel visuals to the laser. Switching off
        // destroys all segments and sparks and restores the basic or mass-effect visuals.
        if (activeLaser == enable)
        {
            return;
        }
        laserTime = Time.time;
        activeLaser = enable;

        for (int i = 0; i < barrels.Count; i++)
        {
            if (enable)
            {
                laserEffects.Add(Instantiate(PersistentSingleton<EffectsManager>.Instance.LaserSparksFx).GetComponent<ParticleSystem>());
                EffectsManager.RescaleParticles(laserEffects[laserEffects.Count - 1].gameObject, MushroomScale);
                laserEffects[laserEffects.Count - 1].transform.parent = barrels[i].bulletSpawner;
                laserEffects[laserEffects.Count - 1].transform.localPosition = Vector3.zero;

                laserEffects.Add(Instantiate(PersistentSingleton<EffectsManager>.Instance.LaserSparksFx).GetComponent<ParticleSystem>());
                EffectsManager.RescaleParticles(laserEffects[laserEffects.Count - 1].gameObject, MushroomScale);
                laserEffects[laserEffects.Count - 1].transform.parent = barrels[i].bulletSpawner;
                laserEffects[laserEffects.Count - 1].transform.localPosition = Vector3.zero;
                barrels[i].basicWeapon.SetActive(!enable);
                barrels[i].massEffect.SetActive(!enable);
            }
            else // clear particles
            {
                for (int j = 0; j < laserParts[i].Count; j++)
                {
                    Destroy(laserParts[i][j].gameObject);
                }
                laserParts[i].Clear();
                barrels[i].basicWeapon.SetActive(!ActiveMassEffectGun);
                barrels[i].massEffect.SetActive(ActiveMassEffectGun);

            }
            barrels[i].laser.SetActive(enable);
        }

        
        if (!enable)
        {
            for (int i = 0; i < laserEffects.Count; i++)
            {
                Destroy(laserEffects[i].gameObject);
            }
            laserEffects.Clear();
        }
    }

    /// <summary>
    /// Traces a beam from each visible barrel, reflecting off armour and mirror drones for up to 11
    /// segments. It damages the first destroyable object that does not reflect, and stops segments
    /// that are not used this frame.
    /// </summary>
    public void UpdateLaser()
    {
        Debug.Log("!$! PlayerTank UpdateLaser =---234134----");
        EnemyManager.EnemyType newNemesis = EnemyManager.EnemyType.BULDOGER;
        for (int j = 0; j < NumberOfBarrels; j++)
        {
            // A ceiling within 50 units below the muzzle, or ground within 50 units above it,
            // blocks this barrel: its sparks and segments stop for this frame.
            hit = Physics2D.Raycast(barrels[j].bulletSpawner.position, -Vector2.up, 50, 1 << LayerMask.NameToLayer("CEILING"));
            groundHit = Physics2D.Raycast(barrels[j].bulletSpawner.position, Vector2.up, 50, 1 << LayerMask.NameToLayer("GROUND"));
            if (hit.transform != null || groundHit.transform != null)
            {
                for (int i = 0; i < 2; i++)
                {
                    if (laserEffects[j * 2 + i].isPlaying)
                    {
                        laserEffects[j * 2 + i].Stop();
                    }
                }

                for (int i = 0; i < laserParts[j].Count; i++)
                {
                    laserParts[j][i].Stop();
                }
            }
            else
            {
                for (int i = 0; i < 2; i++)
                {
                    if (!laserEffects[j * 2 + i].isPlaying)
                    {
                        laserEffects[j * 2 + i].Play();
                    }
                }

                laserBasePoint = barrels[j].bulletSpawner.position;
                int laserMask = 1 << LayerMask.NameToLayer("ENEMY") | 1 << LayerMask.NameToLayer("ARMOR_FRONT") | 1 << LayerMask.NameToLayer("ARMOR_TOP")
                    | 1 << LayerMask.NameToLayer("GROUND") | 1 << LayerMask.NameToLayer("CHECKPOINT") | 1 << LayerMask.NameToLayer("ENEMY_BULLET") | 1 << LayerMask.NameToLayer("CEILING");
                reflectedLaser = true;
                // Turns the barrel's z angle into the starting direction of the beam.
                laserAngleVector = Quaternion.AngleAxis(barrels[j].transform.rotation.eulerAngles.z, Vector3.forward) * Vector3.right;
                int k = 0;
                while (reflectedLaser)
                {
                    bool objectFound = false;

                    if (k > 10)
                    {
                        Debug.LogError("Looped reflections!!!");
                        break;
                    }
                    // Segment objects are pooled per barrel and only created when a longer chain
                    // than before is needed.
                    if (laserParts[j].Count <= k)
                    {
                        laserParts[j].Add(Instantiate(PersistentSingleton<EffectsManager>.Instance.LaserLineRenderer).GetComponent<LaserPart>());
                    }
                    // The first segment uses a single ray. Later segments use RaycastAll and skip
                    // the object they were reflected from, so a beam does not hit its own mirror
                    // again.
                    if (k == 0)
                    {
                        hit = Physics2D.Raycast(laserBasePoint, laserAngleVector, laserParts[j][k].laserLength, laserMask);
                        objectFound = true;
                    }
                    else
                    {
                        foreach (var raycastHit in Physics2D.RaycastAll(laserBasePoint, laserAngleVector, laserParts[j][k].laserLength, laserMask))
                        {
                            if (raycastHit.transform != null && laserParts[j][k - 1].refletedFrom != raycastHit.collider.gameObject)
                            {
                                objectFound = true;
                                hit = raycastHit;
                                break;
                            }
                        }
                    }

                    // On a miss, the segment is drawn to its full length and the trace ends.
                    if (!objectFound || hit.transform == null)
                    {
                        laserParts[j][k].SetPosition(null, laserBasePoint, laserBasePoint + (laserAngleVector) * laserParts[j][k].laserLength, MushroomScale);
                        reflectedLaser = false;
                        break;
                    }
                    laserParts[j][k].SetPosition(hit.collider.gameObject, laserBasePoint, hit.point, MushroomScale);
                    if (k == 0)
                    {
                        // The first segment's stored length becomes the hit distance plus 0.2.
                        // Later frames cast the first ray only that far, and reflections use that
                        // length.
                        laserParts[j][k].laserLength = (Vector3.Distance(laserBasePoint, hit.point) + 0.2f);
                    }

                    DestroyableObject destroyableObject = hit.collider.transform.root.gameObject.GetComponent<DestroyableObject>();
                    // These four tags reflect the beam instead of taking damage. The angle used
                    // depends on the tag, on the segment index and on the distance from the
                    // muzzle.
                    if (hit.collider.tag.Equals("Armor") || hit.collider.tag.Equals("Megahog") || hit.collider.tag.Equals("AirArmor") || hit.collider.tag.Equals("MirrorDrone"))
                    {

                        if (hit.collider.tag.Equals("MirrorDrone"))
                        {
                            if (k == 0)
                            {
                                laserAngle = 90;
                            }
                            else
                            {
                                laserAngle = 20;
                            }
                        }
                        else if (hit.collider.tag.Equals("AirArmor"))
                        {

                            // Example: AirArmor 10 units from the muzzle gives 45 * 10 / 20 = 22.5
                            // degrees, or 90 if the beam came from a mirror drone.
                            laserAngle = 45 * Vector3.Distance(hit.point, barrels[j].bulletSpawner.position) / 20;
                            if (k > 0 && laserParts[j][k - 1].refletedFrom.tag.Equals("MirrorDrone"))
                            {
                                laserAngle *= 4;
                            }
                            newNemesis = EnemyManager.EnemyType.HELI_BULDOGER;
                        }
                        else
                        {
                            if (hit.collider.tag.Equals("Megahog"))
                            {
                                newNemesis = EnemyManager.EnemyType.MEGAHOG;
                            }
                            else
                            {
                                newNemesis = EnemyManager.EnemyType.BULDOGER;
                            }
                            if (k == 0)
                            {
                                // A first-segment hit on Armor or Megahog 10 units away gives
                                // -22.5 degrees. After a mirror drone, the formula 60 - 60 * d /
                                // 20 gives 30 at the same distance.
                                laserAngle = -45 * Vector3.Distance(hit.point, barrels[j].bulletSpawner.position) / 20;
                            }
                            else if (laserParts[j][k - 1].refletedFrom.tag.Equals("MirrorDrone"))
                            {
                                laserAngle = 60 - 60 * Vector3.Distance(hit.point, barrels[j].bulletSpawner.position) / 20;
                            }
                        }

                        // Rotates the segment's start point around the hit point by laserAngle,
                        // takes the unit direction from the hit to that point, and extends it by
                        // the segment length to get the reflection point.
                        laserReflectionPoint = (MyUtils.RotatePointAroundPivot(laserBasePoint, hit.point, new Vector3(0, 0, laserAngle)) -
                            new Vector3(hit.point.x, hit.point.y)).normalized * laserParts[j][k].laserLength + new Vector3(hit.point.x, hit.point.y);

                        k++;

                        laserAngleVector = (laserReflectionPoint - new Vector3(hit.point.x, hit.point.y));
                        laserBasePoint = new Vector3(hit.point.x, hit.point.y);
                        // After a reflection the mask drops the armour layers and adds PLAYER, so
                        // a reflected beam can hit the tank itself.
                        laserMask = 1 << LayerMask.NameToLayer("ENEMY") | 1 << LayerMask.NameToLayer("GROUND") |
                            1 << LayerMask.NameToLayer("ENEMY_BULLET") | 1 << LayerMask.NameToLayer("PLAYER") | 1 << LayerMask.NameToLayer("CEILING") | 1 << LayerMask.NameToLayer("CHECKPOINT");
                    }
                    else
                    {
                        if (destroyableObject != null)
                        {

                            // A beam that hits the player blames the last reflecting enemy type as
                            // nemesis, defaulting to BULDOGER.
                            if (hit.collider.gameObject.layer == LayerMask.NameToLayer("PLAYER"))
                            {
                                nemesis = newNemesis;
                            }

                            if (Singleton<PowerUpsManager>.Instance.activePowerUps.Contains(PowerUpData.PowerUpType.MULTI_BARREL))
                            {
                                destroyableObject.hitBy = KillStreak.KilledBy.MULTI_LASER;
                            }
                            else
                            {
                                destroyableObject.hitBy = KillStreak.KilledBy.LASER;
                            }

                            // From LASER unlock level 1, each frame deals one default hit; below
                            // that, 3 * deltaTime per frame, so 3 damage per second.
                            if (PlayerData.powerUpsData[PowerUpData.PowerUpType.LASER].UnlockedLevel >= 1)
                            {
                                destroyableObject.TakeDamage();
                            }
                            else
                            {
                                destroyableObject.TakeDamage(3 * Time.deltaTime);
                            }
                        }
                        reflectedLaser = false;
                    }
                }
                // Stops pooled segments past the ones used this frame, so a shorter chain leaves
                // no old beam on screen.
                for (int i = k + 1; i < laserParts[j].Count; i++)
                {
                    laserParts[j][i].Stop();
                }
            }
        }
    }
    #region Collision

    /// <summary>
    /// Process the enemy collision accordingly with the powerup status
    /// </summary>
    /// <param name="fromTop">Whether the tank collided on top of the enemy or not</param>
    public void Collision(bool fromTop, Enemy e)
    {
        // Precedence: smash kills, dash kills and ends the dash, a top contact bounces, and a side
        // contact hurts both sides. The force field and mushroom form can turn a side contact into
        // a kill.
        if (e == null || e.destroyed)
        {
            return;
        }
        nemesis = e.enemyType;
        if (usedSmash)
        {
            // A smash after a double jump credits the kill as a dunk.
            if (jumpCount > 1)
            {
                e.hitBy = KillStreak.KilledBy.DUNK;
            }
            AudioManager.PlaySound(transform.position, "powerup_smash_crush");
            e.Die();
        }
        else if (isDashing)
        {
            StartCoroutine(DisableDash(.15f));
            e.hitBy = KillStreak.KilledBy.DASH;
            e.Die();
        }
        else if (fromTop)
        {
            ProcessBounce(e);
        }
        else
        {
            if (ForceField)
            {
                if (PlayerData.powerUpsData[PowerUpData.PowerUpType.FORCE_FIELD].UnlockedLevel >= 0)
                {
                    e.Die();
                }
                else
                {
                    e.TakeDamage();
                }
            }
            else if (MushroomScale > 1)
            {
                // In mushroom form, ground vehicles near the ground only take damage, and the tank
                // is spared this contact; every other enemy dies. The tank still takes damage
                // afterwards, which removes the mushroom form.
                if (e.enemyType.Equals(EnemyManager.EnemyType.TANK) || e.enemyType.Equals(EnemyManager.EnemyType.SPIKES)
                    || e.enemyType.Equals(EnemyManager.EnemyType.SHOOTING_TANK) || e.enemyType.Equals(EnemyManager.EnemyType.JUMPING_TRUCK)
                    || e.enemyType.Equals(EnemyManager.EnemyType.MINI_SHOOTING_TANK)
                    || e.enemyType.Equals(EnemyManager.EnemyType.LONGNOSE)
                    )
                {
                    if (e.DistanceFromGround < 1.5f)
                    {
                        e.TakeDamage();
                        return;
                    }
                }
                e.Die();
            }
            // Also reached with a force field, in which case TakeDamage spends one shield life.
            // The enemy then takes damage again even if it already died above.
            TakeDamage();
            e.TakeDamage();
        }
    }

    /// <summary>
    /// Handles landings. Ground contact at least 0.1 s after a jump plays landing effects and may
    /// end the entrance. Ground or armour-top contact at least 0.2 s after a jump resets jumps, the
    /// dash and the smash state, and sets the tank as grounded.
    /// </summary>
    protected void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.gameObject.layer == LayerMask.NameToLayer("GROUND") && isInTheAir && (Time.time - lastJumpTime) >= 0.1f)
        {
            if (!PersistentSingleton<GameManager>.Instance.state.Equals(GameManager.GameState.INTRO))
            {
                if (MushroomScale > 1)
                {
                    AudioManager.PlaySound(transform.position, "land_on_ground_big");
                    CameraScript.Shake(0.001f, 0.05f);
                }
                else
                {
                    AudioManager.PlaySound(transform.position, "land_on_ground");
                    CameraScript.Shake(0.001f, 0.0175f);
                }
            }

            if (entrance)
            {
                // The entrance ends on the first ground not tagged StartingPlatform. The camera
                // then switches to menu or game mode by game state, and outside the intro an
                // aftershock effect and shake play.
                if (!other.collider.gameObject.CompareTag("StartingPlatform"))
                {
                    entrance = false;
                    switch (PersistentSingleton<GameManager>.Instance.state)
                    {
                        case GameManager.GameState.INTRO:
                        case GameManager.GameState.MENU:
                        case GameManager.GameState.TUTORIAL:
                            CameraScript.ChangeMode(CameraScript.CameraMode.Menu);
                            break;
                        case GameManager.GameState.GAME:
                            CameraScript.ChangeMode(CameraScript.CameraMode.Game);
                            break;
                    }

                    if (!PersistentSingleton<GameManager>.Instance.state.Equals(GameManager.GameState.INTRO))
                    {
                        smashFx = Instantiate(PersistentSingleton<ResourcesManager>.Instance.SmashAfterShock).gameObject;
                        CameraScript.Shake(0.00125f, 0.1f);
                    }
                }
            }
            EffectsManager.Spawn(EffectType.Landing, transform.position).transform.localScale = Vector3.one * MushroomScale;
        }

        if (other.collider.gameObject.layer == LayerMask.NameToLayer("GROUND") || other.collider.gameObject.layer == LayerMask.NameToLayer("ARMOR_TOP"))
        {
            if (isInTheAir && (Time.time - lastJumpTime) >= 0.2f)
            {
                jumpCount = 0;

                dropedBomb = false;

                if (isDashing)
                {
                    StartCoroutine(DisableDash(.15f));
                }

                usedSmashUp = false;
                // A smash landing spawns an explosion sized by the SMASH special value, detaches
                // any previous effect, and starts a looping aftershock scaled by MushroomScale.
                // Unlock level 1 and higher use a weaker shake than level 0.
                if (usedSmash)
                {
                    usedSmash = false;
                    Explosion exp = Instantiate(PersistentSingleton<ResourcesManager>.Instance.explosion).GetComponent<Explosion>();
                    exp.Initialize(transform.position, 1, PlayerData.powerUpsData[PowerUpData.PowerUpType.SMASH].CurrentSpecialValue(), .2f, true, Explosion.ExplosionType.SMASH);
                    Instantiate(PersistentSingleton<EffectsManager>.Instance.SmashExplosion, other.contacts[0].point, Quaternion.Euler(0, 0, 0));



                    if (smashFx != null)
                    {
                        smashFx.transform.SetParent(null);
                        smashFx.transform.localScale = Vector3.one;
                    }

                    afterShockTime = Time.time;

                    if (PlayerData.powerUpsData[PowerUpData.PowerUpType.SMASH].UnlockedLevel >= 1)
                    {
                        smashFx = Instantiate(PersistentSingleton<ResourcesManager>.Instance.SmashAfterShock).gameObject;
                        activeAfterShock = true;
                        smashFx.transform.localScale *= MushroomScale;

                        AudioManager.PlaySound(transform.position, "powerup_smash_crush_lvl2");

                        CameraScript.Shake(0.001f, 0.1f);
                    }
                    else // lvl 0
                    {
                        smashFx = Instantiate(PersistentSingleton<ResourcesManager>.Instance.SmashAfterShock).gameObject;
                        activeAfterShock = true;
                        smashFx.transform.localScale *= MushroomScale;

                        AudioManager.PlaySound(transform.position, "powerup_smash_crush_lvl2");

                        CameraScript.Shake(0.002f, 0.1f);
                    }
                }
                isInTheAir = false;
            }
        }
    }

    #region Side

    protected void OnTriggerEnter2D(Collider2D collider)
    {
        // A trigger is handled if no collider is stored yet, or if it is a different collider that
        // is not ground or a ceiling collider. Armour-top triggers are skipped. Storing the
        // collider stops the same one from counting twice in a row.
        if (lastCollider == null || lastCollider != collider && collider.gameObject.layer != LayerMask.NameToLayer("GROUND") && collider.gameObject.layer != LayerMask.NameToLayer("CEILING_COLLIDER"))
        {
            if (collider.gameObject.layer != LayerMask.NameToLayer("ARMOR_TOP"))
            {
                lastCollider = collider;
                Enemy enemy = collider.transform.root.gameObject.GetComponent<Enemy>();
                Collision(false, enemy);
            }
        }
    }
    #endregion
    #endregion
}
