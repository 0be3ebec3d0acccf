// The main scene: persistent managers, camera, canvas with every screen, scene singletons, the player tank and the ground.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using static Example.Prefabs;

namespace Example
{
    /// <summary>
    /// Builds the main scene in code: each top-level object goes into Roots, and the order of Build
    /// matters because later steps use objects made earlier.
    /// </summary>
    public static class Scene
    {
        public const string Name = "Main";
        /// <summary>
        /// Holds every top-level object made through Root. Build drops only destroyed entries
        /// (Unity's == null is true for them), so live ones stay and a second Build appends more.
        /// </summary>
        public static readonly List<GameObject> Roots = new List<GameObject>();
        /// <summary>
        /// UIScreen subclasses that Canvas gives no screen object of their own. GenericPopup and
        /// GenericContentScreen are made instead as PopupManager prefabs in Screen.
        /// </summary>
        static readonly HashSet<Type> parts = new HashSet<Type> { typeof(GenericPopup), typeof(GenericContentScreen), typeof(InfoPage), typeof(TankProgressPage), typeof(SkinInfoPage) };
        /// <summary>
        /// Only these exact types get the base screen as parentScreen. Subclasses of them are not
        /// matched, because the check is a HashSet lookup on GetType().
        /// </summary>
        static readonly HashSet<Type> subScreens = new HashSet<Type> { typeof(AchievementsScreen), typeof(BoostModeScreen), typeof(CustomizationScreen), typeof(PowerupsScreen),
            typeof(ScoresScreen), typeof(SummaryScreen), typeof(TankProgressScreen), typeof(TankpediaScreen), typeof(OverlaySubScreen) };

        /// <summary>
        /// Passes a null parent to Obj, so the result is top-level, and records it in Roots before
        /// returning it.
        /// </summary>
        static GameObject Root(string name, Action<GameObject> setup, params Type[] types) { var go = Obj(name, null, setup, types); Roots.Add(go); return go; }
        /// <summary>
        /// Names the root after T and puts T first in the component list. For example,
        /// Add&lt;Console&gt;(null, typeof(Canvas)) passes "Console" with [Console, Canvas]. It
        /// returns the T component.
        /// </summary>
        static T Add<T>(Action<GameObject> setup = null, params Type[] more) where T : Component =>
            Root(typeof(T).Name, setup, new[] { typeof(T) }.Concat(more).ToArray()).GetComponent<T>();

        /// <summary>
        /// Sets a non-public instance field by reflection. If the name is wrong, GetField returns
        /// null and the SetValue call throws.
        /// </summary>
        static void Field(object holder, string name, object value) =>
            holder.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(holder, value);

