// The host: registers layers, scene and prefabs, boots the game, then runs commands from standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Acts as a headless host. Start sets up the engine tables and boots the scene; then each
    /// input line is parsed by Run into engine steps, input events, UI method calls through Press
    /// and Arg, or a text dump from Show.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Reads commands until input ends or the game quits, and quits explicitly if input ended
        /// first.
        /// </summary>
        public static void Main()
        {
            // Save data goes to a fixed folder under the system temp path.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "tank-game-savedata");
            Start();
            string line;
            while (!Engine.Quitting && (line = System.Console.ReadLine()) != null) Run(line);
            if (!Engine.Quitting) Application.Quit();
        }

        // Unity's part before the first frame: layers, animator states, scene and prefab builders, boot.
        public static void Start()
        {
            // Entry i gets layer 8+i: GROUND 8, PLAYER 9, and so on through ITEMS 22. Layers must
            // exist before 351 and before any prefab calls Prefabs.Layer.
            for (int i = 0; i < Prefabs.Layers.Length; i++) LayerMask.Register(Prefabs.Layers[i], 8 + i);
            // Row[0] is paired with every later name; the ITEMS row, for example, turns off
            // ITEMS–ENEMY and ITEMS–ITEMS.
            foreach (var row in Prefabs.Ignored) foreach (var other in row.Skip(1)) Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer(row[0]), LayerMask.NameToLayer(other));
            Animator.DefineState("open", 0.25f, false);
            Animator.DefineState("opened", 1f, true);
            Animator.DefineState("closing", 0.25f, false);
            Animator.DefineState("closed", 1f, true);
            Animator.DefineTransition("open", null, "opened");
            Animator.DefineTransition(null, "close", "closing");
            Animator.DefineTransition("closing", null, "closed");
            // Each (time, name) pair attaches a named event at that time. The skip state fires the
            // same two events 3 seconds earlier: 0.2 and 0.8 instead of 3.2 and 3.8.
            Animator.DefineState("intro", 4.2f, false, (3.2f, "uiIntroRunCrossFade"), (3.8f, "uiIntroEnd"));
            Animator.DefineState("intro_skip", 1f, false, (0.2f, "uiIntroRunCrossFade"), (0.8f, "uiIntroEnd"));
            Animator.DefineState("intro_idle", 1f, true);
            Animator.DefineTransition("intro", null, "intro_idle");
            Animator.DefineTransition("intro", "skip", "intro_skip");
            Animator.DefineState("PowerUpFade", 1f, false);
            Animator.DefineTransition(null, "PowerUpFade", "PowerUpFade");
            // Builders are registered before Boot, so the scene and the Resources paths are
            // available when the game starts loading.
            Prefabs.Register();
            UnityEngine.SceneManagement.SceneManager.RegisterBuilder(Scene.Name, Scene.Build);
            Engine.Boot(Scene.Name);
        }

        // One command line; results and errors go to standard output.
        public static void Run(string line)
        {
            // Splits on spaces and drops empty entries, so repeated spaces do not shift arguments;
            // a line starting with # is a comment.
            var a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0 || a[0].StartsWith("#")) return;
            try
            {
                switch (a[0])
                {
                    case "frames": Engine.Frames(int.Parse(a[1])); break;
                    case "wait": Engine.Seconds(Num(a[1])); break;
                    case "press": Press(a[1], a.Length > 2 ? a[2] : null); break;
                    // Converts display pixels to game pixels. With a 1920-wide display and a
                    // 960-wide screen, x = 1000 becomes 500.
                    case "touch": Input.AddTouch(Num(a[1]) * Screen.width / Screen.currentResolution.width, Num(a[2]) * Screen.height / Screen.currentResolution.height, Enum.Parse<TouchPhase>(a[3], true)); break;   // the display's pixels in the game's resolution
                    case "key": Input.PressKey(Enum.Parse<KeyCode>(a[1], true)); break;
                    case "screen": Show(); break;
                    case "quit": Application.Quit(); break;
                    case "seed": UnityEngine.Random.InitState(int.Parse(a[1])); break;
                    default: System.Console.WriteLine("error: unknown command '" + a[0] + "'"); break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                // Only parse, missing-argument and argument errors are reported here; any other
                // exception leaves Run.
                System.Console.WriteLine("error: bad command '" + line.Trim() + "': " + e.Message);
            }
        }

        /// <summary>
        /// Invariant culture, so "0.5" parses the same under any system locale.
        /// </summary>
        static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        // What a UI button does: the public method of a component of that type on a screen or canvas, an active one first.
        static void Press(string target, string arg)
        {
            // Splits at the last dot: HUDScreen.Pause gives type HUDScreen and method Pause. With
            // no dot, the type is null and an error is printed.
            int dot = target.LastIndexOf('.');
            var type = dot < 0 ? null : typeof(GameManager).Assembly.GetTypes().FirstOrDefault(t => t.Name == target.Substring(0, dot) && typeof(Component).IsAssignableFrom(t));
            if (type == null) { System.Console.WriteLine("error: no component type '" + target + "'"); return; }
            string name = target.Substring(dot + 1);
            MethodInfo method = null;
            object[] args = null;
            // Candidates are public instance methods with that name and either no parameters or
            // one, matching whether an argument was given. The first whose parameter converts
            // wins; failed conversions try the next overload.
            foreach (var m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == name && m.GetParameters().Length == (arg == null ? 0 : 1)))
                try { args = arg == null ? new object[0] : new[] { Arg(m.GetParameters()[0].ParameterType, arg) }; method = m; break; }
                catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException) { }
            if (method == null) { System.Console.WriteLine("error: no method " + target + (arg == null ? "()" : "(" + arg + ")")); return; }
            // FindObjectsOfType results come before components collected from scene roots
            // including inactive children. Only components under a Canvas qualify, so an active
            // match is preferred.
            var target0 = UnityEngine.Object.FindObjectsOfType<Component>().Concat(Scene.Roots.Where(r => r != null).SelectMany(r => r.GetComponentsInChildren<Component>(true)))
                .FirstOrDefault(c => type.IsInstanceOfType(c) && c.GetComponentsInParent<Canvas>(true).Length > 0);
            if (target0 == null) { System.Console.WriteLine("error: no " + type.Name + " on a screen"); return; }
            // Exceptions thrown by the invoked method are unwrapped and logged, not reported as
            // command errors.
            try { method.Invoke(target0, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static object Arg(Type t, string s)
        {
            // Its range is set to the full float range before the value, so the parsed number is
            // not clamped.
            if (t == typeof(Slider))
            {
                var slider = Engine.Asset(() => new GameObject("Slider").AddComponent<Slider>());
                slider.minValue = float.MinValue; slider.maxValue = float.MaxValue; slider.value = Num(s);
                return slider;
            }
            if (t.IsEnum) return Enum.Parse(t, s, true);
            // Non-string arguments pass through a float. Convert.ChangeType rounds to even for
            // integer types, so "2.5" gives 2 and "3.5" gives 4.
            return t == typeof(string) ? s : Convert.ChangeType(Num(s), t, CultureInfo.InvariantCulture);
        }

        // The open screens and the texts showing on them (a text on a page that is only switched on shows with its open screen).
        static void Show()
        {
            // Only screens whose IsVisible is true are printed.
            foreach (var s in UnityEngine.Object.FindObjectsOfType<UIScreen>().Where(s => s.IsVisible))
            {
                System.Console.WriteLine("[" + s.name + "]");
                // A text is printed under s only when the closest visible UIScreen above it is s.
                // GetComponentsInParent starts at the graphic itself, so a nested visible screen's
                // texts print only under that screen. Newlines are printed as \n.
                foreach (var g in s.GetComponentsInChildren<Graphic>())
                {
                    string text = g is Text t ? t.text : g is TMPro.TMP_Text tmp ? tmp.text : null;
                    if (!string.IsNullOrEmpty(text) && g.GetComponentsInParent<UIScreen>().FirstOrDefault(p => p.IsVisible) == s) System.Console.WriteLine("[" + s.name + "] " + g.name + ": " + text.Replace("\n", "\\n"));
                }
                foreach (var c in s.GetComponentsInChildren<OldschoolCounter>()) System.Console.WriteLine("[" + s.name + "] " + c.name + ": " + (int)c.count);   // the rolling digits
                // Slider values are printed with two decimals, and only for sliders whose nearest
                // UIScreen is s.
                foreach (var c in s.GetComponentsInChildren<Slider>()) if (c.GetComponentInParent<UIScreen>() == s) System.Console.WriteLine("[" + s.name + "] " + c.name + ": " + c.value.ToString("0.00", CultureInfo.InvariantCulture));
                // Only images filled strictly between 0 and 1 are printed; empty and full images
                // are skipped.
                foreach (var c in s.GetComponentsInChildren<Image>()) if (c.fillAmount > 0f && c.fillAmount < 1f && c.GetComponentInParent<UIScreen>() == s) System.Console.WriteLine("[" + s.name + "] " + c.name + ": " + c.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));   // running timers
            }
            // What the camera shows: the resolution, the post-process profile, the film effect and the far background.
            var cam = CameraScript.Instance;
            // A missing profile or material prints as an empty name, since the null-conditional
            // gives null and string concatenation treats that as empty.
            System.Console.WriteLine("[Camera] " + Screen.width + "x" + Screen.height + ", " + cam.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().profile?.name
                + ", film effect " + (cam.FilmEffectObject.activeSelf ? "on" : "off") + ", background " + BackgroundGenerator.Instance.Layer0.material?.name);
            // Texts the screens place on the canvas itself (streak names).
            foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>())
                if (t.GetComponentInParent<UIScreen>() == null && t.GetComponentInParent<Canvas>() != null && !string.IsNullOrEmpty(t.text)) System.Console.WriteLine("[Canvas] " + t.name + ": " + t.text);
        }
    }
}
