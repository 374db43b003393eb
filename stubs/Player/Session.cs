// The start's session: starts the server stand-in (or takes an address), sets the network setting, builds the
// first scene and runs frames; typed commands stand in for the user's hands and eyes (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Threading;
using ExhibitionHall.Server;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ExhibitionHall.Player
{
    /// <summary>
    /// Starts each run afresh in this process: the engine loop is reset, the project's singletons
    /// are dropped and its static fields get back their first values, then the server and data
    /// folder are set up. After that it drives frames: Execute parses a command line, feeds the
    /// stub engine's input, steps frames and reports the screen as text.
    /// </summary>
    public sealed class Session : IDisposable
    {
        /// <summary>Real milliseconds slept between frames, so network replies arrive while frames run.</summary>
        const int FrameSleepMs = 2;

        public StandInServer Server { get; private set; }
        public bool Quit { get; private set; }

        public Session(string serverAddress = null, string dataDir = null, Type sceneClass = null)
        {
            EngineLoop.Reset();
            DropSingletons();
            if (serverAddress == null)
            {
                Server = StandInServer.Start();
                serverAddress = Server.Address;
            }
            NetworkSetting.ServerAddress = serverAddress;
            // Unity's Application.persistentDataPath is read-only; in this stub it is assigned, so
            // each session can point at its own folder.
            Application.persistentDataPath = dataDir ?? Path.Combine(Path.GetTempPath(), "ExhibitionHallPlayer");
            Directory.CreateDirectory(Application.persistentDataPath);
            var built = FirstScene.Build(sceneClass);
            sceneObject = sceneClass != null ? built : null;
        }

        /// <summary>The --scene object: a demo's own texts stand on it, outside the canvases.</summary>
        static GameObject sceneObject;

        /// <summary>A fresh start of the program in this process: the project's singletons made by an earlier session are dropped.</summary>
        static void DropSingletons()
        {
            const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Type type in typeof(_Test.SyraTro.GameManager).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters) continue;
                var owners = new List<Type> { type };
                if (type.IsClass) owners.Add(typeof(FENVALIX.ExhibitionHall.Singleton<>).MakeGenericType(type));
                if (type.BaseType != null && type.BaseType.IsGenericType && type.BaseType.GetGenericTypeDefinition() == typeof(FENVALIX.ExhibitionHall.MonoSingleton<>)) owners.Add(type.BaseType);
                foreach (Type owner in owners)
                    foreach (string name in new[] { "instance", "_instance", "m_instance", "Instance" })
                        if (owner.GetField(name, statics) is FieldInfo field && !field.IsLiteral && !field.IsInitOnly && !field.FieldType.IsValueType)
                            field.SetValue(null, null);
            }
            foreach (var (field, value) in InitialStatics()) field.SetValue(null, value);
        }

        static List<(FieldInfo, object)> initialStatics;

        /// <summary>The first values of the project's static flags, numbers and texts, read from a fresh copy of the program
        /// loaded aside, so every session starts from them as a new process would.</summary>
        static List<(FieldInfo, object)> InitialStatics()
        {
            if (initialStatics != null) return initialStatics;
            initialStatics = new List<(FieldInfo, object)>();
            const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            var program = typeof(_Test.SyraTro.GameManager).Assembly;
            var aside = new AssemblyLoadContext("fresh program", true);
            string folder = Path.GetDirectoryName(program.Location);
            aside.Resolving += (context, name) => File.Exists(Path.Combine(folder, name.Name + ".dll")) ? context.LoadFromAssemblyPath(Path.Combine(folder, name.Name + ".dll")) : null;
            var fresh = aside.LoadFromAssemblyPath(program.Location);
            foreach (Type type in program.GetTypes())
            {
                if (type.ContainsGenericParameters) continue;
                foreach (FieldInfo field in type.GetFields(statics))
                {
                    Type t = field.FieldType;
                    if (field.IsLiteral || field.IsInitOnly || !(t.IsPrimitive || t.IsEnum || t == typeof(string))) continue;
                    try
                    {
                        object value = fresh.GetType(type.FullName).GetField(field.Name, statics).GetValue(null);
                        initialStatics.Add((field, t.IsEnum ? Enum.ToObject(t, Convert.ToInt64(value)) : value));
                    }
                    catch (Exception e) when (e is TargetInvocationException || e is TypeInitializationException || e is NullReferenceException)
                    {
                        // A type whose static set-up needs the running engine keeps its values.
                    }
                }
            }
            aside.Unload();
            return initialStatics;
        }

        public void Dispose()
        {
            // Requests still in flight end now, so none calls back into a later session.
            BestHTTP.HTTPManager.AbortAll();
            Wait(0.1f);
            EngineLoop.Reset();
            DropSingletons();
            NetworkSetting.ServerAddress = null;
            Server?.Stop();
        }

        /// <summary>Runs frames for the given frame time.</summary>
        public void Wait(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end)
            {
                EngineLoop.Step();
                Thread.Sleep(FrameSleepMs);
            }
        }

        /// <summary>Runs frames until done() or the frame-time timeout; returns done().</summary>
        public bool WaitFor(Func<bool> done, float seconds = 30)
        {
            float end = Time.time + seconds;
            while (!done())
            {
                if (Time.time >= end) return false;
                EngineLoop.Step();
                Thread.Sleep(FrameSleepMs);
            }
            return true;
        }

        /// <summary>Runs one command line and returns what it shows.</summary>
        public string Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return "";
            string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string command = parts[0].ToLowerInvariant();
            string arg = parts.Length > 1 ? parts[1] : null;
            string rest = parts.Length > 2 ? parts[2] : null;
            try
            {
                string shown = Run(command, arg, rest);
                EngineLoop.Step();
                return shown;
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                return "bad arguments for " + command + ": " + e.Message;
            }
        }

        string Run(string command, string arg, string rest)
        {
            switch (command)
            {
                case "click":
                    return Act(arg, go => InFrame(() => UserInput.Click(go)));
                case "type":
                    return Act(arg, go => InFrame(() => UserInput.Type(go, rest ?? "")));
                case "set":
                    return Act(arg, go => InFrame(() => Set(go, rest ?? "")));
                case "enter":
                    return Act(arg, go => InFrame(() => UserInput.Enter(go)));
                case "exit":
                    return Act(arg, go => InFrame(() => UserInput.Exit(go)));
                case "tap":
                    return Act(arg, go => Tap(go, rest == null ? 1 : int.Parse(rest)));
                case "hold":
                    return Act(arg, go => Hold(go, Num(rest)));
                case "drag":
                    Drag(new Vector2(Num(arg), Num(rest)));
                    return "";
                case "pinch":
                    Pinch(Num(arg));
                    return "";
                case "key":
                    var key = (KeyCode)Enum.Parse(typeof(KeyCode), arg, true);
                    // Unity's Input has no Feed methods and reads real devices; this stub's Input
                    // takes the keys, touches and mouse states fed here, and the step between
                    // press and release keeps the key down for one frame.
                    Input.FeedKey(key, true);
                    EngineLoop.Step();
                    Input.FeedKey(key, false);
                    return "";
                case "wait":
                    Wait(Num(arg));
                    return "";
                case "screen":
                    return Screen();
                case "quit":
                    Quit = true;
                    return "";
                default:
                    return "unknown command: " + command;
            }
        }

        static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        static string Act(string path, Func<GameObject, bool> act)
        {
            var go = Find(path);
            if (go == null) return "no object at " + path;
            return act(go) ? "" : "nothing took it: " + path;
        }

        /// <summary>Runs act in the next frame, where the engine's input module handles the pointer; returns its answer.</summary>
        static bool InFrame(Func<bool> act)
        {
            bool answer = false;
            EngineLoop.PostInput(() => answer = act());
            EngineLoop.Step();
            return answer;
        }

        static bool Set(GameObject go, string value)
        {
            if (go.GetComponent<Toggle>() is Toggle toggle) { toggle.isOn = bool.Parse(value); return true; }
            if (go.GetComponent<Slider>() is Slider slider) { slider.value = Num(value); return true; }
            if (go.GetComponent<Dropdown>() is Dropdown dropdown) { dropdown.value = Option(dropdown.options.Select(o => o.text), value); return true; }
            if (go.GetComponent<TMP_Dropdown>() is TMP_Dropdown tmp) { tmp.value = Option(tmp.options.Select(o => o.text), value); return true; }
            return UserInput.Type(go, value);
        }

        static int Option(IEnumerable<string> options, string value)
        {
            int i = options.ToList().IndexOf(value);
            return i >= 0 ? i : int.Parse(value);
        }

        /// <summary>A tap (tapCount 2: a double tap) on a 3D object: a touch at its screen point, and the pointer events on it.</summary>
        bool Tap(GameObject go, int tapCount)
        {
            var collider = go.GetComponentInChildren<Collider>();
            Vector3 world = collider != null ? collider.bounds.center : go.transform.position;
            Vector2 point = Camera.main.WorldToScreenPoint(world);
            // As with keys, touch and mouse state go into this stub's Input, which Unity's Input
            // cannot take. Both a touch and mouse button 0 are fed, so code that reads either one
            // sees the tap.
            Input.FeedTouch(0, point, TouchPhase.Began, tapCount);
            Input.FeedMousePosition(point);
            Input.FeedMouseButton(0, true);
            InFrame(() => UserInput.Down(go));
            Input.FeedTouch(0, point, TouchPhase.Ended, tapCount);
            Input.FeedMouseButton(0, false);
            InFrame(() => UserInput.Up(go));
            return true;
        }

        /// <summary>Press and hold on the object for the given frame time (mouse button 0 held), then release.</summary>
        bool Hold(GameObject go, float seconds)
        {
            if (!InFrame(() => UserInput.Down(go))) return false;
            Input.FeedMouseButton(0, true);
            Wait(seconds);
            Input.FeedMouseButton(0, false);
            InFrame(() => UserInput.Up(go));
            return true;
        }

        /// <summary>One finger from the middle of the screen, moved by delta over ten frames.</summary>
        void Drag(Vector2 delta)
        {
            var start = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            Input.FeedTouch(0, start, TouchPhase.Began);
            EngineLoop.Step();
            for (int i = 1; i <= 10; i++)
            {
                Input.FeedTouch(0, start + delta * (i / 10f), TouchPhase.Moved);
                EngineLoop.Step();
            }
            Input.FeedTouch(0, start + delta, TouchPhase.Ended);
            EngineLoop.Step();
        }

        /// <summary>Two fingers moving apart (delta > 0) or together by delta pixels over ten frames.</summary>
        void Pinch(float delta)
        {
            var c = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            var gap = new Vector2(100, 0);
            Input.FeedTouch(0, c - gap, TouchPhase.Began);
            Input.FeedTouch(1, c + gap, TouchPhase.Began);
            EngineLoop.Step();
            for (int i = 1; i <= 10; i++)
            {
                var d = new Vector2(delta / 2f * i / 10f, 0);
                Input.FeedTouch(0, c - gap - d, TouchPhase.Moved);
                Input.FeedTouch(1, c + gap + d, TouchPhase.Moved);
                EngineLoop.Step();
            }
            Input.FeedTouch(0, c - gap - new Vector2(delta / 2f, 0), TouchPhase.Ended);
            Input.FeedTouch(1, c + gap + new Vector2(delta / 2f, 0), TouchPhase.Ended);
            EngineLoop.Step();
        }

        /// <summary>The object at a path written from any ancestor down (e.g. "LoginPageAPP/enterBtn"); "(Clone)" is ignored; active ones first.</summary>
        public static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            // "Name#N": the N-th of the matching objects, same-depth ones in their sibling order (e.g. the second hotspot icon).
            int hash = path.LastIndexOf('#');
            bool indexed = hash > path.LastIndexOf('/') && int.TryParse(path.Substring(hash + 1), out _);
            int nth = indexed ? int.Parse(path.Substring(hash + 1)) : 1;
            string[] segments = (indexed ? path.Substring(0, hash) : path).Split('/');
            return UnityEngine.Object.FindObjectsOfType<Transform>(true)
                .Where(t => Matches(t, segments))
                .OrderByDescending(t => t.gameObject.activeInHierarchy)
                .ThenBy(t => Depth(t))
                .ThenBy(t => indexed ? t.GetSiblingIndex() : 0)
                .Select(t => t.gameObject)
                .Skip(nth - 1)
                .FirstOrDefault();
        }

        static string Name(Transform t) => t.name.Replace("(Clone)", "").Trim();

        static int Depth(Transform t)
        {
            int d = 0;
            for (; t != null; t = t.parent) d++;
            return d;
        }

        static bool Matches(Transform t, string[] segments)
        {
            if (Name(t) != segments[segments.Length - 1]) return false;
            int i = segments.Length - 2;
            for (var p = t.parent; p != null && i >= 0; p = p.parent)
                if (Name(p) == segments[i]) i--;
            return i < 0;
        }

        /// <summary>The active pages under the canvases with their visible texts, inputs, toggles and images, and the camera.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (string canvasName in new[] { "Canvas_Mobile", "Canvas" })
            {
                var canvas = GameObject.Find(canvasName);
                if (canvas == null) continue;
                foreach (Transform page in canvas.transform)
                {
                    if (!page.gameObject.activeInHierarchy || page.GetComponent<Camera>() != null || page.localScale == Vector3.zero) continue;
                    sb.Append('[').Append(Name(page)).Append("]\n");
                    Describe(page, Name(page), sb);
                }
            }
            if (sceneObject != null && sceneObject.activeInHierarchy)
            {
                sb.Append('[').Append(Name(sceneObject.transform)).Append("]\n");
                Describe(sceneObject.transform, Name(sceneObject.transform), sb);
            }
            var game = _Test.SyraTro.GameManager.Instance;
            if (game != null && game.currentExhibitionHall != null)
            {
                // The 3D hall as the eye sees it: what stands in the scene.
                var slots = FENVALIX.ExhibitionHall.SlotManager.Instance;
                sb.AppendFormat("hall \"{0}\": {1} rooms, {2} pictures, {3} labels, {4} hotspots, {5} video screens ({7} playing), {6} viewpoints\n",
                    game.currentExhibitionHall.name,
                    slots.GetSlotControllers<FENVALIX.ExhibitionHall.SpaceSlotController>().Count,
                    slots.GetSlotControllers<FENVALIX.ExhibitionHall.QJImageSlotController>().Count,
                    slots.GetSlotControllers<FENVALIX.ExhibitionHall.TextSlotController>().Count,
                    slots.GetSlotControllers<FENVALIX.ExhibitionHall.TriggerSlotController>().Count,
                    slots.GetSlotControllers<FENVALIX.ExhibitionHall.VideoSlotController>().Count,
                    FENVALIX.ExhibitionHall.PointManager.Instance.GetPointControllers<FENVALIX.ExhibitionHall.XWPointController>().Count,
                    UnityEngine.Object.FindObjectsOfType<UnityEngine.Video.VideoPlayer>().Count(v => v.isPlaying));
                sb.AppendFormat("  labels {0}; {1} viewpoint markers shown\n",
                    string.Join(", ", UnityEngine.Object.FindObjectsOfType<FENVALIX.ExhibitionHall.TextSlotView>().Select(v => "\"" + v.GetComponentInChildren<TMP_Text>()?.text + "\"")),
                    UnityEngine.Object.FindObjectsOfType<FENVALIX.ExhibitionHall.XWPointView>().Length);
            }
            var camera = Camera.main;
            if (camera != null)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, "camera {0} {1} fov {2}{3}\n", camera.transform.position, camera.transform.eulerAngles, camera.fieldOfView,
                    camera.orthographic ? " orthographic size " + camera.orthographicSize.ToString(CultureInfo.InvariantCulture) : "");
            }
            return sb.ToString();
        }

        static void Describe(Transform node, string path, StringBuilder sb)
        {
            foreach (Transform child in node)
            {
                if (!child.gameObject.activeInHierarchy) continue;
                string p = path + "/" + Name(child);
                string shown = Shown(child.gameObject);
                if (shown != null) sb.Append("  ").Append(p).Append(' ').Append(shown).Append('\n');
                Describe(child, p, sb);
            }
        }

        static string Shown(GameObject go)
        {
            if (go.GetComponent<InputField>() is InputField field) return "= \"" + field.text + "\"";
            if (go.GetComponent<TMP_InputField>() is TMP_InputField tmpField) return "= \"" + tmpField.text + "\"";
            if (go.GetComponent<Toggle>() is Toggle toggle) return toggle.isOn ? "[x]" : "[ ]";
            if (go.GetComponent<Slider>() is Slider slider) return "= " + slider.value.ToString(CultureInfo.InvariantCulture);
            if (go.GetComponent<Text>() is Text text && !string.IsNullOrEmpty(text.text)) return "\"" + text.text + "\"";
            if (go.GetComponent<TMP_Text>() is TMP_Text tmp && !string.IsNullOrEmpty(tmp.text)) return "\"" + tmp.text + "\"";
            if (go.GetComponent<HighlightingSystem.Highlighter>() is HighlightingSystem.Highlighter h && h != null && (h.constant || h.hovered))
                return "highlighted" + (h.hovered ? " hover " + h.hoverColor : "") + (h.constant ? " constant " + h.constantColor : "");
            var image = go.GetComponent<Image>();
            if (image != null && image.sprite != null && !string.IsNullOrEmpty(image.sprite.name)) return "<" + image.sprite.name + ">";
            if (image != null && image.sprite == null && image.color != Color.white) return "colour " + image.color; // a plain rectangle (white ones left out)
            if (go.GetComponent<RawImage>() is RawImage raw && raw.texture != null) return "<" + raw.texture.width + "x" + raw.texture.height + ">";
            return null;
        }
    }
}
