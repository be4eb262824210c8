// The host's part for the tests: builds a scene's objects as the scene would hold them and drives them
// through PlayerLoop. Shared by every test file.
using System;
using System.Linq;
using System.Reflection;
using DragonBones;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public const float Dt = 1f / 60f;

    /// <summary>A fresh engine: no objects, time 1, empty PlayerPrefs and save folder.</summary>
    public static void Reset() => PlayerLoop.Reset();

    /// <summary>Loads a scene; build makes its objects when it is loaded. Runs the load frame and one more (Start).</summary>
    public static void Load(string scene, Action build)
    {
        SceneManager.sceneLoaded += (s, m) => { if (s.name == scene) build(); };
        SceneManager.LoadScene(scene);
        PlayerLoop.Frame(Dt);
        PlayerLoop.Frame(Dt);
    }

    /// <summary>Registers a builder for a scene the game loads later.</summary>
    public static void OnLoad(string scene, Action build) =>
        SceneManager.sceneLoaded += (s, m) => { if (s.name == scene) build(); };

    public static string Scene => SceneManager.GetActiveScene().name;

    public static GameObject Obj(string name, float x = 0, float y = 0, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.position = new Vector3(x, y, go.transform.position.z);
        return go;
    }

    public static GameObject Obj(string name, Vector3 pos, Transform parent = null) => Obj(name, pos.x, pos.y, parent);

    /// <summary>An object taken out of the scene, to serve as a prefab.</summary>
    public static GameObject Prefab(string name) => PlayerLoop.MakePrefab(new GameObject(name));

    public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0) => Obj(name, x, y, parent.transform);

    public static Camera MainCamera(float size = 5f, float x = 0, float y = 0)
    {
        GameObject go = Obj("Main Camera", x, y);
        go.tag = "MainCamera";
        go.transform.position = new Vector3(x, y, -10);
        Camera cam = go.AddComponent<Camera>();
        cam.orthographicSize = size;
        return cam;
    }

    public static BoxCollider2D Box(GameObject go, float w = 1, float h = 1, bool trigger = false)
    {
        BoxCollider2D b = go.AddComponent<BoxCollider2D>();
        b.size = new Vector2(w, h);
        b.isTrigger = trigger;
        return b;
    }

    public static Rigidbody2D Body(GameObject go)
    {
        Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
        rb.gravityScale = 0;
        rb.bodyType = RigidbodyType2D.Kinematic;
        return rb;
    }

    public static UnityArmatureComponent Armature(GameObject go) => go.AddComponent<UnityArmatureComponent>();

    public static T UI<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    public static Button Button(string name, Transform parent = null)
    {
        Button b = UI<Button>(name, parent);
        b.gameObject.AddComponent<Image>();
        return b;
    }

    /// <summary>What a making scene holds: the kept DataManager (the dish chosen, its first phase done) and
    /// VoiceManager, the make timer and the GameManager with the dish's phase scenes.</summary>
    public static GameManager MakingScene(string dish, params string[] phaseScenes)
    {
        new GameObject("DataManager").AddComponent<DataManager>();
        new GameObject("VoiceManager").AddComponent<VoiceManager>();
        DataManager.Instance.SaveSelectDish(dish);
        Dish d = DataManager.Instance.GetDishData(dish);
        d.curPhase = 1;
        DataManager.Instance.UpdateDishData(d);
        Obj("SushiMakeTimer").AddComponent<SushiMakeTimer>().textTime = UI<Text>("Time");
        GameManager gm = Obj("GameManager").AddComponent<GameManager>();
        gm.img = UI<Image>("ScrollImage");
        gm.particleSystems = new ParticleSystem[0];
        (gm.objWhole = Obj("Whole")).SetActive(false);
        gm.objCloseBtn = Obj("Close");
        gm.objGo = Obj("Go");
        gm.scroll = Armature(Obj("Scroll"));
        gm.scrollDishData = new[] { new ScrollDishData { dishName = dish,
            phaseData = phaseScenes.Select(n => new ScrollPhaseData { animationName = n, gameName = n }).ToArray() } };
        return gm;
    }

    /// <summary>Sets a field as the scene would, private [SerializeField] ones too.</summary>
    public static void Set(object o, string field, object value) =>
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);

    public static object Get(object o, string field) =>
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);

    public static Vector3 ScreenOf(Vector3 world) => Camera.main.WorldToScreenPoint(world);

    public static void Frame() => PlayerLoop.Frame(Dt);
    public static void Frames(int n) { for (int i = 0; i < n; i++) PlayerLoop.Frame(Dt); }
    public static void Run(float seconds) => PlayerLoop.Run(seconds, Dt);

    /// <summary>Runs frames until the condition holds; false when it never did within the time.</summary>
    public static bool RunUntil(Func<bool> done, float maxSeconds = 30f)
    {
        for (float t = 0; t < maxSeconds; t += Dt)
        {
            if (done()) return true;
            PlayerLoop.Frame(Dt);
        }
        return done();
    }

    /// <summary>Presses at a world point for one frame.</summary>
    public static void Press(Vector3 world) { PlayerLoop.SetMouse(ScreenOf(world), true); Frame(); }
    public static void Press(float x, float y) => Press(new Vector3(x, y));

    /// <summary>Moves the held pointer to a world point in steps, a frame each.</summary>
    public static void DragTo(Vector3 world, int steps = 10)
    {
        Vector3 from = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        for (int i = 1; i <= steps; i++)
        {
            PlayerLoop.SetMouse(ScreenOf(Vector3.Lerp(from, world, (float)i / steps)), true);
            Frame();
        }
    }

    public static void Release() { PlayerLoop.SetMouse(Input.mousePosition, false); Frame(); }

    public static void Click(Vector3 world) { Press(world); Release(); }
    public static void Click(float x, float y) => Click(new Vector3(x, y));

    /// <summary>Press, drag and release.</summary>
    public static void Drag(Vector3 from, Vector3 to, int steps = 10) { Press(from); DragTo(to, steps); Release(); }

    public static bool Logged(string text) => Debug.messages.Any(m => m.Contains(text));
    public static int LogCount(string text) => Debug.messages.Count(m => m.Contains(text));
    public static bool Called(string text) => AndroidJavaObject.calls.Any(c => c.Contains(text));
}
