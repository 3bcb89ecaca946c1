// The host's side of the Unity stand-in, for the start program and the tests: load the first
// scene, step the player loop on its simulated clock, deliver taps, touches and keys, echo the
// Debug log and read what the screen shows (the active Texts).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Stubs
{
    public static class Host
    {
        /// <summary>Simulated seconds per frame.</summary>
        public const float FrameTime = 1f / 30f;

        private static string dataFolder;

        /// <summary>GAME_DATA, else the first "data" folder holding assets.json above the working folder or the program.</summary>
        public static string DataFolder()
        {
            if (dataFolder != null) return dataFolder;
            string setting = Environment.GetEnvironmentVariable("GAME_DATA");
            if (!string.IsNullOrEmpty(setting)) return dataFolder = Path.GetFullPath(setting);
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string candidate = Path.Combine(d.FullName, "data");
                    if (File.Exists(Path.Combine(candidate, "assets.json"))) return dataFolder = candidate;
                }
            }
            throw new DirectoryNotFoundException("No data folder; set GAME_DATA.");
        }

        /// <summary>The assemblies whose MonoBehaviours the scene table names.</summary>
        internal static IEnumerable<Assembly> ScriptAssemblies()
        {
            List<Assembly> all = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            try
            {
                all.Add(Assembly.Load("Game"));
            }
            catch (IOException)
            {
            }
            return all;
        }

        /// <summary>Echoes every Debug line as it is logged (null: silent).</summary>
        public static Action<string> Echo
        {
            set { Debug.echo = value; }
        }

        public static string ActiveScene
        {
            get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; }
        }

        public static bool Quit
        {
            get { return Application.isQuitting; }
        }

        /// <summary>Loads the table's start scene.</summary>
        public static void Start()
        {
            LoadScene(AssetTable.StartScene);
        }

        public static void LoadScene(string sceneName)
        {
            MainThread.Run(() => UnityEngine.SceneManagement.SceneManager.Load(sceneName));
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Step()
        {
            Loop.Frame(FrameTime);
        }

        /// <summary>Runs the loop for the given simulated seconds, or until Application.Quit.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds - FrameTime / 2;
            while (Time.time < end && !Application.isQuitting) Step();
        }

        /// <summary>Runs until the condition holds (checked between frames); false when time runs out.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = Time.time + maxSeconds;
            while (Time.time < end && !Application.isQuitting)
            {
                bool done = false;
                MainThread.Run(() => done = condition());
                if (done) return true;
                Step();
            }
            return false;
        }

        /// <summary>Runs code as a script does, between frames (for tests that call the game directly).</summary>
        public static void Call(Action action)
        {
            MainThread.Run(action);
        }

        /// <summary>Presses a key for the next frame.</summary>
        public static void Key(KeyCode key)
        {
            Input.PressKey(key);
        }

        /// <summary>
        /// A tap, as the event system delivers it: with no method, the object's Button click (refused
        /// when not interactable); with a method, that public handler on one of the object's scripts,
        /// the arguments converted from text. False when the object is not on screen or refuses.
        /// </summary>
        public static bool Tap(string objectName, string method = null, params string[] args)
        {
            GameObject go = GameObject.Find(objectName);
            if (go == null) return false;
            Button button = go.GetComponent<Button>();
            if (button != null && (!button.interactable || !button.enabled)) return false;
            if (method == null)
            {
                if (button == null) return false;
                if (button.clickTarget != null) MainThread.Run(() => CallHandler(button.clickTarget, button.clickMethod, new string[0], go));
                return true;
            }
            Component target = HandlerOf(go, method);
            if (target == null) return false;
            MainThread.Run(() => CallHandler(target, method, args, null));
            return true;
        }

        /// <summary>Types text into the InputField of an active object, as the player would.</summary>
        public static bool Type(string objectName, string text)
        {
            GameObject go = GameObject.Find(objectName);
            InputField field = go == null ? null : go.GetComponent<InputField>();
            if (field == null || !field.interactable) return false;
            field.text = text;
            return true;
        }

        /// <summary>Touches (and clicks) an object's point on the screen for the next frame.</summary>
        public static bool Touch(string objectName)
        {
            GameObject go = GameObject.Find(objectName);
            if (go == null) return false;
            Camera cam = Camera.main;
            Vector3 p = cam == null ? go.transform.position : cam.WorldToScreenPoint(go.transform.position);
            Input.TouchAt(p);
            return true;
        }

        /// <summary>What the screen shows: each active, enabled, non-empty Text, in hierarchy order, one a line (a line break shown as \n).</summary>
        public static List<string> Texts()
        {
            List<string> lines = new List<string>();
            foreach (Text t in Loop.Active<Text>())
            {
                if (t.enabled && !string.IsNullOrEmpty(t.text) && Drawn(t.transform)) lines.Add("[" + t.name + "] " + t.text.Replace("\n", "\\n"));
            }
            return lines;
        }

        /// <summary>False under a disabled Canvas, which draws nothing.</summary>
        private static bool Drawn(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                Canvas canvas = t.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled) return false;
            }
            return true;
        }

        internal static Component HandlerOf(GameObject go, string method)
        {
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour && Array.Exists(c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public), m => m.Name == method)) return c;
            }
            return null;
        }

        /// <summary>
        /// Calls the handler with the arguments converted from text (a GameObject argument names an
        /// active object). A button click passes itself as the sender: a handler that takes one
        /// GameObject gets the clicked object, as the editor wires it.
        /// </summary>
        internal static void CallHandler(Component target, string method, string[] args, GameObject sender)
        {
            MethodInfo chosen = null;
            object[] values = null;
            foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                if (m.Name != method) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && ps[0].ParameterType == typeof(PointerEventData))
                {
                    chosen = m;
                    values = new object[] { new PointerEventData() };
                    break;
                }
                if (sender != null && args.Length == 0 && ps.Length == 1 && ps[0].ParameterType == typeof(GameObject))
                {
                    chosen = m;
                    values = new object[] { sender };
                    break;
                }
                if (ps.Length != args.Length || chosen != null) continue;
                chosen = m;
                values = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                {
                    values[i] = ps[i].ParameterType == typeof(GameObject) ? GameObject.Find(args[i])
                        : Convert.ChangeType(args[i], ps[i].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            if (chosen == null) throw new MissingMethodException(target.GetType().Name, method);
            Messages.Call(chosen, target, values);
        }
    }
}
