// Plain stand-in for Unity: camera, renderers, materials, particles, Animator and AudioSource (they keep their values; nothing is drawn or heard).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float fieldOfView = 60f;
        public Color backgroundColor;
        public float depth;
        public int cullingMask = -1;
        public float aspect => (float)Screen.width / Screen.height;
        /// <summary>The first enabled camera tagged MainCamera (or, when none is tagged, the first enabled one).</summary>
        public static Camera main
        {
            get
            {
                Camera[] all = FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
                return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 p = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(p.x + (s.x / Screen.width * 2f - 1f) * w, p.y + (s.y / Screen.height * 2f - 1f) * h, p.z + s.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(((v.x - p.x) / w + 1f) / 2f * Screen.width, ((v.y - p.y) / h + 1f) / 2f * Screen.height, v.z - p.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        public Vector3 WorldToViewportPoint(Vector3 v) => ScreenToViewportPoint(WorldToScreenPoint(v));
        public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.forward);
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Material() { }
        public Material(Material m) { if (m != null) { colors = new Dictionary<string, Color>(m.colors); name = m.name; } }
        public Material(Shader s) { }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get; set; }
        public Shader shader { get; set; }
        public Color GetColor(string n) => colors.TryGetValue(n, out Color c) ? c : Color.white;
        public void SetColor(string n, Color c) => colors[n] = c;
        public void SetTextureOffset(string n, Vector2 o) => offsets[n] = o;
        public Vector2 GetTextureOffset(string n) => offsets.TryGetValue(n, out Vector2 o) ? o : Vector2.zero;
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public void SetFloat(string n, float v) { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        Material _material;
        public Material sharedMaterial { get => _material ?? (_material = new Material()); set => _material = value; }
        /// <summary>Like Unity, the first read gives this renderer its own copy.</summary>
        public Material material
        {
            get { if (!ownMaterial) { _material = new Material(_material); ownMaterial = true; } return _material; }
            set { _material = value; ownMaterial = true; }
        }
        bool ownMaterial;
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
        public bool isVisible => enabled && gameObject.activeInHierarchy;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public Vector2 size = Vector2.one;
    }
    public sealed class MeshRenderer : Renderer { }
    public sealed class MeshFilter : Component { }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        public float startWidth = 1f, endWidth = 1f;
        public Color startColor = Color.white, endColor = Color.white;
        public bool useWorldSpace = true;
        public int positionCount
        {
            get => positions.Length;
            set { Vector3[] n = new Vector3[value]; Array.Copy(positions, n, Math.Min(value, positions.Length)); positions = n; }
        }
        public void SetVertexCount(int n) => positionCount = n;
        public void SetPosition(int i, Vector3 p) => positions[i] = p;
        public Vector3 GetPosition(int i) => positions[i];
        public void SetPositions(Vector3[] ps) { positions = (Vector3[])ps.Clone(); }
    }

    public sealed class TrailRenderer : Renderer { public float time = 5f; public void Clear() { } }

    public sealed class ParticleSystem : Component
    {
        bool playing;
        public bool isPlaying => playing;
        public bool isStopped => !playing;
        public bool playOnAwake = true;
        public Color startColor = Color.white;
        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            playing = true;
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.playing = true;
        }
        public void Stop() { playing = false; foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.playing = false; }
        public void Pause() => playing = false;
        public void Clear() { }
        public void Simulate(float t) { }
        public MainModule main => new MainModule();
        public struct MainModule { public float duration => 1f; public bool loop { get; set; } }
    }

    /// <summary>Keeps parameters and the played state; there are no clips to run.</summary>
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1f;
        public string lastPlayed;
        public RuntimeAnimatorController runtimeAnimatorController;
        public void SetInteger(string n, int v) => parameters[n] = v;
        public int GetInteger(string n) => parameters.TryGetValue(n, out object v) && v is int i ? i : 0;
        public void SetBool(string n, bool v) => parameters[n] = v;
        public bool GetBool(string n) => parameters.TryGetValue(n, out object v) && v is bool b && b;
        public void SetFloat(string n, float v) => parameters[n] = v;
        public float GetFloat(string n) => parameters.TryGetValue(n, out object v) && v is float f ? f : 0f;
        public void SetTrigger(string n) => parameters[n] = true;
        public void ResetTrigger(string n) => parameters.Remove(n);
        public void Play(string state) => lastPlayed = state;
        public void Play(string state, int layer, float normalizedTime) => lastPlayed = state;
        public void Rebind() { }
    }
    public class RuntimeAnimatorController : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute, playOnAwake = true;
        public float volume = 1f, pitch = 1f;
        bool playing;
        public bool isPlaying => playing && !destroyed;
        public void Play() { playing = clip != null; }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float v) { }
        public void Stop() => playing = false;
        public void Pause() => playing = false;
        public void UnPause() => playing = clip != null;
        public float time;
    }
    public sealed class AudioListener : Behaviour { public static float volume = 1f; public static bool pause; }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public float planeDistance = 100f;
        public bool overrideSorting;
    }
    public sealed class CanvasGroup : Behaviour { public float alpha = 1f; public bool interactable = true, blocksRaycasts = true; }
}