        /// <summary>
        /// The camera must exist before the ground and background generators, whose setups capture
        /// cam. Canvas and the managers come before Tank, and Roots keeps this order.
        /// </summary>
        public static void Build()
        {
            Roots.RemoveAll(r => r == null);
            Add<GameManager>(); Add<GameDataManager>(); Add<LevelManager>(); Add<PlayerData>();
            Add<GlobalSettings>(go =>
            {
                // These GlobalSettings fields are private, so they can only be set through Field.
                // The booster starts with a one-item list holding FORCE_FIELD and bonus HP
                // switched on.
                Field(go.GetComponent<GlobalSettings>(), "boosterPowerupsOnStart", new List<PowerUpData.PowerUpType> { PowerUpData.PowerUpType.FORCE_FIELD });
                Field(go.GetComponent<GlobalSettings>(), "boosterBonusHP", true);
            }); Add<Console>(null, typeof(Canvas));   // the debug console: its own canvas, kept across scene loads
            Add<ResourcesManager>(go => Resource(go.GetComponent<ResourcesManager>())); Add<AudioManager>(go => Audio(go.GetComponent<AudioManager>()));
            Add<EffectsManager>(go => Effects(go.GetComponent<EffectsManager>())); Add<IAPManager>(); Add<SocialManager>();
            Add<TransitionManager>(go => Each(go.GetComponent<TransitionManager>(), Fx)); Add<Achievements>();

            // Add puts CameraScript first, then the camera, post-processing and three image-effect
            // components listed after the setup.
            var cam = Add<CameraScript>(go =>
            {
                // The MainCamera tag is what Unity's Camera.main looks for.
                go.tag = "MainCamera";
                go.transform.position = new Vector3(2f, 4f, -10f);
                // orthographicSize is half the view height, so an orthographic view here is 12
                // units tall.
                go.GetComponent<Camera>().orthographicSize = 6f;
                go.GetComponent<CameraScript>().TransitionImageEffect = go.GetComponent<TransitionImageEffect>();
                go.GetComponent<CameraScript>().PostProcessProfileLow = Blank<PostProcessingProfile>("PostProcessProfileLow");
                go.GetComponent<CameraScript>().PostProcessProfileHigh = Blank<PostProcessingProfile>("PostProcessProfileHigh");
            }, typeof(Camera), typeof(PostProcessingBehaviour), typeof(TransitionImageEffect), typeof(PoisonImageEffect), typeof(ColorizationImageEffect));
            // This runs after Add returns, so it acts on the three effect components after the
            // setup above has wired TransitionImageEffect.
            Fill.Blanks(cam.GetComponent<TransitionImageEffect>()); Fill.Blanks(cam.GetComponent<PoisonImageEffect>()); Fill.Blanks(cam.GetComponent<ColorizationImageEffect>());

            Canvas();
            Add<InputManager>(); Add<TankInputManager>(); Add<EnemyManager>(); Add<ObjectPoolManager>(); Add<PowerUpsManager>(); Add<ProjectileManager>();
            Add<Statistics>(); Add<StreakManager>(); Add<WorldSpacePopupManager>(); Add<InteractablesManager>();
            Tank();
            // The starting tile is made under the generator's transform. The menu tile is given as
            // a factory that Engine.Asset calls, with no parent.
            Add<GroundGenerator>(go =>
            {
                var g = go.GetComponent<GroundGenerator>();
                g.cameraTransform = cam.transform;
                g.startingTile = Tile("StartingTile", go.transform).gameObject;
                Fill.Blanks(g.startingTile.GetComponent<GroundTile>());
                g.MenuTilePrefab = Engine.Asset(() => Tile("MenuTile", null).gameObject);
            });
            // BackgroundGenerator.CameraX only falls back to CameraScript.Instance when this field
            // is null.
            Add<BackgroundGenerator>(go => go.GetComponent<BackgroundGenerator>().cameraTransform = cam.transform);
        }

