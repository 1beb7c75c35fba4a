// The host program: starts the game as Unity would and does the engine's part. It loads a scene (Scene.cs), runs
// frames, and carries out commands from the command line: a click calls the method that a scene's button, tap or the
// engine would call; then it prints the screen (the active panels, their texts and the gold).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Drives one run of the game from command-line arguments. Run resets the process-wide state,
    /// loads a scene through Scene and settles it for SettleFrames frames. It then carries out each
    /// command with Do, which runs a frame after each set, touch and click. Main prints Screen at
    /// the end and turns errors into the exit code.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The help text that -h or --help prints and that an unknown command's error carries; it
        /// lists the keywords that Split and Do know.
        /// </summary>
        public const string Usage =
            "dotnet run --project host -- [command ...]\n" +
            "  scene NAME              load a scene first (Main, the default; Logo; Utility; UtilityShapeBuilder; ShapePanelView)\n" +
            "  set Type.field VALUE    set an inspector value (before any other command: before the scene wakes)\n" +
            "  Type.Method [ARG ...]   a click: call the method on the scene's active object of that type (Type[N]: the N-th)\n" +
            "                          (a component argument: a scene object's name, or Type / Type[N] of one of its components)\n" +
            "  frames N                run N frames (30 a second)\n" +
            "  touch began|moved|ended X Y [X2 Y2]  one finger (or two) at screen point X Y, then a frame (held until ended)\n" +
            "  quiet                   no game log on stderr";

        /// <summary>Frames run after a scene loads, so its opening screen settles.</summary>
        public const int SettleFrames = 120;

        /// <summary>
        /// Returns 0 only when Run finished and StandIn.Errors is empty. A thrown error prints its
        /// message, then the screen as it stood, and returns 1.
        /// </summary>
        public static int Main(string[] args)
        {
            // Help is recognised only as the first argument; anywhere else, Split makes -h an
            // argument of the command before it.
            if (args.Length > 0 && (args[0] == "-h" || args[0] == "--help"))
            {
                Console.WriteLine(Usage);
                return 0;
            }
            try
            {
                Run(args);
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + ex.Message);
                Console.WriteLine(Screen());
                return 1;
            }
            Console.WriteLine(Screen());
            return StandIn.Errors.Count == 0 ? 0 : 1;
        }

        /// <summary>A new process: no objects, no singletons (GameManeger reads data and profile again).</summary>
        public static void NewProcess()
        {
            // Everything a fresh process would start without is cleared: StandIn is reset, the
            // sound counts that Screen uses to show only new sounds go back to zero, and each
            // direct Common.Singleton<> subclass in the game's assembly loses its instance, so no
            // singleton from an earlier run is reused.
            StandIn.Reset(0);
            s_oneShotsShown = s_atPointShown = 0;
            foreach (Type t in typeof(GameManeger).Assembly.GetTypes())
            {
                Type b = t.BaseType;
                if (b != null && b.IsGenericType && b.GetGenericTypeDefinition() == typeof(Common.Singleton<>))
                {
                    // instance is a private static field of each closed Singleton<T>, so it is
                    // found by name through reflection and set to null.
                    b.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                }
            }
            // The ad plug-in's shared object lives as long as the process: a new one starts with no handlers on it.
            foreach (FieldInfo f in typeof(GoogleMobileAds.Api.RewardBasedVideoAd).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
            {
                // Setting every delegate-typed instance field to null drops the event handlers
                // that an earlier run's objects added to RewardBasedVideoAd.Instance.
                f.SetValue(GoogleMobileAds.Api.RewardBasedVideoAd.Instance, null);
            }
            // When game code asks StandIn to load a scene, it gets a plain Scene.Load with no set
            // values; unlike the scene command, no settle frames run here.
            StandIn.SceneLoader = name =>
            {
                Scene.Load(name, new List<string[]>());
            };
        }

        /// <summary>Starts a new process with the commands, as the start command does.</summary>
        public static void Run(params string[] args)
        {
            // Only the leading commands are special: first an optional quiet, then an optional
            // scene, then the set commands that apply before the scene wakes. A quiet, scene or
            // set further on is carried out by Do instead.
            NewProcess();
            List<string[]> commands = Split(args);
            string scene = "Main";
            if (commands.Count > 0 && commands[0][0] == "quiet")
            {
                Debug.toConsole = false;
                commands.RemoveAt(0);
            }
            if (commands.Count > 0 && commands[0][0] == "scene")
            {
                scene = commands[0][1];
                commands.RemoveAt(0);
            }
            // Only the unbroken run of set commands right after scene counts as inspector values.
            // A set after any other command goes through Do, after the scene has woken, and is
            // followed by a frame.
            List<string[]> sets = commands.TakeWhile(c => c[0] == "set").ToList();
            Scene.Load(scene, sets);
            // The settle frames run even when no command follows, so the printed screen is the
            // scene after SettleFrames frames.
            StandIn.RunFrames(SettleFrames);
            foreach (string[] c in commands.Skip(sets.Count))
            {
                Do(c);
            }
        }

        /// <summary>
        /// Matches Type.Method or Type[N].Method. The type part is lazy and the method must be the
        /// last dotted word, so Game.MainApp.Start splits into type Game.MainApp and method Start,
        /// and Foo[2].Bar into type Foo, index 2, method Bar.
        /// </summary>
        static readonly Regex Click = new Regex(@"^([A-Za-z_][\w.]*?)(?:\[(\d+)\])?\.(\w+)$");

        /// <summary>Splits the arguments into commands: each starts with a keyword or Type.Method.</summary>
        public static List<string[]> Split(IEnumerable<string> args)
        {
            List<List<string>> commands = new List<List<string>>();
            foreach (string a in args)
            {
                // A new command starts at a keyword or at a Type.Method word; any other word is an
                // argument of the command before it. The set test keeps a set's key and value from
                // starting commands even when they look like Type.Method: after "set" alone the
                // next word is the key, and after "set key" it is the value. A later Type.Method
                // word starts a new command.
                bool starts = commands.Count == 0 || a == "frames" || a == "set" || a == "scene" || a == "touch" || a == "quiet"
                    || (Click.IsMatch(a) && !char.IsDigit(a[0]) && !(commands.Last()[0] == "set" && commands.Last().Count < 3));
                if (starts)
                {
                    commands.Add(new List<string> { a });
                }
                else
                {
                    commands.Last().Add(a);
                }
            }
            return commands.Select(c => c.ToArray()).ToList();
        }

        /// <summary>Carries out one command.</summary>
        public static void Do(params string[] c)
        {
            switch (c[0])
            {
                case "frames":
                    StandIn.RunFrames(int.Parse(c[1]));
                    return;
                case "quiet":
                    Debug.toConsole = false;
                    return;
                case "set":
                    // A set after the scene woke writes the value and then runs one frame, so the
                    // game can react before the next command.
                    Scene.Set(c[1], string.Join(" ", c.Skip(2)));
                    StandIn.RunFrame();
                    return;
                case "scene":
                    // Like the scene command at the start, but without set values: the old scene
                    // is destroyed and the new one settles for SettleFrames frames.
                    Scene.Load(c[1], new List<string[]>());
                    StandIn.RunFrames(SettleFrames);
                    return;
                case "touch":
                    // Phase names are matched ignoring case, so began, moved and ended map to
                    // TouchPhase.Began, Moved and Ended.
                    TouchPhase phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), c[1], true);
                    // Each X Y pair is one finger. A trailing odd word is ignored, because
                    // (c.Length - 2) / 2 rounds down; for example, five words give one finger.
                    Touch[] fingers = new Touch[(c.Length - 2) / 2];
                    for (int i = 0; i < fingers.Length; i++)
                    {
                        Vector2 at = new Vector2(float.Parse(c[2 + 2 * i], CultureInfo.InvariantCulture), float.Parse(c[3 + 2 * i], CultureInfo.InvariantCulture));
                        // deltaPosition is measured from the same finger's position in the last
                        // touch; with no earlier finger it is zero. Example: began at 100 150,
                        // then moved to 100 200, gives a delta of (0, 50).
                        Vector2 last = StandIn.touches.Length > i ? StandIn.touches[i].position : at;
                        fingers[i] = new Touch { phase = phase, position = at, deltaPosition = at - last };
                    }
                    StandIn.touches = fingers;
                    StandIn.RunFrame();
                    // After the frame, fingers that did not end stay down as Stationary at the
                    // same place with no delta, so later frames see them held. Ended clears every
                    // finger.
                    StandIn.touches = phase == TouchPhase.Ended ? new Touch[0]
                        : fingers.Select(f => new Touch { phase = TouchPhase.Stationary, position = f.position }).ToArray();
                    return;
            }
            Match m = Click.Match(c[0]);
            if (!m.Success)
            {
                throw new ArgumentException("Unknown command " + c[0] + "\n" + Usage);
            }
            // Without [N], the first active object of the type is used.
            int index = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0;
            Component target = Find(m.Groups[1].Value, index);
            Call(target, m.Groups[3].Value, c.Skip(1).ToArray());
            // A click is followed by one frame even when the called method threw, since Call logs
            // that exception instead of passing it on.
            StandIn.RunFrame();
        }

        /// <summary>The index-th active component of the type (by class name or full name), in creation order.</summary>
        public static Component Find(string typeName, int index)
        {
            // Counting is zero-based over active components only, so Type[1] is the second active
            // one. An index past the end throws and reports how many were found.
            List<Component> found = Active(typeName).ToList();
            if (index >= found.Count)
            {
                throw new ArgumentException("No active " + typeName + (index > 0 ? "[" + index + "]" : "") + " on the screen (" + found.Count + " found)");
            }
            return found[index];
        }

        /// <summary>
        /// Walks a snapshot of StandIn.Objects, so objects created during the walk are not visited.
        /// Objects that are inactive in the hierarchy, such as prefabs and hidden panels, are
        /// skipped.
        /// </summary>
        public static IEnumerable<Component> Active(string typeName)
        {
            foreach (GameObject go in StandIn.Objects.ToList())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.GetComponents<Component>())
                {
                    if (IsA(c, typeName))
                    {
                        yield return c;
                    }
                }
            }
        }

        /// <summary>A command names a type by its class name or full name.</summary>
        public static bool IsA(Component c, string typeName)
        {
            // Matching is exact and case-sensitive, and only the component's own class counts; a
            // base class's name never matches a subclass's component.
            return c.GetType().Name == typeName || c.GetType().FullName == typeName;
        }

        /// <summary>Calls the method with the arguments converted to its parameters; a missing PointerEventData is a new one.</summary>
        public static object Call(Component target, string method, string[] args)
        {
            // Overloads are tried in the order reflection returns them. The first one whose
            // parameters take every argument is invoked; a failed conversion just moves on to the
            // next overload.
            foreach (MethodInfo mi in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(x => x.Name == method))
            {
                ParameterInfo[] ps = mi.GetParameters();
                object[] values = new object[ps.Length];
                int used = 0;
                bool ok = true;
                for (int i = 0; i < ps.Length && ok; i++)
                {
                    // A PointerEventData parameter gets a new empty event, but only once the
                    // arguments are used up. This lets a pointer handler be clicked with no
                    // arguments at all.
                    if (ps[i].ParameterType == typeof(PointerEventData) && used >= args.Length)
                    {
                        values[i] = new PointerEventData();
                    }
                    else if (used < args.Length)
                    {
                        ok = Convert(args[used++], ps[i].ParameterType, out values[i]);
                    }
                    else if (ps[i].HasDefaultValue)
                    {
                        // Once the arguments run out, parameters with defaults take their default;
                        // any other parameter left without an argument rejects the overload.
                        values[i] = ps[i].DefaultValue;
                    }
                    else
                    {
                        ok = false;
                    }
                }
                // used == args.Length also rejects an overload that would leave arguments unused,
                // e.g. a one-parameter method when two words were given.
                if (ok && used == args.Length)
                {
                    try
                    {
                        return mi.Invoke(target, values);
                    }
                    catch (TargetInvocationException ex)
                    {
                        // An exception thrown inside the game method is handed to
                        // StandIn.LogException rather than ending the run, so the remaining
                        // commands still run.
                        StandIn.LogException(ex.InnerException);
                        return null;
                    }
                }
            }
            // Reached when no overload accepts the arguments, including when the type has no
            // method of that name.
            throw new ArgumentException("No method " + target.GetType().Name + "." + method + " that takes (" + string.Join(", ", args) + ")");
        }

        /// <summary>
        /// Turns one command word into a value of the given type, and returns false on a format or
        /// argument error so that Call can try another overload. Enums ignore case, and numbers use
        /// the invariant culture (0.5, not 0,5). A LayerMask is its integer bit mask, a Component
        /// is a scene object found by Thing, and a Vector3 is written x,y,z without spaces, e.g.
        /// 0,0,4.
        /// </summary>
        public static bool Convert(string text, Type type, out object value)
        {
            value = null;
            try
            {
                if (type == typeof(string))
                {
                    value = text;
                }
                else if (type.IsEnum)
                {
                    value = Enum.Parse(type, text, true);
                }
                else if (type == typeof(bool))
                {
                    value = bool.Parse(text);
                }
                else if (type.IsPrimitive)
                {
                    value = System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                }
                else if (type == typeof(LayerMask))
                {
                    value = (LayerMask)int.Parse(text);
                }
                else if (typeof(Component).IsAssignableFrom(type))
                {
                    // An unknown name or type makes Find inside Thing throw an ArgumentException,
                    // which is caught below as a failed conversion. An object without a component
                    // of that type gives null, which also returns false.
                    value = Thing(text).GetComponent(type);
                    return value != null;
                }
                else if (type == typeof(Vector3))
                {
                    float[] v = text.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                    value = new Vector3(v[0], v[1], v[2]);
                }
                else
                {
                    return false;
                }
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>A scene object named in a command: an object's name (an active one first: before the scene wakes, none
        /// is), or the object of Type (Type[N]: the N-th).</summary>
        static GameObject Thing(string text)
        {
            // Among objects of that name, active ones sort first (false orders before true).
            // Before the scene wakes, when none is active, an inactive one is still found. The
            // text is read as Type or Type[N] only when no object has that name.
            GameObject named = StandIn.Objects.Where(go => go.name == text).OrderBy(go => !go.activeInHierarchy).FirstOrDefault();
            Match m = Regex.Match(text, @"^(\w+)(?:\[(\d+)\])?$");
            return named ?? Find(m.Groups[1].Value, m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0).gameObject;
        }

        /// <summary>The sounds played so far that a screen has shown.</summary>
        static int s_oneShotsShown, s_atPointShown;

        /// <summary>The screen: each active panel with the texts and values it shows; the frame rate; the gold; the music
        /// and the sounds played since the last screen; what went wrong.</summary>
        public static string Screen()
        {
            StringBuilder sb = new StringBuilder();
            // The header shows the scene name, the frame count and the game time in seconds to one
            // decimal, written with the invariant culture.
            sb.AppendLine("== " + Scene.Name + ", frame " + Time.frameCount + ", " + Time.time.ToString("F1", CultureInfo.InvariantCulture) + " s ==");
            // Each active object that holds a panel component gets its own heading, nested panels
            // included. Show stops at panels below the top one, so each widget is listed only
            // under its nearest panel's heading.
            foreach (GameObject go in StandIn.Objects.Where(g => g.activeInHierarchy && IsPanel(g)).ToList())
            {
                sb.AppendLine(go.GetComponents<MonoBehaviour>().First(IsPanel).GetType().Name + " '" + go.name + "'");
                Show(go, sb, true);
            }
            // The singleton is read from its static field. With no GameManeger, or no profile, the
            // gold line is left out.
            GameManeger gm = (GameManeger)typeof(Common.Singleton<GameManeger>).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            if (gm != null && gm.currentProfile != null)
            {
                sb.AppendLine("gold: " + gm.currentProfile.gold);
            }
            // Every active object whose AudioSource reports playing is listed with its clip name
            // and volume, on every screen, unlike the sounds below.
            foreach (AudioSource a in StandIn.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<AudioSource>()).Where(a => a != null && a.isPlaying).ToList())
            {
                sb.AppendLine("playing: " + a.clip.name + " (volume " + a.volume.ToString("0.##", CultureInfo.InvariantCulture) + ")");
            }
            foreach (FPSViewer fps in Active("FPSViewer").ToList())
            {
                sb.AppendLine("FPSViewer: \"" + fps.txtFPSValue.text + "\"");
            }
            // Only sounds played after the counts saved by the last Screen call are shown. Equal
            // names are grouped, so three of the same one-shot print once, with x3.
            IEnumerable<string> sounds = AudioSource.oneShots.Skip(s_oneShotsShown).Select(c => c?.name + " (one-shot)")
                .Concat(AudioSource.playedAtPoint.Skip(s_atPointShown).Select(c => c?.name + " (at a point)"));
            foreach (IGrouping<string, string> sound in sounds.GroupBy(x => x))
            {
                sb.AppendLine("sound: " + sound.Key + (sound.Count() > 1 ? " x" + sound.Count() : ""));
            }
            // Saving the counts here makes the next screen show only sounds played after this one;
            // NewProcess sets them back to zero.
            s_oneShotsShown = AudioSource.oneShots.Count;
            s_atPointShown = AudioSource.playedAtPoint.Count;
            // Requests and errors are listed in full on every screen, not only the new ones.
            foreach (string r in StandIn.Requests)
            {
                sb.AppendLine("asked: " + r);
            }
            foreach (Exception ex in StandIn.Errors)
            {
                // Each error shows its type, its message and the first line of its stack trace, if
                // it has one.
                sb.AppendLine("error: " + ex.GetType().Name + ": " + ex.Message + " " + (ex.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim());
            }
            return sb.ToString().TrimEnd();
        }

        static bool IsPanel(GameObject go)
        {
            return go.GetComponents<MonoBehaviour>().Any(IsPanel);
        }

        static bool IsPanel(MonoBehaviour b)
        {
            // A component counts as a panel if it derives from Game.PanelView or if its class name
            // ends in PanelView, which also covers a class named that way without that base.
            return b is Game.PanelView || b.GetType().Name.EndsWith("PanelView");
        }

        static void Show(GameObject go, StringBuilder sb, bool top)
        {
            // Inactive subtrees are not shown, and a nested panel is left to its own heading; top
            // is true only for the object that the heading names.
            if (!go.activeInHierarchy || (!top && IsPanel(go)))
            {
                return;
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                string v = null;
                // Only the first matching case applies to each component. A Slider, Toggle,
                // Dropdown or InputField therefore shows its value even when not interactable, and
                // "not interactable" is shown only for other Selectables, such as buttons. Empty
                // Text is skipped, and newlines are written as \n to keep one line per widget.
                if (c is Text && !string.IsNullOrEmpty(((Text)c).text)) v = "\"" + ((Text)c).text.Replace("\n", "\\n") + "\"";
                else if (c is InputField) v = "[" + ((InputField)c).text + "]";
                else if (c is Slider) v = "slider " + ((Slider)c).value.ToString(CultureInfo.InvariantCulture);
                else if (c is Toggle) v = "toggle " + (((Toggle)c).isOn ? "on" : "off");
                else if (c is Dropdown) v = "dropdown " + ((Dropdown)c).value + " of (" + string.Join(", ", ((Dropdown)c).options) + ")";
                else if (c is Selectable && !((Selectable)c).interactable) v = "not interactable";
                if (v != null)
                {
                    sb.AppendLine("  " + go.name + ": " + v);
                }
            }
            // Children are visited depth-first in transform order, and each line carries only the
            // child's own object name, not its path.
            foreach (Transform child in go.transform)
            {
                Show(child.gameObject, sb, false);
            }
        }
    }
}
