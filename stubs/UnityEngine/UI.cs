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
        public int GetPersistentEventCount() => 0;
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
        public void SetNativeSize() { }
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color.a = alpha; }

        /// <summary>The top UI graphic under a screen point: its RectTransform's world position is in screen pixels.</summary>
        internal static GameObject HitUI(Vector3 screen)
        {
            GameObject best = null;
            foreach (GameObject g in PlayerLoop.SceneObjects())
            {
                if (!g.activeInHierarchy || !(g.transform is RectTransform rt)) continue;
                Graphic gr = g.components.OfType<Graphic>().FirstOrDefault(x => x.enabled && x.raycastTarget && !x.destroyed);
                if (gr == null) continue;
                Vector3 local = rt.InverseTransformPoint(screen);
                if (rt.rect.Contains(local)) best = g;
            }
            return best;
        }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public Sprite sprite;
        public Sprite overrideSprite { get => sprite; set => sprite = value; }
        public float fillAmount = 1f;
        public Type type;
        public FillMethod fillMethod;
        public bool preserveAspect;
    }

    public class RawImage : MaskableGraphic { public Texture texture; }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
        public Font font;
    }
    public class Font : Object { }

    public class Shadow : Behaviour { public Color effectColor; }
    public class Outline : Shadow { }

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
        public ToggleGroup group;
        bool _isOn = true;
        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                if (value && group != null) foreach (Toggle t in group.toggles.Where(t => t != this).ToArray()) t.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
        public void SetIsOnWithoutNotify(bool v) => _isOn = v;
        public void OnPointerClick(PointerEventData eventData) { if (interactable && isActiveAndEnabled) isOn = !isOn; }
    }
    public class ToggleGroup : Behaviour
    {
        internal List<Toggle> toggles => FindObjectsOfType<Toggle>().Where(t => t.group == this).ToList();
        public bool allowSwitchOff;
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue, maxValue = 1f;
        float _value;
        public float value { get => _value; set { float v = Mathf.Clamp(value, minValue, maxValue); if (v == _value) return; _value = v; onValueChanged.Invoke(v); } }
    }

    public class ScrollRect : Behaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public bool horizontal = true, vertical = true;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        Vector2 _normalized;
        public Vector2 normalizedPosition { get => _normalized; set { _normalized = value; onValueChanged.Invoke(value); } }
        public float horizontalNormalizedPosition { get => _normalized.x; set => normalizedPosition = new Vector2(value, _normalized.y); }
        public float verticalNormalizedPosition { get => _normalized.y; set => normalizedPosition = new Vector2(_normalized.x, value); }
    }

    public class CanvasScaler : Behaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float matchWidthOrHeight;
    }

    public class GraphicRaycaster : Behaviour { }
    public class Mask : Behaviour { }
    public class LayoutElement : Behaviour { }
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
        public GameObject selectedObject;
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position;
        public Vector2 pressPosition;
        public Vector2 delta;
        public GameObject pointerPress;
        public GameObject pointerEnter;
        public RaycastResult pointerCurrentRaycast;
        public int pointerId;
    }

    public class BaseInputModule : Behaviour { }
    public class StandaloneInputModule : BaseInputModule { }

    public class EventSystem : Behaviour
    {
        static EventSystem _current;
        /// <summary>The scene's event system: the last one enabled.</summary>
        public static EventSystem current { get => _current != null ? _current : null; set => _current = value; }
        void OnEnable() { _current = this; }
        /// <summary>True when the pointer is over a UI graphic.</summary>
        public bool IsPointerOverGameObject() => PlayerLoop.HitAt(Input.mousePosition, true) != null;
        public bool IsPointerOverGameObject(int pointerId) => IsPointerOverGameObject();
        public GameObject currentSelectedGameObject { get; set; }
        public void SetSelectedGameObject(GameObject go) => currentSelectedGameObject = go;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded => name != null;
        public bool IsValid() => name != null;
    }

    public static class SceneManager
    {
        static Scene active = new Scene { name = "", buildIndex = 0 };
        static readonly List<string> seen = new List<string>();
        /// <summary>Raised after a load, when the host builds the scene's objects.</summary>
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => active;
        public static void LoadScene(string name) => PlayerLoop.RequestScene(name);
        public static void LoadScene(string name, LoadSceneMode mode) => PlayerLoop.RequestScene(name);
        public static void LoadScene(int index) => PlayerLoop.RequestScene(index < seen.Count ? seen[index] : index.ToString());
        internal static void Activate(string name)
        {
            if (!seen.Contains(name)) seen.Add(name);
            active = new Scene { name = name, buildIndex = seen.IndexOf(name) };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
        internal static void Reset() { active = new Scene { name = "", buildIndex = 0 }; seen.Clear(); sceneLoaded = null; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