        // The canvas: ScreenManager lists one object per screen class (not PopupManager: its dialogs are built while it stays active); sub-pages sit under a plain BaseScreen.
        static void Canvas()
        {
            // The screen manager's object also carries the Canvas that every screen is parented
            // under.
            var canvas = Add<ScreenManager>(null, typeof(Canvas));
            // IsSubclassOf also matches indirect subclasses. Sorting by name makes the screen
            // list, and the screens array built from it, the same on every build.
            var list = typeof(UIScreen).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(UIScreen)) && !parts.Contains(t)).OrderBy(t => t.Name)
                .Select(t => Screen(t, canvas.transform)).ToList();
            // First throws if no object is exactly of type BaseScreen. A subclass of BaseScreen
            // would not match.
            var baseScreen = (BaseScreen)list.First(s => s.GetType() == typeof(BaseScreen));
            baseScreen.AutoHideChildren = true;
            baseScreen.summaryButton = Obj("summaryButton", baseScreen.transform, null, typeof(Button));
            foreach (var s in list) if (subScreens.Contains(s.GetType())) s.parentScreen = baseScreen;
            canvas.screens = list.Where(s => !(s is PopupManager)).ToArray();
        }

        /// <summary>
        /// Every screen object gets a RectTransform, an Animator and its own type t. The setup then
        /// adds parts by type, and the t component is returned as a UIScreen.
        /// </summary>
        static UIScreen Screen(Type t, Transform canvas) => (UIScreen)Obj(t.Name, canvas, go =>
        {
            // IntroScreen alone enters at "intro"; every other screen enters at "open".
            go.GetComponent<Animator>().entryState = t == typeof(IntroScreen) ? "intro" : "open";
            var s = (UIScreen)go.GetComponent(t);
            // Both of these types are also in subScreens. So they hang under the base screen yet
            // are the only two flagged to ignore its AutoHideChildren.
            s.ignoreAutoHideChildren = t == typeof(OverlaySubScreen) || t == typeof(SummaryScreen);
            if (s is AchievementsScreen || s is TankpediaScreen) Obj("Grid", go.transform, null, typeof(GridLayoutGroup));
            if (s is HUDScreen hud)   // the checkpoint bar holds its slider and label; the endless marker shows its sign
            {
                hud.sliderParent = Obj("sliderParent", go.transform, null);
                hud.checkpointSlider = Obj("checkpointSlider", hud.sliderParent.transform, null, typeof(Slider)).GetComponent<Slider>();
                hud.checkpointText = Obj("checkpointText", hud.sliderParent.transform, null, typeof(Text)).GetComponent<Text>();
                hud.endlessStateObject = Obj("endlessStateObject", go.transform, e => Obj("endlessText", e.transform, t => t.GetComponent<Text>().text = "\u221e", typeof(Text)));
                hud.PowerUpIconPrefab = Asset<Image>("PowerUpIcon", null, typeof(Animator));
            }
            if (s is NotifierScreen ns)   // the new power-up notice: its icon sits in the info container
            {
                ns.powerupInfoContainer = Obj("powerupInfoContainer", go.transform, null);
                ns.powerupIcon = Obj("powerupIcon", ns.powerupInfoContainer.transform, null, typeof(Image));
            }
            if (s is SpeechBubblesScreen sb) sb.speechBubblePrefab = Asset("SpeechBubble", b => Obj("Text", b.transform, null, typeof(Text)), typeof(RectTransform));
            if (s is StreakScreen st) st.streak = Asset("Streak", k => Obj("Text", k.transform, null, typeof(Text), typeof(Animator)));
            if (s is AchievementsScreen a) a.medalPrefab = Asset("medal", null, typeof(AchievementIcon));
            if (s is MenuScreen m) m.SimplifiedMapPanel = Map(go.transform, "SimplifiedMapPanel", typeof(SimplifiedMapPanel)).GetComponent<SimplifiedMapPanel>();
            // Makes one MapPanel for each Level from Industrial up to but not including COUNT. The
            // enum name is appended, so the first panel is "MapPanelIndustrial".
            if (s is SummaryScreen su)
                for (var l = Level.Industrial; l < Level.COUNT; l++) su.MapPanels.Add(Map(go.transform, "MapPanel" + l, typeof(MapPanel), l).GetComponent<MapPanel>());
            if (s is OptionsScreen o)
            {
                // Each listener passes the slider itself to the options handler, not the new
                // value.
                o.bgmSlider = Volume(go.transform, "bgmSlider", o.OnSlider_MusicVolume);
                o.sfxSlider = Volume(go.transform, "sfxSlider", o.OnSlider_EffectsVolume);
                o.ambientSlider = Volume(go.transform, "ambientSlider", o.OnSlider_AmbientVolume);
                // The video options start inactive and are registered as a content element of the
                // options page.
                var video = Obj("VideoOptions", go.transform, v => v.SetActive(false));
                o.contentElements.Add(video);
                Fill.Blanks(video.AddComponent<VideoOptionsContent>());
            }
            if (s is PopupManager pm)
            {
                // A single button prefab is made once and shared as buttonPrefab by the popup
                // prefab.
                var button = Asset<Button>("Button", b => Obj("Text", b.transform, null, typeof(Text)));
                pm.popupPrefab = Asset<GenericPopup>("GenericPopup", p => p.GetComponent<GenericPopup>().buttonPrefab = button, typeof(Animator));
                pm.genericContentPrefab = Asset<GenericContentScreen>("GenericContentScreen", null, typeof(Animator));
            }
        }, typeof(RectTransform), typeof(Animator), t).GetComponent(t);

        // A 0..100 volume slider bound to its handler, as the options page binds it.
        static Slider Volume(Transform parent, string name, Action<Slider> handler)
        {
            var slider = Obj(name, parent, null, typeof(Slider)).GetComponent<Slider>();
            // minValue keeps Slider's default of 0, so with whole numbers the slider steps through
            // 0, 1, ... 100.
            slider.maxValue = 100f; slider.wholeNumbers = true;
            // The lambda ignores the float it receives and reads the captured slider instead.
            slider.onValueChanged.AddListener(_ => handler(slider));
            return slider;
        }

        // A level map: a checkpoint marker per checkpoint and a road of four dots between neighbours.
        static GameObject Map(Transform parent, string name, Type panel, Level level = Level.Industrial) => Obj(name, parent, go =>
        {
            // Only a panel component that is a MapPanel receives the level. The SimplifiedMapPanel
            // call leaves it at the Industrial default.
            if (go.GetComponent(panel) is MapPanel mp) mp.Level = level;
            // Six checkpoints numbered 0..5 and five roads numbered 0..4. Road k carries index k,
            // between checkpoint k and checkpoint k+1.
            for (int i = 0; i < 6; i++)
            {
                // The closures capture this per-pass copy rather than i, which is one variable
                // shared by the whole loop. So each closure keeps its own index whenever Obj runs
                // it.
                int k = i;
                Obj("Checkpoint" + k, go.transform, c => c.GetComponent<MapCheckpoint>().CheckpointIndex = k, typeof(MapCheckpoint));
                if (k < 5) Obj("Road" + k, go.transform, r =>
                {
                    r.GetComponent<MapRoad>().CheckpointIndex = k;
                    for (int d = 0; d < 4; d++) Obj("Dot" + d, r.transform, null, typeof(Image));
                }, typeof(MultiObjectProgress), typeof(MapRoad));
            }
        }, panel);

        // The player tank: body, chassis trigger, three wheels (HingeJoint2D tagged Wheel), barrel, rider seat, effect anchors, balloons.
        static void Tank()
        {
            // The tank is a top-level root with its Rigidbody2D, hull BoxCollider2D and PlayerTank
            // component.
            Root("PlayerTank", go =>
            {
                go.tag = "Player";
                Layer(go, "PLAYER");
                go.transform.position = new Vector3(0f, 6f, 0f);
                var body = go.GetComponent<Rigidbody2D>();
                body.mass = 500f;   // heavy: the shot's recoil (PlayerTank.Recoil, 5000 N) slows it by 2 m/s for a step
                go.GetComponent<BoxCollider2D>().size = new Vector2(3f, 1.2f);
                go.GetComponent<BoxCollider2D>().isTrigger = true;   // the hull senses side hits (PlayerTank.OnTriggerEnter2D); the wheels carry the tank
                var tank = go.GetComponent<PlayerTank>();
                Obj("Chassis", go.transform, c =>   // the underside between the wheels: what lands on an enemy
                {
                    Layer(c, "PLAYER");
                    c.GetComponent<BoxCollider2D>().isTrigger = true;
                    c.GetComponent<BoxCollider2D>().offset = new Vector2(0f, -1f);
                    c.GetComponent<BoxCollider2D>().size = new Vector2(2.4f, 0.6f);
                }, typeof(BoxCollider2D), typeof(Chassis));
                var wheels = Obj("Wheels", go.transform, null).transform;
                // With i = 0, 1, 2, the local x is -1 + i, giving wheels at x = -1, 0 and 1, all
                // at y = -0.9 below the hull.
                for (int i = 0; i < 3; i++)
                    Obj("Wheel" + i, wheels, w =>
                    {
                        w.tag = "Wheel";
                        Layer(w, "PLAYER");
                        w.transform.localPosition = new Vector3(-1f + i, -0.9f, 0f);
                        // Each wheel's hinge is connected to the hull body made on the root.
                        w.GetComponent<HingeJoint2D>().connectedBody = body;
                    }, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(HingeJoint2D), typeof(PlayerWheel), typeof(CollisionInfo));
                // The barrel sits under a turret offset up and forward from the hull's centre.
                var turret = Obj("Turret", go.transform, t => t.transform.localPosition = new Vector3(0.3f, 0.7f, 0f)).transform;
                tank.barrelObject = Obj("Barrel", turret, null, typeof(Barrel)).GetComponent<Barrel>();
                // The seat's own Rigidbody2D is fixed to the hull by a FixedJoint2D. PlayerTank
                // gets that rigidbody as riderParentRigidbody.
                tank.riderParentRigidbody = Obj("RiderSeat", go.transform, r => r.GetComponent<FixedJoint2D>().connectedBody = body,
                    typeof(Rigidbody2D), typeof(FixedJoint2D)).GetComponent<Rigidbody2D>();
                tank.doubleJumpCaterpillar = Obj("doubleJumpCaterpillar", go.transform, null, typeof(SkinnedMeshRenderer)).transform;
                tank.caterpillar = Obj("caterpillar", go.transform, null, typeof(SkinnedMeshRenderer)).transform;
                Obj("Balloons", go.transform, b =>
                {
                    var balloons = b.GetComponent<Balloons>();
                    // Balloons start disabled. They get the tank's transform and a balloon prefab
                    // with a renderer, a line, a body and a distance joint.
                    balloons.enabled = false;
                    balloons.playerTransform = go.transform;
                    balloons.balloonPrefab = Asset("Balloon", null, typeof(SpriteRenderer), typeof(LineRenderer), typeof(Rigidbody2D), typeof(DistanceJoint2D));
                }, typeof(Balloons));
            }, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(PlayerTank));
        }
    }
}
