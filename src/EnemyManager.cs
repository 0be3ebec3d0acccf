/*
 * Spawns, tracks and retires the enemies the player meets while moving right along a level. Awake
 * loads enemy rows from the "EnemiesData" sheet, loads one prefab per type and builds an object
 * pool for each. StartGeneratingEnemies arms spawning, and from then on Update calls SpawnEnemy
 * whenever the player's x plus spawnDistanceFromCamera reaches nextSpawnPosition, which advances
 * by spawnInterval each time. SpawnEnemy picks a type allowed at the current level and distance,
 * finds the ground and passes a height-adjusted point to CreateEnemy, which adds the enemy to the
 * enemies list. EnemyDied and EnemyOutOfBounds take enemies off that list, update statistics and
 * release them through CleanKill.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class EnemyManager : Singleton<EnemyManager> {

    /// <summary>
    /// LoadEnemyData parses these names from the sheet's first column, so sheet text must match
    /// them exactly; COUNT is the only member that gets no prefab in Awake.
    /// </summary>
    public enum EnemyType {
        TANK,
        LONGNOSE,
        MINI_TANK,
        BIG_TANK,
        JUMPING_TRUCK,
        SPIKES,
        BULDOGER,
        SHOOTING_TANK,
        MEGAHOG,
        TELEPORT_TANK,
        ADHD_TANK,
        MOLE_TANK,
        MINI_SHOOTING_TANK,
        POISON_TANK,
        MINI_JUMPING_PACK,
        HELI,
        MOVING_HELI,
        MINER_HELI,
        HELI_BULDOGER,
        MISSILE_TANK,
        COUNT
    };

    private const string PLAYER_TAG = "Player";

    public PlayerTank	                    player;

    public Transform                        cameraTransform;

    /// <summary>
    /// Added to the player's x, not the camera's, to decide how far ahead enemies appear.
    /// </summary>
    private float                           spawnDistanceFromCamera = 28f;
    /// <summary>
    /// Update overwrites this every frame from the current checkpoint, so an inspector value only
    /// matters until the first Update.
    /// </summary>
    [Range(0f, 1f)]
    public float                            spawnRate = 1.0f;

    public float                            screenW;

    protected Vector2		                spawnEnemyPosition;

    private float                           breakChance;
    /// <summary>
    /// Lets Update outside endless mode skip SetSpawnRate when the checkpoint rate has not changed.
    /// </summary>
    private float                           previousSpawnRate = 1.0f;

    private float                           defaultSpawnInterval = 8;
    /// <summary>
    /// World-x gap between consecutive spawns, equal to defaultSpawnInterval divided by spawnRate.
    /// </summary>
    private float                           spawnInterval = 8;

    private float                           nextSpawnPosition = 0;

    private float                           startingOffset;

    /// <summary>
    /// Caps live enemies in CreateEnemy and is also the starting value of enemyQueue.
    /// </summary>
    protected int                           maxEnemyCount = 400;
    protected List<Enemy>	                enemies;

    protected Dictionary<EnemyType, GameObject> enemyPrefabs;
    public Dictionary<EnemyType, EnemyData> enemyDataDict;
    public List<EnemyData> enemyDataList;
    public List<EnemyData> spawnableEnemyList;

    public int                              blowCount;

    /// <summary>
    /// Reset to maxEnemyCount by StartGeneratingEnemies and decremented once per spawn that Update
    /// triggers.
    /// </summary>
    private int                             enemyQueue;
    private bool                            showedTaunt = false;
    private float                           nextTauntDistance = 0f;

    private GameObject  	                rubblePrefab;
    private float                           lastEnemySpawnDistance = -4f;

    /// <summary>
    /// Set by StartGeneratingEnemies; the next GAME-state Update uses it once to place the first
    /// spawn point, then clears it.
    /// </summary>
    private bool                            firstEnemy = false;

    private Dictionary<EnemyType, ObjectPool> enemyPool;
    /// <summary>
    /// Awake reads this when it creates the pools, so it needs its value before Awake runs.
    /// </summary>
    public Transform enemyParent;
    

    public override void Awake()
    {
        base.Awake();
        // Viewport (1,1) minus (0,0) in world x gives the visible width of the main camera in
        // world units.
        screenW = Camera.main.ViewportToWorldPoint(Vector3.one).x - Camera.main.ViewportToWorldPoint(Vector3.zero).x;
        LoadEnemyData();
        enemies = new List<Enemy>();
        enemyPrefabs = new Dictionary<EnemyType, GameObject>();
        cameraTransform = CameraScript.Instance.transform;
        // Needs an object tagged "Player" that carries a PlayerTank component.
        player = GameObject.FindGameObjectWithTag(PLAYER_TAG).GetComponent<PlayerTank>();
        // Dictionary.Add throws on a repeated key, so each type may be registered only once.
        enemyPrefabs.Add(EnemyType.TANK, (GameObject) Resources.Load("Enemy/EnemyTankObj"));
        enemyPrefabs.Add(EnemyType.HELI, (GameObject)Resources.Load("Enemy/EnemyHeliObj"));
        enemyPrefabs.Add(EnemyType.BULDOGER, (GameObject)Resources.Load("Enemy/EnemyBuldogerObj"));
        enemyPrefabs.Add(EnemyType.BIG_TANK, (GameObject)Resources.Load("Enemy/EnemyBigTankObj"));
        enemyPrefabs.Add(EnemyType.JUMPING_TRUCK, (GameObject)Resources.Load("Enemy/EnemyJumpingTruckObj"));
        enemyPrefabs.Add(EnemyType.MOVING_HELI, (GameObject)Resources.Load("Enemy/EnemyMovingHeliObj"));
        enemyPrefabs.Add(EnemyType.SPIKES, (GameObject)Resources.Load("Enemy/EnemySpikesObj"));
        enemyPrefabs.Add(EnemyType.SHOOTING_TANK, (GameObject)Resources.Load("Enemy/EnemyShootingTankObj"));
        enemyPrefabs.Add(EnemyType.MINER_HELI, (GameObject)Resources.Load("Enemy/EnemyMinerHeliObj"));
        enemyPrefabs.Add(EnemyType.LONGNOSE, (GameObject)Resources.Load("Enemy/EnemyLongnoseTankObj"));
        enemyPrefabs.Add(EnemyType.MEGAHOG, (GameObject)Resources.Load("Enemy/EnemyMegahogObj"));
        enemyPrefabs.Add(EnemyType.HELI_BULDOGER, (GameObject)Resources.Load("Enemy/EnemyHeliBuldogerObj"));
        enemyPrefabs.Add(EnemyType.MINI_TANK, (GameObject)Resources.Load("Enemy/EnemyMiniTankObj"));
        enemyPrefabs.Add(EnemyType.MINI_SHOOTING_TANK, (GameObject)Resources.Load("Enemy/EnemyMiniShootingTankObj"));
        enemyPrefabs.Add(EnemyType.ADHD_TANK, (GameObject)Resources.Load("Enemy/EnemyADHDTankObj"));
        enemyPrefabs.Add(EnemyType.MOLE_TANK, (GameObject)Resources.Load("Enemy/EnemyMoleTankObj"));
        enemyPrefabs.Add(EnemyType.MINI_JUMPING_PACK, (GameObject)Resources.Load("Enemy/EnemyMiniJumpingTruckObj"));
        enemyPrefabs.Add(EnemyType.MISSILE_TANK, (GameObject)Resources.Load("Enemy/EnemyMissileTankObj"));
        enemyPrefabs.Add(EnemyType.TELEPORT_TANK, (GameObject)Resources.Load("Enemy/EnemyTeleportTankObj"));
        enemyPrefabs.Add(EnemyType.POISON_TANK, (GameObject)Resources.Load("Enemy/EnemyPoisonTankObj"));
        rubblePrefab = (GameObject)Resources.Load("Enemy/Rubble");
        enemyPool = new Dictionary<EnemyType, ObjectPool>();
        // One pool per registered prefab, so InstantiateEnemy finds a pool for every type loaded
        // above.
        foreach (KeyValuePair<EnemyType, GameObject> prefab in enemyPrefabs)
        {
            ObjectPool pool = new ObjectPool(prefab.Value,enemyParent,3,true);
            enemyPool.Add(prefab.Key, pool);
        }
        showedTaunt = false;
        nextTauntDistance = 0f;
        // Derives spawnInterval and breakChance from the starting spawnRate.
        SetSpawnRate(spawnRate);
    }

    public void Update()
    {
        if (PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.GAME) {
            // The first spawn point is placed startingOffset beyond the usual lead. With offset 10
            // and the player at x 0, nextSpawnPosition becomes 38, so the first spawn happens when
            // the player reaches x 10.
            if (firstEnemy) {
                lastEnemySpawnDistance = PlayerData.currentDistance;
                nextSpawnPosition = PersistentSingleton<GameManager>.Instance.Player.transform.position.x + spawnDistanceFromCamera + startingOffset;
                firstEnemy = false;
            }
            // At most one spawn per frame; if the player passes several intervals at once, the
            // remaining spawns follow on later frames.
            if (PersistentSingleton<GameManager>.Instance.Player.transform.position.x + spawnDistanceFromCamera >= nextSpawnPosition) {
                // Outside endless mode nothing spawns within 40 distance of the last checkpoint.
                // In that case nextSpawnPosition does not advance, so the check stays true and
                // spawning resumes if the condition changes.
                if (Utils.Last<CheckpointData>(LevelManager.Checkpoints).Distance > PlayerData.currentDistance + 40 || PersistentSingleton<GameManager>.Instance.Mode == GameManager.GameMode.ENDLESS) {
                    enemyQueue--;
                    lastEnemySpawnDistance = PlayerData.currentDistance;
                    SpawnEnemy();
                }
            }
            if (showedTaunt == true)
            {
                // Once the player passes the distance stored by EnemyDied, another taunt may be
                // shown.
                if (PlayerData.currentDistance >= nextTauntDistance)
                {
                    showedTaunt = false;
                }
            }
        }

        spawnRate = PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpoint.EnemySpawnRate;

        if (PersistentSingleton<GameManager>.Instance.Mode == GameManager.GameMode.ENDLESS) {
            // Endless mode adds EndlessMaxSpawnRate scaled by distance past the checkpoint over
            // EndlessMaxSRDistance, then clamps. Example: base 0.5, max 2, distance 1000: at 500
            // past the checkpoint the rate is 0.5 + 2*0.5 = 1.5; at 1500 past it 3.5 is clamped to
            // 2.
            spawnRate += LevelManager.LevelData.EndlessMaxSpawnRate * (Mathf.Clamp((PlayerData.currentDistance - PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpoint.Distance), 0f, float.MaxValue) / LevelManager.LevelData.EndlessMaxSRDistance);
            spawnRate = Mathf.Clamp(spawnRate, 0f, LevelManager.LevelData.EndlessMaxSpawnRate);
            SetSpawnRate(spawnRate);
        }
        else if (spawnRate != previousSpawnRate) {
            SetSpawnRate(spawnRate);
        }
    }

    /// <summary>
    /// The interval is inversely proportional to the rate: rate 0.5 gives 16 units, rate 2 gives 4.
    /// breakChance runs from 0 at rate 1 up to 0.5 at rate 0, for example 0.3 at rate 0.4;
    /// Mathf.Lerp clamps t, so rates above 1 give 0.
    /// </summary>
    public void SetSpawnRate(float rate)
    {
        spawnRate = rate;
        previousSpawnRate = spawnRate;
        spawnInterval = defaultSpawnInterval / spawnRate;
        breakChance = Mathf.Lerp(0f, 0.5f, 1f - spawnRate);
    }

    /// <summary>
    /// Columns: 0 type name, 1 and 2 text references, 3 index number, 6 to 8 minimum spawn
    /// distances for the levels cast from 0, 1 and 2. An empty distance cell leaves that level out,
    /// so the type never spawns there.
    /// </summary>
    private void LoadEnemyData()
    {
        Dictionary<string, string[]> sheet = SheetManager.Dictionaries[ "EnemiesData" ];
        enemyDataDict = new Dictionary<EnemyType, EnemyData>();
        enemyDataList = new List<EnemyData>();
        spawnableEnemyList = new List<EnemyData>();

        foreach (var row in sheet)
        {
            EnemyData data  = new EnemyData((EnemyType)System.Enum.Parse(typeof(EnemyType), row.Value[0])) {
                MinimumSpawnDistance        = new Dictionary<Level, float>(),
                Name                        = SheetManager.GetTextFromReference(row.Value[1]),
                Description                 = SheetManager.GetTextFromReference(row.Value[2]),
                IndexNumber                 = row.Value[3]
            };
            
            for (int i = 0; i < 3; i++) {
                var levelCell = row.Value[6 + i];
                if (!string.IsNullOrEmpty(levelCell)) {
                    // The invariant culture makes a decimal point parse the same on every device
                    // locale.
                    data.MinimumSpawnDistance.Add((Level)i, float.Parse(levelCell, System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            enemyDataDict.Add(data.EnemyType, data);
            enemyDataList.Add(data);
        }
    }

    /// <summary>
    /// Static entry point acting on the singleton; spawning itself starts on the next Update in
    /// GAME state.
    /// </summary>
    public static void StartGeneratingEnemies(float startingOffset = 0) {
        Singleton<EnemyManager>.Instance.enemyQueue = Singleton<EnemyManager>.Instance.maxEnemyCount;
        Singleton<EnemyManager>.Instance.firstEnemy = true;
        Singleton<EnemyManager>.Instance.startingOffset = startingOffset;
    }


	public virtual Enemy CreateEnemy(EnemyType enemyType, Vector2 position, bool forceSpawn) {

        // forceSpawn bypasses the cap; without it, the method returns null at the cap, and
        // SpawnEnemy ignores that return value.
        if (enemies.Count >= maxEnemyCount && forceSpawn == false)
            return null;

        Enemy enemy;

        // Helicopters keep the default rotation; every other type is tilted to match the ground
        // slope.
        if (enemyType == EnemyType.HELI
            || enemyType == EnemyType.MOVING_HELI
            || enemyType == EnemyType.HELI_BULDOGER
            || enemyType == EnemyType.MINER_HELI)
        {
            enemy = Singleton<EnemyManager>.Instance.InstantiateEnemy(enemyType, position);
        }
        else
        {
            // Two downward rays start 50 above the point, 1 unit to either side, reach up to 100
            // and hit only the GROUND layer.
            var vectorA = Physics2D.Raycast(position + new Vector2(-1f, 50f), -Vector2.up, 100, 1 << LayerMask.NameToLayer("GROUND")).point;
            var vectorB = Physics2D.Raycast(position + new Vector2(1f, 50f), -Vector2.up, 100, 1 << LayerMask.NameToLayer("GROUND")).point;
            Vector2 groundDirection = vectorA - vectorB;
            // The angle of the right-to-left vector is converted from radians to degrees and
            // turned by 180. Flat ground gives (-2,0), so 180+180 means no tilt; ground rising 1
            // over 2 gives (-2,-1), about -153.4+180 = 26.6 degrees.
            float hitAngle = (Mathf.Atan2(groundDirection.y, groundDirection.x) * 57.29578f) + 180;
            enemy = Singleton<EnemyManager>.Instance.InstantiateEnemy(enemyType, position, Quaternion.Euler(new Vector3(0, 0, hitAngle)));
        }
        // Initialize runs before the enemy joins the enemies list.
        enemy.Initialize(Singleton<EnemyManager>.Instance, enemyType);
		enemies.Add(enemy);
		return enemy;
    }

    public virtual void SpawnEnemy()
    {
        spawnEnemyPosition.x = nextSpawnPosition;
        // The slot is used up before any retry, so each recursive SpawnEnemy call below takes the
        // next slot further right.
        nextSpawnPosition += spawnInterval;
        spawnEnemyPosition.y = cameraTransform.position.y + 50;
        float rayRange = 1f;
        // A box 2 wide and 1 tall is cast down from 50 above the camera, up to 100 units, to find
        // the GROUND surface under the spawn x.
        RaycastHit2D hit = Physics2D.BoxCast(
            new Vector2(spawnEnemyPosition.x - rayRange, spawnEnemyPosition.y), 
            new Vector2(rayRange * 2, 1f), 
            0, 
            (-Vector2.up), 
            100, 
            1 << LayerMask.NameToLayer("GROUND")
        );
        EnemyData enemyData             = PickRandomEnemy();
        
        // Default height is 0.8 above the ground; the cases below add to it or replace it.
        float spawnHeight               = hit.point.y + 0.8f;
        if (enemyPrefabs.ContainsKey(enemyData.EnemyType))
        {
            switch (enemyData.EnemyType)
            {
                case EnemyType.HELI:
                case EnemyType.HELI_BULDOGER: 
                    // The integer Random.Range excludes its upper bound, so this lifts by 3.8 or
                    // 7.6.
                    spawnHeight += 3.8f * UnityEngine.Random.Range(1,3);
                    break;
                case EnemyType.BIG_TANK:
                    spawnHeight = hit.point.y + 1.5f;
                    break;
                case EnemyType.TELEPORT_TANK:
                    spawnHeight = hit.point.y + 10f;
                    break;
                case EnemyType.MOVING_HELI:
                    spawnHeight += 4f;
                    break;
                case EnemyType.POISON_TANK:
                case EnemyType.MISSILE_TANK:
                    spawnHeight += 0.6f;
                    break;
                case EnemyType.MOLE_TANK:
                    // Starts 3.5 below the ground surface.
                    spawnHeight = hit.point.y - 3.5f;
                    break;
                case EnemyType.MINER_HELI:
                    // Only one MINER_HELI may be alive; if one exists, the whole spawn is retried
                    // with a new random pick at the next slot.
                    var miners = enemies.Where(enemy => enemy.enemyType == EnemyType.MINER_HELI);
                    if (miners.ToList().Count > 0) {
                        SpawnEnemy();
                        return;
                    }
                    break;
                case EnemyType.JUMPING_TRUCK:
                    spawnHeight += 0.6f;
                    break;
                case EnemyType.MINI_JUMPING_PACK:
                    // Spawns 3 to 5 units, each 1 unit right of the previous one and set 0.8 above
                    // the ground that a 10-unit ray finds below it.
                    var NumberOfSpawns = UnityEngine.Random.Range(0, 3) + 3;
                    for (int i = 0; i < NumberOfSpawns; i++)
                    {
                        spawnEnemyPosition.x += 1f;
                        hit = Physics2D.Raycast(spawnEnemyPosition, -Vector2.up, 10, 1 << LayerMask.NameToLayer("GROUND"));
                        spawnEnemyPosition.y = hit.point.y + 0.8f;
                        CreateEnemy(enemyData.EnemyType, spawnEnemyPosition, false);
                    }
                    return;
            }
            spawnEnemyPosition.y = spawnHeight;
            CreateEnemy(enemyData.EnemyType, spawnEnemyPosition, false);
        } else {
            // A type with no prefab is not spawned; the call repeats with a new pick.
            SpawnEnemy();
        }
    }

    /// <summary>
    /// Casts the integer straight to EnemyType without a range check.
    /// </summary>
    public virtual EnemyType GetEnemyType(int i) {
		return (EnemyType)i;
    }

    /// <summary>
    /// Uses the type's pool when there is one, else instantiates the prefab; Pooled records which
    /// path produced the object.
    /// </summary>
    public Enemy InstantiateEnemy(EnemyType e, Vector3 position, Quaternion rotation)
    {
        GameObject enemyObject;
        ObjectPool pool;
        var poolExists = enemyPool.TryGetValue(e, out pool);
        if (poolExists)
            enemyObject = pool.Spawn(position, rotation, true);
        else
            enemyObject = Instantiate(enemyPrefabs[e], position, rotation);
        var enemy = enemyObject.GetComponent<Enemy>();
        enemy.Pooled = poolExists;
        return enemy;
    }

    /// <summary>
    /// Same as the rotating overload, but the fallback path sets only the position after
    /// instantiating.
    /// </summary>
    public Enemy InstantiateEnemy(EnemyType e, Vector3 position)
    {
        GameObject enemyObject;
        ObjectPool pool;
        var poolExists = enemyPool.TryGetValue(e, out pool);
        if (poolExists) {
            enemyObject = pool.Spawn(position);
        } else {
            enemyObject = Instantiate(enemyPrefabs[e]);
            enemyObject.transform.position = position;
        }
        var enemy = enemyObject.GetComponent<Enemy>();
        enemy.Pooled = poolExists;
        return enemy;
    }

    /// <summary>
    /// Rebuilds spawnableEnemyList on every call from the types whose distance for the current
    /// level is reached, then picks one uniformly; the integer Random.Range excludes Count.
    /// </summary>
    private EnemyData PickRandomEnemy() {
        //Create a list of enemies which can actually spawn a this level
        spawnableEnemyList = enemyDataList.Where(
            s => s.MinimumSpawnDistance.ContainsKey(LevelManager.CurrentLevel)
            && PlayerData.currentDistance >= s.MinimumSpawnDistance[LevelManager.CurrentLevel]
        ).ToList();

        return spawnableEnemyList[UnityEngine.Random.Range(0, spawnableEnemyList.Count)];
    }

    private void Explode(Enemy e) {
        // The rigidbody's position is preferred when present; lastPosition is the fallback.
        var enemyPos = e.lastPosition;
        if (e.TankRigidbody != null)
            enemyPos = e.TankRigidbody.transform.position;

        switch (e.hitBy) {
            case KillStreak.KilledBy.BIG_JUMP:
            case KillStreak.KilledBy.JUMP:
                EffectsManager.Spawn(EffectType.BasicExplosion, enemyPos);
                AudioManager.PlaySound(e.transform.position, SoundCollection.EnemyExplosion);
                break;
            // Dash kills use their own explosion prefab and play no sound here.
            case KillStreak.KilledBy.DASH:
                Instantiate(
                    PersistentSingleton<EffectsManager>.Instance.DashKillExplosion, 
                    enemyPos, 
                    Quaternion.identity
                );
                break;
            default:
                if (e.enemyType.Equals(EnemyManager.EnemyType.BIG_TANK)) {
                    EffectsManager.Spawn(EffectType.BasicExplosion, enemyPos);                       
                } else {
                    EffectsManager.Spawn(EffectType.BasicExplosion, enemyPos);                       
                }
                AudioManager.PlaySound(enemyPos, SoundCollection.EnemyExplosion);
                break;
        }
    }

    /// <summary>
    /// Explodes the enemy first, then reclassifies a kill made in the air after more than one jump
    /// as HOOP before StreakManager is notified.
    /// </summary>
    public virtual void EnemyDied(Enemy e) {
        Explode(e);

        if (player.isInTheAir && player.jumpCount > 1){
            e.hitBy = KillStreak.KilledBy.HOOP;
        }

        Singleton<StreakManager>.Instance.EnemyKillNotice(e.enemyType, e.hitBy, player.isInTheAir, e.killedBulletFireTime);
        // Values 0 to 99, so below 15 gives a 15 percent chance of a taunt while none is active.
        int showBubbleChance    = UnityEngine.Random.Range(0, 100);

        if (showedTaunt == false && showBubbleChance < 15)
        {
            // Further taunts are blocked for the next 300 distance; Update clears the flag.
            nextTauntDistance = PlayerData.currentDistance + 300;
            showedTaunt = true;
            if (e.enemyType.Equals(EnemyManager.EnemyType.HELI) ||
               e.enemyType.Equals(EnemyManager.EnemyType.MOVING_HELI) ||
               e.enemyType.Equals(EnemyManager.EnemyType.MINER_HELI) ||
               e.enemyType.Equals(EnemyManager.EnemyType.HELI_BULDOGER) ||
               e.enemyType.Equals(EnemyManager.EnemyType.MINI_TANK))
            {
                ScreenManager.GetScreen<SpeechBubblesScreen>().DisplayBubble(e.transform);
            }
            else if(!PersistentSingleton<GameManager>.Instance.DisableSkwarki)
            {
                Instantiate(rubblePrefab, e.lastPosition, e.transform.rotation).transform.localScale = e.transform.localScale;
                ScreenManager.GetScreen<SpeechBubblesScreen>().DisplayBubble(e.transform);
            }
        }
        Singleton<PowerUpsManager>.Instance.objectsHitByMEGun.Remove(e);
        // Statistics, intel and achievements are counted only during GAME state.
        if (PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.GAME) {
            Singleton<Statistics>.Instance.enemiesKilledList[e.enemyType] += 1;
            Singleton<Statistics>.Instance.EnemiesKilled += 1;
            PersistentSingleton<PlayerData>.Instance.AddIntel(1, e.lastPosition);
            PlayerData.TotalStatistics.killedEnemiesTypes[e.enemyType] += 1;
            PersistentSingleton<Achievements>.Instance.Checkachievement(Achievements.AchievementType.DestroyHelis);
            PersistentSingleton<Achievements>.Instance.Checkachievement(Achievements.AchievementType.DestroyTanks);
            if (e.hitBy.Equals(KillStreak.KilledBy.GUNBLADE)) {
                PlayerData.TotalStatistics.gunbladeKills++;
                PersistentSingleton<Achievements>.Instance.Checkachievement(Achievements.AchievementType.Gunblade);
            }
        }
		enemies.Remove(e);
        // Every child collider moves to the DESTROYED_OBJECT layer before CleanKill(true).
        foreach (Collider2D c in e.GetComponentsInChildren<Collider2D>()) {
            c.gameObject.layer = LayerMask.NameToLayer("DESTROYED_OBJECT");
        }
        e.CleanKill(true);
		
    }

    public virtual void EnemyOutOfBounds(Enemy e) {
        // An enemy leaving bounds counts as a kill only when it was still in objectsHitByMEGun; it
        // gives no intel and no explosion.
        if (Singleton<PowerUpsManager>.Instance.objectsHitByMEGun.Remove(e)) {
            Singleton<Statistics>.Instance.enemiesKilledList[e.enemyType] += 1;
            Singleton<Statistics>.Instance.EnemiesKilled += 1;
            PlayerData.TotalStatistics.killedEnemiesTypes[e.enemyType] += 1;
            PersistentSingleton<Achievements>.Instance.Checkachievement(Achievements.AchievementType.DestroyHelis);
            PersistentSingleton<Achievements>.Instance.Checkachievement(Achievements.AchievementType.DestroyTanks);
        }
        enemies.Remove(e);
        e.CleanKill(false);
    }

    /// <summary>
    /// The coroutine runs on the singleton and shows the introduction only once Time.timeScale is
    /// back to at least 1.
    /// </summary>
    public void ShowEnemyIntroduction(Enemy enemy) {
        if (PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.GAME) {
            Singleton<EnemyManager>.Instance.StartCoroutine(Singleton<EnemyManager>.Instance.DelayShowEnemyInfo(enemy));
        }
    }

    private System.Collections.IEnumerator DelayShowEnemyInfo(Enemy enemy) {
        while (Time.timeScale < 1f) {
            yield return null;
        }
        ScreenManager.GetScreen<EnemyTutorialScreen>().ShowEnemyInfo(enemy);
    }
}
