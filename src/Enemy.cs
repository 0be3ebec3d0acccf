/*
 * Runs a pooled 2D enemy. Awake records the starting state of its child bodies, colliders and
 * attack flag, and OnEnable restores that state each time the object is re-enabled from the pool.
 * Initialize must be called before the first Update, because Update, Die and TakeDamage all use
 * the EnemyManager it stores. Each frame Update records the enemy's position, reports it to the
 * manager when it strays too far from the camera, and counts it as seen while it is on screen.
 * ApplyMassEffect makes every body kinematic and lifts it upward, and Update eases the push down
 * over later frames. Damage reduces HP and calls Die once.
 */
using System;
using System.Collections.Generic;
using static CommonTypes;
using UnityEngine;
using System.Collections;

public class Enemy : DestroyableObject
{
    /// <summary>
    /// Pooled variable is required because not all of the elements in the game are instantiated
    /// If we don't check for this boolean, objects that are not pooled will be disabled when they are destroyed from game instead of being destroyed.
    /// This will create a null pointer exception when setting another object to the game after player reaches first checkpoint.
    /// </summary>
    [HideInInspector]
    public bool Pooled = true;
    /// <summary>
    /// Straight-line distance from the camera at or beyond which Update reports the enemy as out of
    /// bounds. The report repeats on every frame that the enemy stays that far away. Subclasses may
    /// change the value.
    /// </summary>
    protected float MAX_DISTANCE_FROM_CAMERA = 28;
    [HideInInspector]
    public bool attack = true;
    /// <summary>
    /// Holds the inspector value of attack, captured in Awake. OnEnable copies it back, because
    /// ApplyMassEffect clears attack.
    /// </summary>
    private bool canAttack = true;

    /// <summary>
    /// Hides Component.transform with the root transform cached in Awake, so it is null until Awake
    /// has run.
    /// </summary>
    protected new Transform transform;
    protected EnemyManager enemyManager;
    /// <summary>
    /// Enemy Type is setted from EnemyManager
    /// </summary>
    [HideInInspector]
    public EnemyManager.EnemyType enemyType;
    /// <summary>
    /// This variable is used in Gunblade collisions, to determine if the enemy is destroyed before trying to destroy it
    /// </summary>
    [HideInInspector]
    public bool destroyed;
    /// <summary>
    /// Set by ApplyMassEffect. It makes Update drive the bodies, and it tells OnEnable to restore
    /// their kinematic flags before it is cleared.
    /// </summary>
    protected bool hitByMassEffect;
    private float massEffectAmount;

    /// <summary>
    /// Maps each child collider to the layer it had in Awake. OnEnable puts every surviving
    /// collider back on that layer.
    /// </summary>
    private Dictionary<Collider2D, int> colliderLayers;

    /// <summary>
    /// used to save the enemy's last tank position, to easily seek the area it was destroyed in
    /// </summary>
    public Vector3 lastPosition;

    public Rigidbody2D _tankRigidbody;
    /// <summary>
    /// Main body used for position and ground checks. If none is assigned in the inspector, Awake
    /// takes the first Rigidbody2D found among the children.
    /// </summary>
    public Rigidbody2D TankRigidbody
    {
        get { return _tankRigidbody; }
        set { _tankRigidbody = value; }
    }

