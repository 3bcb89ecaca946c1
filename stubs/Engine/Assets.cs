// Stand-in for Unity's assets: Resources.Load and SceneManager build prefabs and scenes from the
// plain table data/assets.json (root objects' names, the project scripts on them, how their fields
// are wired); art and audio are blank placeholders named after their path, and any public field of
// a Unity type left unwired on a built script gets a blank placeholder object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type type)
        {
            // A path with no prefab entry still yields a blank object of the asked type, named
            // after the last path segment, so a wrong path never gives null here. Unity's
            // Resources.Load returns null when no asset exists at the path.
            if (path == null) return null;
            GameObject prefab = AssetTable.Prefab(path);
            if (prefab != null)
            {
                if (type.IsAssignableFrom(typeof(GameObject))) return prefab;
                return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : null;
            }
            // An untyped load guesses the type from the path: "Music/..." becomes an AudioClip and
            // anything else a Sprite. Unity instead returns whatever asset is stored at the path.
            if (type == typeof(Object)) type = path.StartsWith("Music/") ? typeof(AudioClip) : typeof(Sprite);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            return AssetTable.Blank(type, path);
        }
    }

    internal static class AssetTable
    {
        private static JsonElement table;
        private static bool loaded;
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<string, Object> blanks = new Dictionary<string, Object>();

        private static JsonElement Table
        {
            get
            {
                if (!loaded)
                {
                    loaded = true;
                    string file = Path.Combine(Stubs.Host.DataFolder(), "assets.json");
                    table = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }).RootElement;
                }
                return table;
            }
        }

        internal static string StartScene
        {
            get { return Table.GetProperty("start").GetString(); }
        }

        internal static Object Blank(Type type, string path)
        {
            string key = type.Name + ":" + path;
            Object blank;
            if (!blanks.TryGetValue(key, out blank))
            {
                blank = (Object)Activator.CreateInstance(type, true);
                blank.name = path.Substring(path.LastIndexOf('/') + 1);
                blanks[key] = blank;
            }
            return blank;
        }

        internal static GameObject Prefab(string path)
        {
            GameObject prefab;
            if (prefabs.TryGetValue(path, out prefab)) return prefab;
            JsonElement entry;
            if (!Table.GetProperty("prefabs").TryGetProperty(path, out entry)) return null;
            List<GameObject> built = new List<GameObject>();
            prefab = Build(entry, null, true, built);
            prefabs[path] = prefab;
            Wire(built);
            return prefab;
        }

        /// <summary>Builds a scene's objects from the table; the caller wakes them.</summary>
        internal static List<GameObject> BuildScene(string sceneName)
        {
            JsonElement entries;
            // An unknown scene name throws here, one frame after LoadScene set it as pending.
            // Unity instead logs an error for a scene missing from the build and loads nothing.
            if (!Table.GetProperty("scenes").TryGetProperty(sceneName, out entries))
                throw new ArgumentException("Scene '" + sceneName + "' is not in the scene table.");
            List<GameObject> built = new List<GameObject>();
            List<GameObject> roots = new List<GameObject>();
            foreach (JsonElement entry in entries.EnumerateArray()) roots.Add(Build(entry, null, false, built));
            Wire(built);
            return roots;
        }

        private class Pending
        {
            public GameObject go;
            public JsonElement entry;
        }

        [ThreadStatic] private static List<Pending> pending;

        private static GameObject Build(JsonElement entry, Transform parent, bool asset, List<GameObject> built)
        {
            GameObject go = new GameObject(entry.GetProperty("name").GetString(), true);
            built.Add(go);
            JsonElement value;
            if (entry.TryGetProperty("active", out value)) go.SetActiveQuietly(value.GetBoolean());
            if (entry.TryGetProperty("position", out value))
                go.transform.localPosition = new Vector3(value[0].GetSingle(), value[1].GetSingle(), value[2].GetSingle());
            if (entry.TryGetProperty("scripts", out value))
            {
                foreach (JsonElement script in value.EnumerateArray()) go.AttachComponent(ScriptType(script.GetString()));
            }
            if (entry.TryGetProperty("text", out value))
            {
                UI.Text text = go.GetComponent<UI.Text>() ?? (UI.Text)go.AttachComponent(typeof(UI.Text));
                text.text = value.GetString();
            }
            if (entry.TryGetProperty("children", out value))
            {
                foreach (JsonElement child in value.EnumerateArray()) Build(child, go.transform, asset, built);
            }
            if (!asset) GameObject.SetAssetQuietly(go, false);
            go.transform.SetParentQuietly(parent);
            if (pending == null) pending = new List<Pending>();
            pending.Add(new Pending { go = go, entry = entry });
            return go;
        }

        private static Type ScriptType(string typeName)
        {
            Type found = typeof(GameObject).Assembly.GetType("UnityEngine." + typeName)
                ?? typeof(GameObject).Assembly.GetType("UnityEngine.UI." + typeName);
            if (found != null) return found;
            foreach (Assembly a in Stubs.Host.ScriptAssemblies())
            {
                found = a.GetType(typeName);
                if (found != null) return found;
            }
            throw new ArgumentException("No script named '" + typeName + "' for the scene table.");
        }

        /// <summary>Wires the fields the table names, then puts placeholders in the rest.</summary>
        private static void Wire(List<GameObject> built)
        {
            List<Pending> todo = pending;
            pending = null;
            foreach (Pending p in todo)
            {
                JsonElement value;
                if (p.entry.TryGetProperty("fields", out value))
                {
                    foreach (JsonProperty field in value.EnumerateObject()) SetField(p.go, field.Name, field.Value, built);
                }
                if (p.entry.TryGetProperty("onClick", out value))
                {
                    string[] parts = value.GetString().Split('/');
                    GameObject target = Named(parts[0], built);
                    UI.Button button = p.go.GetComponent<UI.Button>() ?? (UI.Button)p.go.AttachComponent(typeof(UI.Button));
                    button.clickTarget = Stubs.Host.HandlerOf(target, parts[1]);
                    button.clickMethod = parts[1];
                }
            }
            foreach (Pending p in todo)
            {
                foreach (Component c in p.go.components.ToArray())
                {
                    if (c is MonoBehaviour) Placeholders((MonoBehaviour)c);
                }
            }
        }

        private static GameObject Named(string name, List<GameObject> built)
        {
            foreach (GameObject go in built)
            {
                if (go.name == name) return go;
            }
            throw new ArgumentException("The scene table wires '" + name + "', which it does not build.");
        }

        private static void SetField(GameObject go, string fieldName, JsonElement reference, List<GameObject> built)
        {
            foreach (Component c in go.components)
            {
                FieldInfo f = c.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public);
                if (f == null) continue;
                if (reference.ValueKind == JsonValueKind.Array)
                {
                    Type element = f.FieldType.GetElementType();
                    Array array = Array.CreateInstance(element, reference.GetArrayLength());
                    int i = 0;
                    foreach (JsonElement r in reference.EnumerateArray()) array.SetValue(Resolve(r, element, built), i++);
                    f.SetValue(c, array);
                }
                else if (reference.ValueKind == JsonValueKind.String)
                {
                    f.SetValue(c, Resolve(reference, f.FieldType, built));
                }
                else
                {
                    f.SetValue(c, reference.Deserialize(f.FieldType));
                }
                return;
            }
            throw new ArgumentException("No script on '" + go.name + "' has a public field '" + fieldName + "'.");
        }

        /// <summary>"Name": an object the same table entry builds; "@path": a prefab.</summary>
        private static object Resolve(JsonElement reference, Type type, List<GameObject> built)
        {
            string r = reference.GetString();
            GameObject go = r.StartsWith("@") ? Prefab(r.Substring(1)) : Named(r, built);
            if (go == null) throw new ArgumentException("The scene table has no prefab " + r);
            if (type == typeof(GameObject)) return go;
            Component c = go.GetComponent(type);
            return c ?? go.AttachComponent(type);
        }

        private static void Placeholders(MonoBehaviour script)
        {
            foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type type = f.FieldType;
                if (f.GetValue(script) != null) continue;
                if (type.IsArray && typeof(Object).IsAssignableFrom(type.GetElementType()) && type.GetElementType().Assembly == typeof(Object).Assembly)
                {
                    f.SetValue(script, Array.CreateInstance(type.GetElementType(), 0));
                    continue;
                }
                if (!typeof(Object).IsAssignableFrom(type) || type.Assembly != typeof(Object).Assembly) continue;
                // A public GameObject or component field left unwired gets a new placeholder child
                // object carrying that component, and any other concrete Unity asset type gets a
                // shared blank. Unity leaves such an unassigned reference null, so null checks on
                // these fields never fire under this stub.
                if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                {
                    GameObject blank = new GameObject(f.Name, script.gameObject.isAsset);
                    blank.isPlaceholder = true;
                    blank.transform.SetParentQuietly(script.transform);
                    if (type == typeof(GameObject)) f.SetValue(script, blank);
                    else if (type == typeof(Transform)) f.SetValue(script, blank.transform);
                    else f.SetValue(script, blank.AttachComponent(type));
                }
                else if (!type.IsAbstract)
                {
                    f.SetValue(script, Blank(type, f.Name));
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static string active = string.Empty;

        public static Scene GetActiveScene()
        {
            return new Scene { name = active };
        }

        /// <summary>Loads at the end of the frame, as Unity does.</summary>
        public static void LoadScene(string sceneName)
        {
            Loop.pendingScene = sceneName;
        }

        /// <summary>Destroys what is not kept, builds the scene from the table and wakes it.</summary>
        internal static void Load(string sceneName)
        {
            foreach (GameObject root in Loop.roots.ToArray())
            {
                if (!root.kept) Loop.DestroyNow(root);
            }
            active = sceneName;
            foreach (GameObject root in AssetTable.BuildScene(sceneName))
            {
                if (!root.destroyed && root.activeInHierarchy) Loop.Activate(root);
            }
        }
    }
}
