// Prefabs and assets: Resources paths and the prefab fields of the managers, each with the components its callers use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Builds every prefab and asset the game loads, through Obj, which creates a GameObject, runs
    /// a setup lambda and then lets Fill.Blanks complete the game scripts. Register pairs each
    /// Resources path with a builder function, and the manager methods assign fields on
    /// already-existing managers.
    /// </summary>
    public static class Prefabs
    {
        /// <summary>
        /// The order fixes the layer numbers: Program.Start registers entry i as layer 8+i, e.g.
        /// GROUND 8 and ITEMS 22. In each Ignored row, the first name is paired with every name
        /// after it.
        /// </summary>
        public static readonly string[] Layers = { "GROUND", "PLAYER", "ENEMY", "PLAYER_BULLET", "ENEMY_BULLET", "CHECKPOINT", "CEILING", "CEILING_COLLIDER",
            "ARMOR_FRONT", "ARMOR_TOP", "DESTROYED_OBJECT", "FORCE_FIELD", "GUN_BLADE", "MAGNETIC", "ITEMS" };
        // The project's layer collision matrix: pairs that never touch (shells pass their own side, pickups only meet the tank).
        public static readonly string[][] Ignored = { new[] { "PLAYER_BULLET", "PLAYER", "PLAYER_BULLET", "ITEMS" }, new[] { "ENEMY_BULLET", "ENEMY", "ENEMY_BULLET", "ITEMS" },
            new[] { "ITEMS", "ENEMY", "ITEMS" } };

        // A game object (a prefab when made inside Engine.Asset) with components; setup wires fields before the blanks fill the rest.
        public static GameObject Obj(string name, Transform parent, Action<GameObject> setup, params Type[] types)
        {
            // The components exist from construction, so setup can configure them. Blanks runs
            // after setup, so any field setup assigns is non-null and left alone.
            var go = new GameObject(name, types);
            if (parent != null) go.transform.SetParent(parent, false);
            setup?.Invoke(go);
            // Only global-namespace types are game scripts to fill; engine components such as
            // colliders are skipped.
            foreach (var t in types) if (t.Namespace == null) Fill.Blanks(go.GetComponent(t));
            return go;
        }
        public static GameObject Asset(string name, Action<GameObject> setup, params Type[] types) => Engine.Asset(() => Obj(name, null, setup, types));
        /// <summary>
        /// T is placed first in the type list, and GetComponent&lt;T&gt; returns the built T.
        /// </summary>
        public static T Asset<T>(string name, Action<GameObject> setup = null, params Type[] more) where T : Component =>
            Asset(name, setup, new[] { typeof(T) }.Concat(more).ToArray()).GetComponent<T>();
        public static void Layer(GameObject go, string layer) => go.layer = LayerMask.NameToLayer(layer);
        /// <summary>
        /// Sets the layer before the extra setup, so that setup can rely on it, or change it for
        /// the root.
        /// </summary>
        static Action<GameObject> OnLayer(string layer, Action<GameObject> then = null) => go => { Layer(go, layer); then?.Invoke(go); };

        /// <summary>
        /// Uses a parameterless constructor even when it is non-public, then names the object;
        /// Level uses it for blank materials and sprites.
        /// </summary>
        public static T Blank<T>(string name) where T : UnityEngine.Object { var o = (T)Activator.CreateInstance(typeof(T), true); o.name = name; return o; }
        /// <summary>
        /// A bare particle prefab, used for every effect field and for Rubble.
        /// </summary>
        public static GameObject Fx(string name) => Asset(name, null, typeof(ParticleSystem), typeof(ParticleSystemRenderer));

        // Every GameObject field of a holder that is still empty becomes a prefab from make(fieldName).
        public static void Each(Component holder, Func<string, GameObject> make)
        {
            // Public instance fields include inherited public ones. A field already holding a live
            // GameObject is skipped, so callers set their special cases before calling this.
            foreach (var f in holder.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.FieldType == typeof(GameObject) && f.GetValue(holder) as GameObject == null) f.SetValue(holder, make(f.Name));
        }

        // A ground tile: flat 20-unit top at the tile's height, collider on a GROUND child; points[0] and points[^3] are the top edge ends.
        public static GroundTile Tile(string name, Transform parent) => Obj(name, parent, go =>
        {
            // Only the collider child is on GROUND; the tile root keeps the default layer.
            var col = Obj("collider", go.transform, c => Layer(c, "GROUND"), typeof(PolygonCollider2D)).GetComponent<PolygonCollider2D>();
            // A 20×20 square whose top runs from x = -10 to 10 at y = 0. With four points,
            // points[^3] is points[1] = (10, 0).
            col.points = new[] { new Vector2(-10f, 0f), new Vector2(10f, 0f), new Vector2(10f, -20f), new Vector2(-10f, -20f) };
        }, typeof(GroundTile)).GetComponent<GroundTile>();

        /// <summary>
        /// The root carries the layer, a Rigidbody2D, a trigger circle and the given bullet script;
        /// Obj fills only that script.
        /// </summary>
        static GameObject Bullet(string name, Type type, string layer) => Asset(name, OnLayer(layer, go =>
        {
            // A 0.25 radius trigger reports overlaps instead of bouncing off.
            go.GetComponent<CircleCollider2D>().radius = 0.25f;
            go.GetComponent<CircleCollider2D>().isTrigger = true;
            Obj("trail", go.transform, null, typeof(TrailRenderer), typeof(ParticleSystem));   // the smoke its shooter scales
        }), typeof(Rigidbody2D), typeof(CircleCollider2D), type);

        /// <summary>
        /// Pickup adds only a BoxCollider2D and T. A Rigidbody2D is made kinematic only when one is
        /// present.
        /// </summary>
        static GameObject Pickup<T>(string name, string layer) => Asset(name, OnLayer(layer, go =>
        {
            go.GetComponent<Collider2D>().isTrigger = true;
            if (go.GetComponent<Rigidbody2D>() is Rigidbody2D rb) rb.isKinematic = true;
            // An offset of 3 with a height of 6 makes the box span 0 to 6 above the pivot.
            if (go.GetComponent<Checkpoint>() != null) { go.GetComponent<BoxCollider2D>().offset = new Vector2(0f, 3f); go.GetComponent<BoxCollider2D>().size = new Vector2(1f, 6f); }   // a gate the tank drives through
        }), typeof(BoxCollider2D), typeof(T));

        /// <summary>
        /// LaserLineRenderer is assigned first, so Each skips it. Every other empty GameObject
        /// field becomes a particle prefab named after the field.
        /// </summary>
        public static void Effects(EffectsManager fx)
        {
            fx.LaserLineRenderer = Asset("LaserLineRenderer", null, typeof(LineRenderer), typeof(LaserPart));
            Each(fx, Fx);
        }

        public static void Audio(AudioManager am)
        {
            // The template source is built with playOnAwake off, so it does not start playing on
            // its own.
            am.audioSourceBaseObject = Asset<AudioSource>("AudioSource", go => go.GetComponent<AudioSource>().playOnAwake = false);
            // Clips load from the Sounds folder of Resources by file name.
            Func<string, AudioClip> clip = n => UnityEngine.Resources.Load<AudioClip>("Sounds/" + n);
            am.mainThemeClip = clip("music_main_theme");
            am.AmbientClips = new List<AudioClip> { clip("ambient_wind_01") };
            am.EnemyExplosionClips = new List<AudioClip> { clip("enemy_explosion_01"), clip("enemy_explosion_02") };
            am.GunbladeHitClips = new List<AudioClip> { clip("gunblade_hit_01") };
        }

        public static void Resource(ResourcesManager rm)
        {
            rm.TrajectoryLine = Asset<LineRenderer>("TrajectoryLine");
            rm.WorldSpacePopupPrefab = Asset<WorldSpacePopup>("WorldSpacePopup");
            // Three tiles, LevelTile0 to LevelTile2, each built unparented as an asset.
            rm.LevelTiles = Enumerable.Range(0, 3).Select(i => Engine.Asset(() => Tile("LevelTile" + i, null).gameObject)).ToList();
            rm.tankRiders = new List<TankRider>();
            // The foreach variable is fresh in each iteration, so each rider's setup lambda sees
            // its own type.
            foreach (TankRider.Type type in new[] { TankRider.Type.DEFAULT, TankRider.Type.PANDA })
                rm.tankRiders.Add(Asset<TankRider>("Rider_" + type, go =>
                {
                    var r = go.GetComponent<TankRider>();
                    r.riderType = type;
                    Layer(go, "PLAYER");
                    // The rider and its body child both sit on PLAYER; the body is what
                    // mainRigidbody points at.
                    r.mainRigidbody = Obj("body", go.transform, b => Layer(b, "PLAYER"), typeof(Rigidbody2D), typeof(BoxCollider2D)).GetComponent<Rigidbody2D>();
                }));
            // All pickups use the CHECKPOINT layer. No Ignored row names it, so it collides with
            // every layer.
            rm.PowerupPickup = Pickup<PowerUp>("PowerupPickup", "CHECKPOINT");
            rm.Checkpoint = Pickup<Checkpoint>("Checkpoint", "CHECKPOINT").GetComponent<Checkpoint>();
            rm.FinishLine = Pickup<Checkpoint>("FinishLine", "CHECKPOINT").GetComponent<Checkpoint>();
            rm.FinishLine.IsFinishLine = true;   // the finish gate reaches the sky: a tank in the air still crosses it
            // This overrides the 1×6 gate from Pickup: size 60 with offset 30 spans 0 to 60.
            rm.FinishLine.GetComponent<BoxCollider2D>().size = new Vector2(1f, 60f); rm.FinishLine.GetComponent<BoxCollider2D>().offset = new Vector2(0f, 30f);
            rm.IntelParticle = Pickup<IntelParticle>("IntelParticle", "CHECKPOINT").GetComponent<IntelParticle>();
            rm.SmashAfterShock = Asset<AfterShock>("SmashAfterShock");
            rm.PowerupEndAnimation = Asset<PowerUpEndAnimation>("PowerupEndAnimation");
            rm.playerBullet = Bullet("playerBullet", typeof(PlayerTankBullet), "PLAYER_BULLET");
            rm.rapidFireBullet = Bullet("rapidFireBullet", typeof(PlayerTankBullet), "PLAYER_BULLET");
            rm.bigRapidFireBullet = Bullet("bigRapidFireBullet", typeof(PlayerTankBullet), "PLAYER_BULLET");
            rm.bigBullet1 = Bullet("bigBullet1", typeof(PlayerTankBullet), "PLAYER_BULLET");
            rm.bigBullet2 = Bullet("bigBullet2", typeof(PlayerTankBullet), "PLAYER_BULLET");
            rm.massEffectProjectile = Bullet("massEffectProjectile", typeof(MELaser), "PLAYER_BULLET");
            rm.playerBomb = Bullet("playerBomb", typeof(DropBomb), "PLAYER_BULLET");
            rm.enemyBullet = Bullet("enemyBullet", typeof(EnemyTankBullet), "ENEMY_BULLET");
            rm.enemyMissile = Bullet("enemyMissile", typeof(EnemyMissile), "ENEMY_BULLET");
            // The mine keeps a solid box, because its setup is only OnLayer, with no trigger.
            rm.mine = Asset("mine", OnLayer("ENEMY_BULLET"), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Mine));
            // Runs last, so every field assigned above is non-null and skipped; the remaining
            // serialized fields all become prefabs.
            Fill.Blanks(rm, asPrefabs: true);
        }

        // Enemy prefabs by Resources name (Enemy/Enemy<name>Obj) and the Enemy class each one carries.
        static readonly Dictionary<string, Type> enemies = new Dictionary<string, Type>
        {
            ["Tank"] = typeof(EnemyTank), ["LongnoseTank"] = typeof(EnemyTank), ["MiniTank"] = typeof(EnemyTank), ["BigTank"] = typeof(EnemyTank),
            ["Spikes"] = typeof(EnemyTank), ["Megahog"] = typeof(EnemyTank), ["JumpingTruck"] = typeof(EnemyJumpingTruck), ["MiniJumpingTruck"] = typeof(EnemyJumpingTruck),
            ["Buldoger"] = typeof(EnemyBuldozer), ["ShootingTank"] = typeof(EnemyShootingTank), ["MiniShootingTank"] = typeof(EnemyShootingTank),
            ["MissileTank"] = typeof(EnemyMissileTank), ["TeleportTank"] = typeof(EnemyTeleportTank), ["ADHDTank"] = typeof(EnemyADHDTank),
            ["MoleTank"] = typeof(EnemyMoleTank), ["PoisonTank"] = typeof(EnemyPoisonTank), ["Heli"] = typeof(EnemyHeli), ["HeliBuldoger"] = typeof(EnemyHeli),
            ["MovingHeli"] = typeof(EnemyMovingHeli), ["MinerHeli"] = typeof(EnemyMinerHeli),
        };

        // An enemy: ENEMY-layer body (helis and the teleporter hover), the parts its class uses; parts held by a joint move with the body.
        static GameObject Enemy(string name, Type cls) => Asset("Enemy" + name + "Obj", OnLayer("ENEMY", go =>
        {
            // cls comes from the enemies table and is always an Enemy subclass, so the cast holds
            // for every registered name.
            var e = (Enemy)go.GetComponent(cls);
            var body = e._tankRigidbody = go.GetComponent<Rigidbody2D>();
            // Mini matches MiniTank, MiniJumpingTruck and MiniShootingTank, giving a 1.6×1 box;
            // BigTank and Megahog get 4×3; every other enemy gets 3×2.
            bool mini = name.StartsWith("Mini"), big = name == "BigTank" || name == "Megahog";
            go.GetComponent<BoxCollider2D>().size = mini ? new Vector2(1.6f, 1f) : big ? new Vector2(4f, 3f) : new Vector2(3f, 2f);
            // The ADHD tank weighs 100 and all others weigh 10.
            body.mass = e is EnemyADHDTank ? 100f : 10f;
            // Gravity is off for Heli, HeliBuldoger, MovingHeli and MinerHeli, which all contain
            // "Heli", and for the teleport tank.
            body.gravityScale = name.Contains("Heli") || e is EnemyTeleportTank ? 0f : 1f;
            if (big) e.HP = 3f;
            // Only these two enemies get a tag, equal to their name.
            if (name == "Megahog" || name == "Spikes") go.tag = name;
            // An empty child with a local position and a z rotation in degrees. It has no
            // components, so nothing is filled; its Transform is returned.
            Func<string, float, float, float, Transform> part = (n, x, y, z) => Obj(n, go.transform, p => { p.transform.localPosition = new Vector3(x, y, 0f); p.transform.localRotation = Quaternion.Euler(0f, 0f, z); }).transform;
            // A child with its own body, a joint of the given type and a box. The joint's
            // connectedBody is the enemy's main body, which ties the child to it.
            Func<string, float, float, string, string, Type, GameObject> held = (n, x, y, layer, tag, joint) => Obj(n, go.transform, p =>
            {
                Layer(p, layer); p.tag = tag;
                p.transform.localPosition = new Vector3(x, y, 0f);
                ((Joint2D)p.GetComponent(joint)).connectedBody = body;
            }, typeof(Rigidbody2D), joint, typeof(BoxCollider2D));
            switch (e)
            {
                case EnemyHeli heli:
                    // The bomb hangs 1.6 below on a hinge and falls at twice normal gravity once
                    // released. EnemyBomb is added after Obj, so Blanks does not fill its fields.
                    var bomb = held("Bomb", 0f, -1.6f, "ENEMY_BULLET", null, typeof(HingeJoint2D));
                    bomb.GetComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
                    bomb.GetComponent<Rigidbody2D>().gravityScale = 2f;
                    bomb.AddComponent<EnemyBomb>();
                    heli.BombJoint = bomb.GetComponent<HingeJoint2D>();
                    // Only HeliBuldoger gets the blade: a collider 1.8 in front, tagged AirArmor,
                    // with no body or joint.
                    if (name == "HeliBuldoger") Obj("Blade", go.transform, b => { Layer(b, "ENEMY"); b.tag = "AirArmor"; b.transform.localPosition = new Vector3(-1.8f, 0f, 0f); }, typeof(BoxCollider2D));
                    break;
                case EnemyMinerHeli _: part("MineSpawner", 0f, -1.5f, 0f); break;
                case EnemyBuldozer bul:
                    // Both armor pieces use fixed joints: the front one at x = -1.8 and the top
                    // one at y = 1.3.
                    bul.frontArmorParent = held("FrontArmor", -1.8f, 0f, "ARMOR_FRONT", "Armor", typeof(FixedJoint2D)).transform;
                    bul.topArmorParent = held("TopArmor", 0f, 1.3f, "ARMOR_TOP", "Armor", typeof(FixedJoint2D)).transform;
                    bul.planeColliderTop = Obj("PlaneTop", go.transform, t => { Layer(t, "ARMOR_TOP"); t.transform.localPosition = new Vector3(0f, 1f, 0f); }, typeof(BoxCollider2D)).GetComponent<Collider2D>();
                    break;
                // Both spawners share position (-1, 1) and aim at 150° and 165°. Because the array
                // is set here with two elements, the counts entry for this field is not used.
                case EnemyShootingTank shooter: shooter.bulletSpawners = new[] { part("BulletSpawner0", -1f, 1f, 150f), part("BulletSpawner1", -1f, 1f, 165f) }; break;
                case EnemyTeleportTank tp:
                    tp.spawnTransform = part("SpawnPoint", -2f, 0f, 0f);
                    // Teleport tanks spawn these three enemy types from SpawnPoint, 2 units in
                    // front.
                    tp.spawnedEnemies = new List<EnemyManager.EnemyType> { EnemyManager.EnemyType.TANK, EnemyManager.EnemyType.MINI_TANK, EnemyManager.EnemyType.SHOOTING_TANK };
                    break;
                case EnemyMoleTank mole: mole.drillBody = held("Drill", -1.8f, 0f, "ENEMY", null, typeof(FixedJoint2D)).GetComponent<Rigidbody2D>(); break;
                // Wheels at x = -1 and x = 1, 0.9 below, on hinges; they are tagged Wheel and not
                // stored in any field.
                case EnemyPoisonTank _: for (int i = 0; i < 2; i++) held("Wheel" + i, -1f + 2f * i, -0.9f, "ENEMY", "Wheel", typeof(HingeJoint2D)); break;
            }
        }), typeof(Rigidbody2D), typeof(BoxCollider2D), cls);

        /// <summary>
        /// A LevelResources asset per level. Its materials and sprites are blanks named with the
        /// level prefix, e.g. Industrial_top for Level.Industrial.
        /// </summary>
        static LevelResources Level(Level level)
        {
            var r = ScriptableObject.CreateInstance<LevelResources>();
            r.name = level.ToString();
            r.Level = level;
            r.GroundTopMaterial = Blank<Material>(level + "_top");
            r.GroundTileMaterial = Blank<Material>(level + "_tile");
            r.Layer0Material = Blank<Material>(level + "_layer0");
            r.LQLayer0Material = Blank<Material>(level + "_layer0_lq");
            r.Layer1Sprite = Blank<Sprite>(level + "_layer1");
            r.BackgroundColor = new Color(0.5f, 0.7f, 0.9f);
            r.TileIndexes = new List<int> { 1, 2 };
            // One cloud and one bush prefab per level; DistanceBetween gives a range of 8 to 16
            // and 4 to 10 units.
            r.BackgroundElements = new List<BackgroundElement> { Asset<BackgroundElement>(level + "_cloud", go =>
                go.GetComponent<BackgroundElement>().DistanceBetween = new MinMax { Min = 8f, Max = 16f }, typeof(SpriteRenderer)) };
            r.ForegroundElements = new List<GroundDecorationElement> { Asset<GroundDecorationElement>(level + "_bush", go =>
                go.GetComponent<GroundDecorationElement>().DistanceBetween = new MinMax { Min = 4f, Max = 10f }, typeof(SpriteRenderer)) };
            r.StaticBackgroundObjects = new List<GameObject> { Asset(level + "_hills", null, typeof(SpriteRenderer)) };
            r.LQStaticBackgroundObjects = new List<GameObject> { Asset(level + "_hills_lq", null, typeof(SpriteRenderer)) };
            return r;
        }

        /// <summary>
        /// Pairs each Resources path with a builder function instead of a built object.
        /// </summary>
        public static void Register()
        {
            // The for variable is one variable shared by every closure, so level copies it.
            // Without the copy, every factory would see the final value, COUNT.
            for (var l = global::Level.Industrial; l < global::Level.COUNT; l++) { var level = l; UnityEngine.Resources.Register("LevelData/" + level, () => Level(level)); }
            // A kinematic trigger circle on PLAYER_BULLET, so Ignored keeps it from touching the
            // player.
            UnityEngine.Resources.Register("Explosion", () => Asset("Explosion", OnLayer("PLAYER_BULLET", go =>   // the player's blast: a growing trigger circle
            {
                go.GetComponent<Rigidbody2D>().isKinematic = true;
                go.GetComponent<CircleCollider2D>().isTrigger = true;
            }), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(MeshRenderer), typeof(ParticleSystem), typeof(Explosion)));
            UnityEngine.Resources.Register("BackGround/chests", () => Asset("chests", null, typeof(SpriteRenderer)));
            // The pole's trigger box is 1×3 with offset 1.5, so it spans 0 to 3 above the pole.
            UnityEngine.Resources.Register("BackGround/player_foto_frame", () => Asset("player_foto_frame", go => Obj("pole", go.transform, p =>
            {
                var box = p.GetComponent<BoxCollider2D>();
                box.isTrigger = true; box.size = new Vector2(1f, 3f); box.offset = new Vector2(0f, 1.5f);
                p.GetComponent<Rigidbody2D>().isKinematic = true;
            }, typeof(BoxCollider2D), typeof(ScorePole))));
            // Paths take the form Enemy/Enemy<name>Obj, e.g. Enemy/EnemyTankObj, matching the name
            // Enemy gives the prefab.
            foreach (var e in enemies) { var (n, cls) = (e.Key, e.Value); UnityEngine.Resources.Register("Enemy/Enemy" + n + "Obj", () => Enemy(n, cls)); }
            UnityEngine.Resources.Register("Enemy/Rubble", () => Fx("Rubble"));
        }
    }
}