    private Vector3 rigidBodyStartingLocalPosition;
    private Quaternion rigidBodyStartingLocalRotation;
    RaycastHit2D hit;
    float currentFrameDistanceFromGround;
    int lastDistanceCheckFrame;
    /// <summary>
    /// Gives the downward distance from the tank body to the nearest GROUND collider. The raycast
    /// is cut off at 10 units, and 10 is also returned when nothing is hit. The value is 0 when
    /// there is no tank body.
    /// </summary>
    public float DistanceFromGround
    {
        get
        {
            if (TankRigidbody != null)
            {
                // Casts at most once per frame. Later reads in the same frame return the value
                // cached in currentFrameDistanceFromGround.
                if (lastDistanceCheckFrame != Time.frameCount)
                {
                    hit = Physics2D.Raycast(TankRigidbody.position, -Vector2.up, 10, 1 << (LayerMask.NameToLayer("GROUND")));
                    lastDistanceCheckFrame = Time.frameCount;
                    return currentFrameDistanceFromGround = hit.collider ? Vector2.Distance(TankRigidbody.position, hit.point) : 10;
                }
                else
                {
                    return currentFrameDistanceFromGround;
                }
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// These four arrays are parallel and share one index. They are filled in Awake, one entry per
    /// child Rigidbody2D, and OnEnable uses them to reset each body.
    /// </summary>
    protected Rigidbody2D[] rigidBodies;
    protected bool[] isRigidBodyKinematic;
    protected Vector3[] rigidBodyPositions;
    protected Quaternion[] rigidBodyRotations;

    float startHP;
    float meForce;
    float startMeForce;
    float endMeForce;

    #region Virtual & Override Methods

    /// <summary>
    /// Records everything OnEnable needs to reset the enemy when it is reused. For an active object
    /// Unity calls Awake before the first OnEnable, so these snapshots exist before any reset runs.
    /// </summary>
    protected virtual void Awake()
    {
        transform = gameObject.transform;

        canAttack = attack;
        startHP = HP;

        // The starting local pose is recorded only when the tank body is found here, not when it
        // was assigned in the inspector.
        if (TankRigidbody == null)
        {
            TankRigidbody = GetComponentInChildren<Rigidbody2D>();
            if (TankRigidbody)
            {
                rigidBodyStartingLocalPosition = TankRigidbody.transform.localPosition;
                rigidBodyStartingLocalRotation = TankRigidbody.transform.localRotation;
            }
        }

        // Child CollisionInfo components forward their collision and trigger events to the virtual
        // handlers. The handlers are subscribed once in Awake, so re-enabling a pooled enemy does
        // not add duplicate handlers.
        foreach (CollisionInfo collisionInfo in GetComponentsInChildren<CollisionInfo>())
        {
            collisionInfo.onCollisionEnter2D += OnCollisionEnter2D;
            collisionInfo.onTriggerEnter2D += OnTriggerEnter2D;
        }

		colliderLayers = new Dictionary<Collider2D, int>();
		foreach (var collider in GetComponentsInChildren<Collider2D>()){
			colliderLayers.Add(collider, collider.gameObject.layer);
		}

		// Stores each body's isKinematic flag and local pose. ApplyMassEffect changes the flags
		// and physics moves the parts, and OnEnable undoes both.
		rigidBodies = GetComponentsInChildren<Rigidbody2D>();
        isRigidBodyKinematic = new bool[rigidBodies.Length];
        rigidBodyPositions = new Vector3[rigidBodies.Length];
        rigidBodyRotations = new Quaternion[rigidBodies.Length];
        for(int i=0;i<rigidBodies.Length;i++)
        {
            isRigidBodyKinematic[i] = rigidBodies[i].isKinematic;
            rigidBodyPositions[i] = rigidBodies[i].transform.localPosition;
            rigidBodyRotations[i] = rigidBodies[i].transform.localRotation;
        }
    }

    /// <summary>
    /// Returns a pooled enemy to its starting state. It clears destroyed, restores attack and HP,
    /// and resets the kill info. It then stops every body and snaps the child bodies back to their
    /// recorded poses.
    /// </summary>
    protected virtual void OnEnable()
    {
        destroyed = false;

        attack = canAttack;
        HP = startHP;
        hitBy = KillStreak.KilledBy.NULL;
        killedBulletFireTime = -1f;

        for(int i=0;i<rigidBodies.Length;i++)
        {
            if(rigidBodies[i])
            {
                rigidBodies[i].velocity = Vector2.zero;
                rigidBodies[i].angularVelocity = 0f;
                // The kinematic flags are restored only after a mass effect, because only
                // ApplyMassEffect changes them in this class.
                if(hitByMassEffect)
                {
                    rigidBodies[i].isKinematic = isRigidBodyKinematic[i];
                }
                // A body on the root object keeps its current pose, so only child parts snap back
                // relative to the root.
                if(rigidBodies[i].transform != transform)
                {
                    rigidBodies[i].transform.localPosition = rigidBodyPositions[i];
                    rigidBodies[i].transform.localRotation = rigidBodyRotations[i];
                }
            }
        }
        // Cleared after the loop, because the loop reads the flag first.
        hitByMassEffect = false;

        foreach (Collider2D col in colliderLayers.Keys)
        {
            if (col != null)
            {
                col.gameObject.layer = colliderLayers[col];
            }
        }
    }

    /// <summary>
    /// Called inside Collision Info component on enemy, which catches all collisions
    /// </summary>
    /// <param name="other"></param>
    protected virtual void OnCollisionEnter2D(Collision2D other)
    {
    }

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Must be called before the enemy updates or takes damage. The stored manager is dereferenced
    /// without a null check.
    /// </summary>
    public virtual void Initialize(EnemyManager manager, EnemyManager.EnemyType type)
    {
        enemyType = type;
        enemyManager = manager;
    }

    public virtual void Attack()
    {
    }

    /// <summary>
    /// Runs at most once per life. The first call sets destroyed, notifies the manager and returns
    /// true. Later calls return false until OnEnable clears the flag.
    /// </summary>
    public override bool Die()
    {
        if (!destroyed)
        {
            destroyed = true;
            enemyManager.EnemyDied(this);
            return true;
        }
        return false;
    }

    /// <summary>
    /// A pooled enemy is deactivated, either after 0.1 s or at once when delayed is false. An enemy
    /// that is not pooled is destroyed instead.
    /// </summary>
    public void CleanKill(bool delayed = true)
    {
        if (Pooled)
        {
            if (delayed)
            {
                StartCoroutine(DelayedCleanKill(.1f));
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Deactivating the object stops its coroutines, so an immediate CleanKill during the wait
    /// cancels this pending one.
    /// </summary>
    IEnumerator DelayedCleanKill(float time)
    {
        yield return new WaitForSeconds(time);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Tracks the enemy's last position, checks whether it is out of bounds or on screen, and
    /// drives the mass-effect motion.
    /// </summary>
    protected virtual void Update()
    {
        if(TankRigidbody)
        {
            lastPosition = TankRigidbody.position;
        }
        else
        {
            lastPosition = transform.position;
        }
        // Reported while the enemy is at least 28 units from the camera, or at least 22 units
        // above or below it.
        if (Vector3.Distance(enemyManager.cameraTransform.position, transform.position) >= MAX_DISTANCE_FROM_CAMERA ||
            Mathf.Abs(enemyManager.cameraTransform.position.y - transform.position.y) >= 22)
        {

            enemyManager.EnemyOutOfBounds(this);
        }
        // Counts as seen inside a box 10 units either side of the camera horizontally and 7 units
        // vertically. The count is persisted through SeenEnemyTypes and rises on every frame the
        // enemy is inside the box.
        if (Mathf.Abs(enemyManager.cameraTransform.position.x - transform.position.x) < 10 &&
            Mathf.Abs(enemyManager.cameraTransform.position.y - transform.position.y) < 7)
        {
            PlayerData.SeenEnemyTypes[enemyType]++;

            // The count equals exactly 1 only on the first frame any enemy of this type is ever
            // seen. That is the only time the introduction is shown, and TANK and TELEPORT_TANK
            // never get one.
            if (PlayerData.SeenEnemyTypes[enemyType] == 1 && enemyType != EnemyManager.EnemyType.TANK && enemyType != EnemyManager.EnemyType.TELEPORT_TANK)
            {
                enemyManager.ShowEnemyIntroduction(this);
            }
        }

        if (hitByMassEffect)
        {
            // Eases meForce toward endMeForce by deltaTime × 5 each frame. For example, with
            // meForce 50, endMeForce 2 and 60 fps the factor is about 0.083, so meForce drops to
            // about 46 after one frame.
            meForce = Mathf.Lerp(meForce, endMeForce, Time.deltaTime * 5);
            foreach (Rigidbody2D rigidBody in rigidBodies)
            {
                if (rigidBody)
                {
                    // Spin is proportional to the push, with meForce floored at 1. For a meForce
                    // of 46 this gives 50 × 46 / 3 ≈ 767 degrees per second.
                    rigidBody.angularVelocity = 50 * Mathf.Clamp(meForce, 1, float.MaxValue) / 3f;
                    rigidBody.velocity = new Vector2(0, meForce);
                    if (rigidBody.angularVelocity == 0)
                    {
                        int random = UnityEngine.Random.Range(0,2);
                        float tempAv = UnityEngine.Random.Range(0f,30f) + 50;
                        if (random == 1)//randomly determine if we need to spin to left or right when we have 0 angular velocity
                        {
                            tempAv *= -1;
                        }
                        rigidBody.angularVelocity = tempAv;
                    }
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Starts or restarts the upward push. Intel is awarded only on the first hit of a life, at the
    /// last recorded position.
    /// </summary>
    public void ApplyMassEffect(float amount)
    {
        if (!hitByMassEffect)
        {
            PlayerData.Instance.AddIntel(1, lastPosition);
        }

        massEffectAmount = amount;

        hitByMassEffect = true;

        // The base push is 20, or 25 once the MASS_EFFECT power-up has level 1 or higher unlocked.
        // The base is then multiplied by amount. For example, level 1 with amount 2 gives a start
        // of 50, which then eases toward an end value of 2.
        meForce = 20;
        if (PlayerData.powerUpsData[PowerUpData.PowerUpType.MASS_EFFECT].UnlockedLevel >= 1)
        {
			meForce = 25;
        }
		meForce *= massEffectAmount;
        startMeForce = meForce;
        endMeForce = massEffectAmount;
        // Every body is made kinematic so physics no longer moves it and Update sets its velocity
        // directly. attack is cleared only if at least one body exists.
        foreach (Rigidbody2D rigidBody in rigidBodies)
        {
            if (rigidBody)
            {
                rigidBody.isKinematic = true;
                attack = false;
            }
        }
    }

    /// <summary>
    /// Damage counts only while the enemy is within half the screen width plus 2 units of the
    /// camera horizontally. With a screenW of 20, for example, that is within 12 units. Die's own
    /// guard stops repeat deaths once HP reaches 0.
    /// </summary>
    public override void TakeDamage()
    {
        if (Mathf.Abs(enemyManager.cameraTransform.position.x - transform.position.x) < enemyManager.screenW / 2f + 2)
        {
            HP--;
            if (HP <= 0)
            {
                Die();
            }
        }
    }

    /// <summary>
    /// Same horizontal range rule as TakeDamage(), but subtracts the given damage instead of 1.
    /// </summary>
    public override void TakeDamage(float damage)
    {
        if (Mathf.Abs(enemyManager.cameraTransform.position.x - transform.position.x) < enemyManager.screenW / 2f + 2)
        {
            HP -= damage;
            if (HP <= 0)
            {
                Die();
            }
        }
    }
}
