// Plain stand-in for Unity: the host-facing player loop (frames, messages, coroutines, Invoke, destroys, scene loads, input).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal float waitLeft;
        internal bool stopped, done;
    }
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }

    /// <summary>
    /// The host's side of the engine: it runs frames, feeds input and serves prefabs. Everything runs
    /// on the calling thread.
    /// </summary>
    public static class PlayerLoop
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        class InvokeEntry { public MonoBehaviour target; public string method; public float left, repeat; public bool cancelled; }
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        class PendingDestroy { public Object obj; public float left; }
        static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        /// <summary>Per-frame work of the plug-in stand-ins (tweens, armatures), run on scaled time.</summary>
        internal static readonly List<Action<float>> tickers = new List<Action<float>>();
        static string pendingScene;
        static float fixedAccumulator;
        static GameObject pressedObject, hoverObject;
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        // ---- host-facing ----

        /// <summary>Runs one frame of dt seconds (unscaled).</summary>
        public static void Frame(float dt)
        {
            Time.BeginFrame(dt);
            Input.BeginFrame();
            PointerEvents();
            fixedAccumulator += Time.deltaTime;
            int steps = 0;
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0 && steps < 50)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                steps++;
                Time.inFixed = true;
                ForEachBehaviour(b => { if (b.started) Call(b, "FixedUpdate"); });
                Physics2D.Step(Time.fixedDeltaTime);
                Time.inFixed = false;
            }
            if (Time.fixedDeltaTime > 0 && fixedAccumulator > Time.fixedDeltaTime) fixedAccumulator = 0;
            StartPending();
            ForEachBehaviour(b => { if (b.started) Call(b, "Update"); });
            RunCoroutines();
            RunInvokes();
            foreach (Action<float> t in tickers.ToArray()) t(Time.deltaTime);
            ForEachBehaviour(b => { if (b.started) Call(b, "LateUpdate"); });
            // OnGUI runs once per frame here, like the other messages; Unity calls it once for
            // each GUI event, so at least a layout and a repaint pass each frame.
            ForEachBehaviour(b => { if (b.started) Call(b, "OnGUI"); });
            RunDestroys();
            if (pendingScene != null) DoLoadScene();
            Input.EndFrame();
        }

        /// <summary>Runs frames of 1/60 s for the given seconds.</summary>
        public static void Run(float seconds) => Run(seconds, 1f / 60f);
        public static void Run(float seconds, float dt)
        {
            int n = Math.Max(1, (int)Math.Round(seconds / dt));
            for (int i = 0; i < n; i++) Frame(dt);
        }

        /// <summary>Moves the pointer to a screen position; held is the state of the left button (and of a touch).</summary>
        public static void SetMouse(Vector3 screenPosition, bool held) => Input.SetMouse(screenPosition, held);
        public static void SetTouches(int count) => Input.touchCount = count;
        /// <summary>The key counts as pressed on the next frame.</summary>
        public static void PressKey(KeyCode key) => Input.PressKey(key);

        /// <summary>The app goes to the background (true) or comes back (false): every object gets OnApplicationPause.</summary>
        public static void Pause(bool paused)
        {
            foreach (GameObject g in SceneObjects()) g.SendMessage("OnApplicationPause", paused);
        }

        /// <summary>Takes an object (and its children) out of the scene so that it can serve as a prefab.
        /// Components added to it afterwards do not wake.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.transform.SetParent(null, true);
            go.isPrefab = true;
            return go;
        }

        /// <summary>Serves an asset (a prefab, say) through Resources.Load at the path.</summary>
        public static void AddResource(string path, Object asset) => resources[path] = asset;

        /// <summary>Clears objects, time, input, PlayerPrefs and gives a fresh empty persistentDataPath.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
            objects.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); resources.Clear(); tickers.Clear();
            pendingScene = null; fixedAccumulator = 0; pressedObject = hoverObject = null;
            Time.Reset(); Input.Reset(); PlayerPrefs.DeleteAll(); Screen.Reset(); Physics2D.Reset();
            Application.NewDataPath();
            UnityEngine.SceneManagement.SceneManager.Reset();
            EventSystem.current = null;
            Debug.messages.Clear();
            AndroidJavaObject.calls.Clear();
            ResetHooks?.Invoke();
        }
        internal static event Action ResetHooks;

        // ---- objects ----

        internal static void Register(GameObject go) => objects.Add(go);
        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => g.InScene).ToArray();

        static void ForEachBehaviour(Action<Behaviour> action)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.InScene || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is Behaviour b && !b.destroyed && b.enabled && go.activeInHierarchy) action(b);
            }
        }

        /// <summary>An object destroyed (without delay) before its Start, in Awake say, never starts.</summary>
        static bool DestroyedThisFrame(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parentField)
                if (t.gameObject.destroyPending) return true;
            return false;
        }

        static void StartPending()
        {
            ForEachBehaviour(b =>
            {
                if (b.started || b.destroyPending || DestroyedThisFrame(b.gameObject)) return;
                b.started = true;
                object r = Call(b, "Start");
                if (r is IEnumerator e && b is MonoBehaviour m) StartCoroutine(m, e);
            });
        }

        internal static void Wake(Behaviour b)
        {
            if (b.awoken || b.destroyed) return;
            b.awoken = true;
            Call(b, "Awake");
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            methodCache[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a message method by name (private too) if the component has it.</summary>
        internal static object Call(Component c, string name, object arg = null)
        {
            if (c.destroyed || c.gameObject == null) return null;
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg };
            try
            {
                return m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                // An exception thrown by a message method leaves Frame here and skips the rest of
                // that frame. Unity logs such an exception and goes on calling the other
                // components' callbacks.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return null;
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj.destroyPending && t <= 0f) return;
            if (t <= 0f) obj.destroyPending = true;
            destroys.Add(new PendingDestroy { obj = obj, left = t });
        }

        static void RunDestroys()
        {
            List<PendingDestroy> due = new List<PendingDestroy>();
            foreach (PendingDestroy d in destroys.ToArray())
            {
                if (d.left > 0f) { d.left -= Time.deltaTime; if (d.left > 0f) continue; }
                due.Add(d);
            }
            foreach (PendingDestroy d in due) { destroys.Remove(d); DestroyNow(d.obj); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                go.transform.CollectTree(tree);
                bool inScene = go.InScene;
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray()) KillComponent(c, inScene && g.activeInHierarchy);
                go.transform.parentField?.children.Remove(go.transform);
                go.transform.parentField = null;
                foreach (GameObject g in tree) { g.destroyed = true; objects.Remove(g); }
            }
            else if (obj is Component c)
            {
                if (c is Transform) return;
                KillComponent(c, c.gameObject.InScene && c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void KillComponent(Component c, bool live)
        {
            if (c.destroyed) return;
            if (c is Behaviour b && live && b.awoken)
            {
                if (b.enabled) Call(b, "OnDisable");
                Call(b, "OnDestroy");
            }
            c.destroyed = true;
            if (c is MonoBehaviour m) { StopCoroutinesOf(m); CancelInvoke(m, null); }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            Coroutine co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines) if (c.owner == (object)owner && c.root == routine) c.stopped = true;
        }
        internal static void StopCoroutinesOf(Behaviour owner)
        {
            foreach (Coroutine c in coroutines) if (c.owner == (object)owner) c.stopped = true;
        }

        static bool Alive(Coroutine co) => !co.stopped && !co.done && !co.owner.destroyed && co.owner.gameObject.activeInHierarchy;

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!Alive(co)) { coroutines.Remove(co); continue; }
                object w = co.waiting;
                bool ready;
                switch (w)
                {
                    case null: ready = true; break;
                    case WaitForSeconds _: co.waitLeft -= Time.deltaTime; ready = co.waitLeft <= 0f; break;
                    // Any other yielded value resumes the coroutine on the next frame here,
                    // including a Coroutine, WaitForEndOfFrame and WaitUntil. Unity waits for a
                    // yielded Coroutine to finish and handles each of the others by its own rule.
                    default: ready = true; break;
                }
                if (ready) Step(co);
                if (co.done) coroutines.Remove(co);
            }
        }

        static void Step(Coroutine co)
        {
            while (co.stack.Count > 0 && Alive(co))
            {
                IEnumerator top = co.stack.Peek();
                if (!top.MoveNext()) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is Coroutine)) { co.stack.Push(nested); continue; }
                co.waiting = y;
                if (y is WaitForSeconds s) co.waitLeft = s.seconds;
                return;
            }
            co.done = true;
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { target = target, method = method, left = time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            foreach (InvokeEntry e in invokes)
                if (e.target == (object)target && (method == null || e.method == method)) e.cancelled = true;
            invokes.RemoveAll(e => e.cancelled);
        }
        internal static bool IsInvoking(MonoBehaviour target, string method) =>
            invokes.Any(e => !e.cancelled && e.target == (object)target && (method == null || e.method == method));

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.cancelled || e.target.destroyed) { invokes.Remove(e); continue; }
                e.left -= Time.deltaTime;
                if (e.left > 0f) continue;
                if (e.repeat > 0f) e.left += e.repeat; else invokes.Remove(e);
                if (e.target.enabled || e.repeat <= 0f)
                {
                    MethodInfo m = FindMethod(e.target.GetType(), e.method);
                    if (m == null) { Debug.LogWarning("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called."); continue; }
                    Call(e.target, e.method);
                }
            }
        }

        // ---- scenes ----

        internal static void RequestScene(string name) => pendingScene = name;

        static void DoLoadScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parentField == null && !go.keepOnLoad && !go.destroyed && !go.isPrefab) DestroyNow(go);
            destroys.RemoveAll(d => d.obj.destroyed);
            pressedObject = hoverObject = null;
            UnityEngine.SceneManagement.SceneManager.Activate(name);
            // What the new scene destroys while it loads (a duplicate kept object, in its Awake) is gone before the first Start.
            foreach (PendingDestroy d in destroys.Where(d => d.left <= 0f).ToArray()) { destroys.Remove(d); DestroyNow(d.obj); }
        }

        // ---- pointer ----

        /// <summary>The top object under a screen point: UI rectangles first, then 2D colliders nearest the camera.</summary>
        internal static GameObject HitAt(Vector3 screen, bool uiOnly)
        {
            GameObject ui = UnityEngine.UI.Graphic.HitUI(screen);
            if (ui != null || uiOnly) return ui;
            Camera cam = Camera.main;
            if (cam == null) return null;
            Vector3 world = cam.ScreenToWorldPoint(screen);
            Collider2D best = null;
            foreach (Collider2D c in Physics2D.AllColliders())
                if (c.OverlapPoint(world) && (best == null || c.transform.position.z < best.transform.position.z)) best = c;
            return best?.gameObject;
        }

        static void PointerEvents()
        {
            Vector3 mp = Input.mousePosition;
            GameObject over = HitAt(mp, false);
            PointerEventData data = new PointerEventData(EventSystem.current) { position = mp, pointerCurrentRaycast = new RaycastResult { gameObject = over } };
            if (over != hoverObject)
            {
                if (hoverObject != null) Bubble<IPointerExitHandler>(hoverObject, h => h.OnPointerExit(data));
                if (over != null) Bubble<IPointerEnterHandler>(over, h => h.OnPointerEnter(data));
                hoverObject = over;
            }
            if (Input.GetMouseButtonDown(0) && over != null)
            {
                pressedObject = over;
                data.pressPosition = mp;
                data.pointerPress = over;
                // OnMouseDown and the other OnMouse messages go to whatever HitAt found, so a UI
                // object can receive them, and a collider lying under a UI rectangle gets none.
                // Unity sends OnMouse messages only to objects with colliders, found by its own
                // raycast, whether or not UI covers them.
                over.SendMessage("OnMouseDown");
                Bubble<IPointerDownHandler>(over, h => h.OnPointerDown(data));
            }
            else if (Input.GetMouseButton(0) && pressedObject != null && !pressedObject.destroyed)
            {
                pressedObject.SendMessage("OnMouseDrag");
            }
            if (Input.GetMouseButtonUp(0) && pressedObject != null)
            {
                GameObject p = pressedObject;
                pressedObject = null;
                data.pointerPress = p;
                if (!p.destroyed) p.SendMessage("OnMouseUp");
                if (!p.destroyed) Bubble<IPointerUpHandler>(p, h => h.OnPointerUp(data));
                if (over == p && !p.destroyed)
                {
                    p.SendMessage("OnMouseUpAsButton");
                    Bubble<IPointerClickHandler>(p, h => h.OnPointerClick(data));
                }
            }
        }

        static void Bubble<T>(GameObject go, Action<T> call) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parentField)
            {
                T[] hs = t.gameObject.components.Where(c => !c.destroyed && (!(c is Behaviour b) || b.enabled)).OfType<T>().ToArray();
                if (hs.Length == 0) continue;
                foreach (T h in hs) call(h);
                return;
            }
        }
    }
}
