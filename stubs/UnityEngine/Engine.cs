// Plain stand-in for Unity: Time, Input, Screen, Application, PlayerPrefs, Debug, Resources, JsonUtility and the asset types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static float _timeScale = 1f;
        internal static bool inFixed;
        static float frameDelta, unscaledDelta;
        public static float timeScale { get => _timeScale; set => _timeScale = Math.Max(0f, value); }
        public static float deltaTime => inFixed ? fixedDeltaTime : frameDelta;
        public static float unscaledDeltaTime => unscaledDelta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        internal static void BeginFrame(float dt)
        {
            unscaledDelta = dt;
            frameDelta = dt * _timeScale;
            time += frameDelta;
            unscaledTime += dt;
            frameCount++;
        }
        internal static void Reset() { _timeScale = 1f; frameDelta = unscaledDelta = 0; time = unscaledTime = 0; frameCount = 0; fixedDeltaTime = 0.02f; }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, Return = 13, Backspace = 8, Mouse0 = 323 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Vector3 mouse;
        static bool held, downNow, upNow, pendingDown, pendingUp;
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition => mouse;
        /// <summary>Fingers on the screen: the host sets it (PlayerLoop.SetTouches); at least one while the button is held.</summary>
        public static int touchCount { get => held ? Math.Max(1, touches) : touches; internal set => touches = value; }
        static int touches;
        /// <summary>
        /// Any index gives a touch at the mouse position, with a phase taken from the mouse button
        /// alone, unlike Unity, which keeps a separate record for each finger.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch
        {
            fingerId = index,
            position = mouse,
            phase = downNow ? TouchPhase.Began : upNow ? TouchPhase.Ended : TouchPhase.Stationary
        };
        /// <summary>
        /// Only the left button (0) is tracked; any other button always reads false in this stub,
        /// unlike Unity, which also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int b) => b == 0 && held;
        public static bool GetMouseButtonDown(int b) => b == 0 && downNow;
        public static bool GetMouseButtonUp(int b) => b == 0 && upNow;
        public static bool GetKeyDown(KeyCode k) => keysDown.Contains(k);
        internal static void SetMouse(Vector3 p, bool h)
        {
            mouse = p;
            if (h && !held) pendingDown = true;
            if (!h && held) pendingUp = true;
            held = h;
        }
        internal static void PressKey(KeyCode k) => pendingKeys.Add(k);
        internal static void BeginFrame()
        {
            downNow = pendingDown; upNow = pendingUp;
            pendingDown = pendingUp = false;
            keysDown.Clear(); keysDown.UnionWith(pendingKeys); pendingKeys.Clear();
        }
        internal static void EndFrame() { downNow = upNow = false; if (!held) touches = 0; }
        internal static void Reset() { mouse = Vector3.zero; held = downNow = upNow = pendingDown = pendingUp = false; touches = 0; pendingKeys.Clear(); keysDown.Clear(); }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        static ScreenOrientation _orientation = ScreenOrientation.LandscapeLeft;
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        static bool Portrait(ScreenOrientation o) => o == ScreenOrientation.Portrait || o == ScreenOrientation.PortraitUpsideDown;
        /// <summary>Turning between portrait and landscape swaps width and height.</summary>
        public static ScreenOrientation orientation
        {
            get => _orientation;
            set
            {
                if (value != ScreenOrientation.AutoRotation && Portrait(value) != Portrait(_orientation))
                {
                    int w = width; width = height; height = w;
                }
                _orientation = value;
            }
        }
        internal static void Reset() { _orientation = ScreenOrientation.LandscapeLeft; width = 1920; height = 1080; }
    }


    public static class Application
    {
        static string dataPath;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool hasQuit { get; private set; }
        public static string persistentDataPath
        {
            get { if (dataPath == null) NewDataPath(); return dataPath; }
        }
        internal static void NewDataPath()
        {
            // Each run gets a new empty folder under the temp path, unlike Unity, whose
            // persistentDataPath stays the same between runs so saved files are still there.
            dataPath = Path.Combine(Path.GetTempPath(), "unity-stand-in", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            hasQuit = false;
        }
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
        public static void Quit()
        {
            // The process keeps running in this stub; only hasQuit and OnApplicationQuit mark the
            // quit, unlike Unity, which ends the player.
            hasQuit = true;
            Debug.Log("Application.Quit");
            foreach (GameObject g in PlayerLoop.SceneObjects()) g.SendMessage("OnApplicationQuit");
        }
        public static void LoadLevel(string name) => UnityEngine.SceneManagement.SceneManager.LoadScene(name);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live in memory only and Save writes nothing, so they are lost when the process
        /// ends, unlike Unity, which stores them on disk.
        /// </summary>
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static void SetInt(string key, int v) => prefs[key] = v;
        public static void SetFloat(string key, float v) => prefs[key] = v;
        public static void SetString(string key, string v) => prefs[key] = v;
        public static int GetInt(string key, int def = 0) => prefs.TryGetValue(key, out object v) && v is int i ? i : def;
        public static float GetFloat(string key, float def = 0f) => prefs.TryGetValue(key, out object v) && v is float f ? f : def;
        public static string GetString(string key, string def = "") => prefs.TryGetValue(key, out object v) && v is string s ? s : def;
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteAll() => prefs.Clear();
        public static void Save() { }
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        /// <summary>Every message also goes here, so a host can read the run.</summary>
        public static readonly List<string> messages = new List<string>();
        static void Write(string kind, object message)
        {
            string s = kind + (message == null ? "Null" : message.ToString());
            messages.Add(s);
            Console.WriteLine(s);
        }
        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }
    /// <summary>Art is missing: a blank placeholder named after its file.</summary>
    public class Sprite : Object
    {
        /// <summary>A placeholder is 100 x 100 pixels, one unit square at 100 pixels per unit.</summary>
        Texture2D _texture;
        public Texture2D texture => _texture ?? (_texture = new Texture2D(100, 100) { name = name });
        public Rect rect { get; private set; } = new Rect(0, 0, 100, 100);
        public Vector2 pivot { get; private set; } = new Vector2(50, 50);
        public float pixelsPerUnit => 100f;
        /// <summary>
        /// Centred on zero whatever the pivot, unlike Unity, where a pivot away from the centre
        /// shifts the sprite's bounds.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { _texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture != null ? texture.name : "" };
    }
    public class Texture : Object { public int width { get; protected set; } public int height { get; protected set; } }
    public class Texture2D : Texture
    {
        public Texture2D(int w, int h) { width = w; height = h; }
    }
    public class AudioClip : Object
    {
        /// <summary>The real length is in the missing art: a placeholder lasts one second.</summary>
        public float length => 1f;
    }
    /// <summary>
    /// Unity's GUI.Button answers when the button is released over it; this stub answers in the
    /// frame it goes down.
    /// </summary>
    public static class GUI
    {
        /// <summary>Immediate-mode GUI: nothing is drawn; a button answers true in the frame the left button goes
        /// down inside its rect (GUI y counts from the top of the screen).</summary>
        public static bool Button(Rect position, string text) =>
            Input.GetMouseButtonDown(0) && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
    }

    public static class Resources
    {
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Type[] artTypes = { typeof(Sprite), typeof(AudioClip), typeof(Texture2D), typeof(Texture) };

        static string FindFile(string path)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            string file = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == file && !f.EndsWith(".meta"));
        }

        static Object Placeholder(Type type, string name)
        {
            Object o = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type, type == typeof(Texture2D) || type == typeof(Texture) ? new object[] { 1, 1 } : new object[0]);
            o.name = name;
            return o;
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            if (PlayerLoop.resources.TryGetValue(path, out Object asset))
            {
                if (type.IsInstanceOfType(asset)) return asset;
                if (asset is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
                return null;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string f = FindFile(path);
                if (f != null) return new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
            }
            // A missing Sprite, AudioClip or texture gives a blank placeholder in this stub,
            // unlike Unity, which returns null for an asset it cannot find.
            if (artTypes.Contains(type)) return Placeholder(type, Path.GetFileName(path));
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => type == typeof(TextAsset) ? new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) }
                                                       : Placeholder(type, Path.GetFileNameWithoutExtension(f)))
                .ToArray();
        }
    }

    public static class JsonUtility
    {
        static readonly Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver()
        };
        class FieldsResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            /// <summary>
            /// Only public instance fields are read, unlike Unity's JsonUtility, which also fills
            /// private fields marked SerializeField.
            /// </summary>
            protected override List<System.Reflection.MemberInfo> GetSerializableMembers(Type objectType) =>
                objectType.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).Cast<System.Reflection.MemberInfo>().ToList();
        }
        public static T FromJson<T>(string json) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json, settings);
    }
}
