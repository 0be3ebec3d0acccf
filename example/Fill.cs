// Blank placeholders for a component's unset art/text/part fields, as a scene's hierarchy would hold them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Fill
    {
        /// <summary>
        /// DeclaredOnly makes GetFields return only the fields a type declares itself, so the
        /// BaseType walk in Blanks visits each inherited field exactly once. Make strips this flag
        /// again for its constructor lookup.
        /// </summary>
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Maps a base field type to a component AddComponent can create. For example, a Graphic
        /// field gets an Image and a Renderer field gets a MeshRenderer. Make applies this map
        /// before its abstract check, so an abstract type missing from the map leaves the field
        /// null.
        /// </summary>
        static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>
        {
            [typeof(Renderer)] = typeof(MeshRenderer), [typeof(Collider2D)] = typeof(BoxCollider2D), [typeof(Graphic)] = typeof(Image),
            [typeof(TMPro.TMP_Text)] = typeof(TMPro.TextMeshProUGUI), [typeof(Selectable)] = typeof(Button), [typeof(Joint2D)] = typeof(HingeJoint2D),
        };
        // Fields the game sets itself or expects null; prefab fields not named *prefab*; sizes of part arrays/lists.
        static readonly HashSet<string> keepNull = new HashSet<string> { "UIScreen.parentScreen", "EnemyManager.enemyParent", "EnemyManager.cameraTransform",
            "ProjectileManager.PoolParent", "PlayerTank.doubleJumpFx", "Barrel.RigidBody" };
        /// <summary>
        /// Keys in the same TypeName.fieldName form as keepNull; these fields are built as prefabs
        /// even though their names lack "prefab".
        /// </summary>
        static readonly HashSet<string> prefabs = new HashSet<string> { "CustomizationScreen.skinSelector", "PowerupsScreen.powerupSelector",
            "TankProgressScreen.TankProjectSelector", "StreakScreen.streak" };
        /// <summary>
        /// Element counts for array or list fields. Blanks uses one only when the field's key is
        /// listed here and its value is null or empty; for example, ScoresScreen.BottomTabs gets
        /// (int)Level.COUNT elements.
        /// </summary>
        static readonly Dictionary<string, int> counts = new Dictionary<string, int> { ["HUDScreen.powerupTimers"] = PlayerData.maxPowerUpsCount,
            ["TankProgressPage.PowerupSlots"] = 7, ["PowerupsScreen.infoPages"] = 2, ["TankpediaScreen.InfoPages"] = 2, ["EnemyShootingTank.bulletSpawners"] = 2,
            ["ScoresScreen.TopTabs"] = 2, ["ScoresScreen.BottomTabs"] = (int)Level.COUNT, ["ScoresScreen.SocialServicesImages"] = 1 };

        // Texts the scene held: a state object or NGTextReplacer field gets a Text whose replacer has these entries ('|' between entries).
        static readonly Dictionary<string, string> texts = new Dictionary<string, string>
        {
            ["MenuScreen.LevelLockedParent"] = "{lbl_menu_level_locked}", ["MenuScreen.LevelComingSoonParent"] = "{lbl_menu_level_coming_soon}",
            ["MenuScreen.LevelUnlockingParent"] = "{lbl_menu_level_unlocking}", ["TankProjectSelector.StatusLockedParent"] = "{lbl_research_locked}",
            ["TankProjectSelector.StatusResearchingParent"] = "{lbl_research_in_progress}", ["TankProjectSelector.StatusCompletedParent"] = "{lbl_research_completed}",
            ["ProjectCard.LockedParent"] = "{lbl_research_locked}", ["ProjectCard.ProgressParent"] = "{lbl_research_in_progress}",
            ["SkinInfoPage.unlockContainer"] = "{lbl_rider_unlock}", ["SkinInfoPage.selectContainer"] = "{lbl_rider_select}", ["SkinInfoPage.selectedContainer"] = "{lbl_rider_selected}",
            ["BoostModeScreen.BoostAlreadyActiveState"] = "{lbl_boost_cooldown}", ["BoostModeScreen.BoostModeActivatedDialog"] = "{lbl_boost_activated}",
            ["BoostModeScreen.PurchaseCompletedDialog"] = "{lbl_boost_purchase_completed}", ["BoostModeScreen.ActivationTimerTextReplacer"] = "{lbl_boost_activation_time}",
            ["BoostModeScreen.ActivatedTimeTextReplacer"] = "{lbl_boost_activated_time}", ["BoostModeScreen.PriceTextReplacer"] = "{0}|{lbl_boost_price_unavailable}",
            ["OptionsScreen.TutorialsOnOffReplacer"] = "{lbl_option_on}|{lbl_option_off}", ["ProcessingScreen.HeaderReplacer"] = "{lbl_processing_header}|{lbl_error_header}",
            ["ProcessingScreen.FooterReplacer"] = "{lbl_processing_footer}|{lbl_error_footer}",
            ["NotifierScreen.infoTextReplacer"] = "{lbl_notify_new_powerup}|{lbl_notify_level_unlocked}|{lbl_notify_intel_tutorial}|{lbl_notify_ad_tutorial}",
            ["SummaryScreen.nextPowerupStatusText"] = "{lbl_summary_next_powerup}", ["ContinueScreen.ReviveInfoText"] = "{lbl_continue_revive_info}",
            ["VideoOptionsContent.backgroundText"] = "{lbl_option_low}|{lbl_option_high}", ["VideoOptionsContent.postProcessText"] = "{lbl_option_low}|{lbl_option_high}",
            ["VideoOptionsContent.filmEffectText"] = "{lbl_option_off}|{lbl_option_on}", ["VideoOptionsContent.visualQualityText"] = "{lbl_option_low}|{lbl_option_high}",
        };

        /// <summary>
        /// Only global-namespace MonoBehaviours count as game scripts; Part fills these
        /// recursively, and engine or UI components are left as AddComponent made them.
        /// </summary>
        static bool IsGame(Type t) => t.Namespace == null && typeof(MonoBehaviour).IsAssignableFrom(t);
        /// <summary>
        /// Field types Blanks never creates: PlayerTank, CameraScript, any ScriptableObject and any
        /// singleton. Fields of these types stay null.
        /// </summary>
        static bool Skip(Type t) => t == typeof(PlayerTank) || t == typeof(CameraScript) || typeof(ScriptableObject).IsAssignableFrom(t) || IsSingleton(t);
        /// <summary>
        /// Walks the whole base chain. For a class deriving from a generic base whose name contains
        /// "Singleton", the match is found at that base.
        /// </summary>
        static bool IsSingleton(Type t) { for (; t != null; t = t.BaseType) if (t.IsGenericType && t.Name.Contains("Singleton")) return true; return false; }

        // Fills every null serialized engine-object field (not [HideInInspector]) of a game component; prefab fields (or all, asPrefabs) get prefabs.
        public static T Blanks<T>(T c, int depth = 0, bool asPrefabs = false) where T : Component
        {
            // The walk stops at the first base outside the global namespace, so fields of
            // MonoBehaviour and other engine bases are never touched.
            for (var t = c.GetType(); t != null && t.Namespace == null; t = t.BaseType)
                foreach (var f in t.GetFields(All))
                {
                    // The key uses the declaring type t, not c.GetType(). A key naming a base
                    // class therefore also matches that field on every subclass.
                    string key = t.Name + "." + f.Name;
                    // Mirrors Unity's serialization rule: the field must be public or carry
                    // [SerializeField], and must not be [HideInInspector] or [NonSerialized].
                    // keepNull entries are skipped as well.
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(HideInInspector)) || f.IsNotSerialized || keepNull.Contains(key)) continue;
                    // et is the array element type or the first generic argument (List<Transform>
                    // gives Transform); it is null for a plain field, which then takes the
                    // single-object branch.
                    Type ft = f.FieldType, et = ft.IsArray ? ft.GetElementType() : ft.IsGenericType ? ft.GetGenericArguments()[0] : null;
                    object v = f.GetValue(c);
                    // The name test ignores case, so fields such as bulletPrefab or PrefabRoot
                    // both count as prefab fields.
                    bool prefab = asPrefabs || prefabs.Contains(key) || f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
                    // A collection field not listed in counts falls to the else branch. There Make
                    // returns null for an array or list type, so the field is left unchanged.
                    if (et != null && counts.TryGetValue(key, out int n) && (v == null || ((ICollection)v).Count == 0))
                    {
                        // An array is created at length n and filled by index; a list comes from
                        // its parameterless constructor and is appended to.
                        var list = (IList)(ft.IsArray ? Array.CreateInstance(et, n) : Activator.CreateInstance(ft));
                        // Elements are named field name plus index, e.g. powerupTimers0,
                        // powerupTimers1. An element is null wherever Make refuses its type or
                        // depth.
                        for (int i = 0; i < n; i++) if (ft.IsArray) list[i] = Make(c.transform, f.Name + i, et, depth, prefab); else list.Add(Make(c.transform, f.Name + i, et, depth, prefab));
                        f.SetValue(c, list);
                    }
                    else if (!Skip(ft) && !(v is UnityEngine.Object o && o != null) && Make(c.transform, f.Name, ft, depth, prefab) is object made)
                    {
                        // Reached when Make produced something and the field held null or an
                        // object that Unity's overloaded equality treats as destroyed. Live
                        // references are never replaced.
                        f.SetValue(c, made);
                        // Make returns a GameObject for GameObject fields and a component
                        // (Transform included) otherwise; the label goes on that object's
                        // GameObject.
                        if (texts.TryGetValue(key, out string entries)) Label(made as GameObject ?? ((Component)made).gameObject, entries);
                    }
                }
            // Returns the same component so that Part can hand it straight back to Make.
            return c;
        }

        /// <summary>
        /// Adds a Text only when none exists and reuses an existing NGTextReplacer.
        /// "{lbl_option_on}|{lbl_option_off}" becomes two entries, and the entries are assigned
        /// before SwitchEntry(0) so the index refers into the new list.
        /// </summary>
        static void Label(GameObject go, string entries)
        {
            if (go.GetComponent<Text>() == null) go.AddComponent<Text>();
            var replacer = go.GetComponent<NGTextReplacer>() ?? go.AddComponent<NGTextReplacer>();
            replacer.entries = new List<string>(entries.Split('|'));
            replacer.SwitchEntry(0);
        }

        /// <summary>
        /// Has two paths. GameObject and component types become child objects or prefabs through
        /// Part. Any other UnityEngine.Object (a Material, for example) is constructed directly and
        /// named after the field; everything else yields null.
        /// </summary>
        static object Make(Transform parent, string name, Type t, int depth, bool prefab)
        {
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                t = concrete.TryGetValue(t, out var k) ? k : t;
                // Recursion bound. Blanks at depth d calls Make with d and Part fills children at
                // d+1, so Make at depth 5 returns null and parts nest at most five levels below
                // the filled component.
                if (t.IsAbstract || depth > 4) return null;
                // A prefab is built with no parent inside Engine.Asset; a scene part is parented
                // to the component's transform.
                return prefab ? Engine.Asset(() => Part(null, name, t, depth)) : Part(parent, name, t, depth);
            }
            // Rejects non-engine types (lists, strings, structs), abstract types, and types
            // without a parameterless constructor of any visibility.
            if (!typeof(UnityEngine.Object).IsAssignableFrom(t) || t.IsAbstract || t.GetConstructor(All & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) == null) return null;
            // The true argument lets Activator use a non-public parameterless constructor.
            var o = (UnityEngine.Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }

        // A child object named after the field, holding that component (filled in turn when it is a game script).
        public static object Part(Transform parent, string name, Type t, int depth = 0)
        {
            var go = new GameObject(name);
            // worldPositionStays is false, so the child keeps a zero local position under its
            // parent.
            if (parent != null) go.transform.SetParent(parent, false);
            // GameObject and Transform fields get the new object itself, with no component added,
            // since every GameObject already has its Transform.
            if (t == typeof(GameObject)) return go;
            if (typeof(Transform).IsAssignableFrom(t)) return go.transform;
            var c = go.AddComponent(t);
            // A kinematic body ignores gravity and forces, so a placeholder body does not fall
            // away from its parent.
            if (c is Rigidbody2D rb) rb.isKinematic = true;
            // Recursion into nested game scripts; depth+1 feeds the bound in Make.
            return IsGame(t) ? Blanks(c, depth + 1) : c;
        }
    }
}
