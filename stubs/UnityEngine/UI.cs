// Plain stand-in for Unity UI (UnityEngine.UI), events (UnityEngine.Events), event systems and scene management.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction a) => listeners.Add(a);
        public void RemoveListener(UnityAction a) => listeners.Remove(a);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> a) => listeners.Add(a);
        public void RemoveListener(UnityAction<T0> a) => listeners.Remove(a);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 v) { foreach (UnityAction<T0> a in listeners.ToArray()) a(v); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public abstract class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;
        public RectTransform rectTransform => transform as RectTransform;
        /// <summary>
        /// Does nothing here, so an Image keeps its sizeDelta; in Unity, Image.SetNativeSize
        /// resizes the rectangle to its sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }

        /// <summary>The top UI graphic under a screen point: its RectTransform's world position is in screen pixels.</summary>
        internal static GameObject HitUI(Vector3 screen)
        {
            GameObject best = null;
            foreach (GameObject g in PlayerLoop.SceneObjects())
            {
                if (!g.activeInHierarchy || !(g.transform is RectTransform rt)) continue;
                Graphic gr = g.components.OfType<Graphic>().FirstOrDefault(x => x.enabled && x.raycastTarget && !x.destroyed);
                if (gr == null) continue;
                // A graphic of zero size (scaled to 0 on an axis, say) covers no point.
                Vector3 scale = rt.lossyScale;
                if (scale.x * rt.rect.width == 0 || scale.y * rt.rect.height == 0) continue;
                Vector3 local = rt.InverseTransformPoint(screen);
                if (rt.rect.Contains(local)) best = g;
            }
            return best;
        }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public Type type;
    }


    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Shadow : Behaviour { public Color effectColor; }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get => targetGraphic as Image ?? GetComponent<Image>(); set => targetGraphic = value; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData) { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool _isOn = true;
        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
        public void OnPointerClick(PointerEventData eventData) { if (interactable && isActiveAndEnabled) isOn = !isOn; }
    }
    public class ScrollRect : Behaviour
    {
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }

    public class GraphicRaycaster : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public struct RaycastResult { public GameObject gameObject; }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position;
        public Vector2 pressPosition;
        public Vector2 delta;
        public GameObject pointerPress;
        public RaycastResult pointerCurrentRaycast;
        public int pointerId;
    }

    public class StandaloneInputModule : Behaviour { }

    public class EventSystem : Behaviour
    {
        static EventSystem _current;
        /// <summary>The scene's event system: the last one enabled.</summary>
        public static EventSystem current { get => _current != null ? _current : null; set => _current = value; }
        void OnEnable() { _current = this; }
        /// <summary>True when the pointer is over a UI graphic.</summary>
        public bool IsPointerOverGameObject() => PlayerLoop.HitAt(Input.mousePosition, true) != null;
        /// <summary>
        /// The pointer id is ignored and the mouse position is tested, while Unity checks the
        /// pointer with that id.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => IsPointerOverGameObject();
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active = new Scene { name = "", buildIndex = 0 };
        static readonly List<string> seen = new List<string>();
        /// <summary>Raised after a load, when the host builds the scene's objects.</summary>
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => active;
        public static void LoadScene(string name) => PlayerLoop.RequestScene(name);
        /// <summary>
        /// The mode is ignored, so an additive load replaces the scene like a single one; Unity
        /// keeps the open scenes on an additive load.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode) => PlayerLoop.RequestScene(name);
        public static void LoadScene(int index) => PlayerLoop.RequestScene(index < seen.Count ? seen[index] : index.ToString());
        internal static void Activate(string name)
        {
            if (!seen.Contains(name)) seen.Add(name);
            // buildIndex here is the order in which names were first activated, not the Build
            // Settings index Unity uses; LoadScene(int) maps back through the same list and falls
            // back to the number itself as a name.
            active = new Scene { name = name, buildIndex = seen.IndexOf(name) };
            // sceneLoaded always reports Single here, even for a load asked for as additive.
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
        internal static void Reset() { active = new Scene { name = "", buildIndex = 0 }; seen.Clear(); sceneLoaded = null; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
