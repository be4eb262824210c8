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
        public float depth;
        public float aspect => (float)Screen.width / Screen.height;
        /// <summary>The first enabled camera tagged MainCamera (or, when none is tagged, the first enabled one).</summary>
        public static Camera main
        {
            get
            {
                Camera[] all = FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
                // When no enabled camera is tagged MainCamera this stub falls back to the first
                // enabled one, unlike Unity, which then gives null.
                return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }
        /// <summary>
        /// Always an orthographic view looking along +z in this stub, whatever orthographic holds,
        /// unlike Unity, which projects through a perspective frustum when orthographic is false.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 p = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(p.x + (s.x / Screen.width * 2f - 1f) * w, p.y + (s.y / Screen.height * 2f - 1f) * h, p.z + s.z);
        }
        /// <summary>
        /// The same fixed orthographic mapping, and so the same difference from Unity when
        /// orthographic is false.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(((v.x - p.x) / w + 1f) / 2f * Screen.width, ((v.y - p.y) / h + 1f) / 2f * Screen.height, v.z - p.z);
        }
        public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.forward);
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Material() { }
        /// <summary>
        /// Texture offsets are not carried over in this stub, unlike Unity, whose copy constructor
        /// copies every property of the source material.
        /// </summary>
        public Material(Material m) { if (m != null) { colors = new Dictionary<string, Color>(m.colors); name = m.name; } }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Color GetColor(string n) => colors.TryGetValue(n, out Color c) ? c : Color.white;
        public void SetColor(string n, Color c) => colors[n] = c;
        public void SetTextureOffset(string n, Vector2 o) => offsets[n] = o;
        /// <summary>
        /// The value is dropped in this stub, unlike Unity, where the material keeps it for the
        /// shader.
        /// </summary>
        public void SetFloat(string n, float v) { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        Material _material;
        /// <summary>Like Unity, the first read gives this renderer its own copy.</summary>
        public Material material
        {
            get { if (!ownMaterial) { _material = new Material(_material); ownMaterial = true; } return _material; }
            set { _material = value; ownMaterial = true; }
        }
        bool ownMaterial;
        /// <summary>
        /// Bounds here are just the transform's position and lossy scale, unlike Unity, which uses
        /// the extent of the mesh or sprite being drawn.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
    }
    public sealed class MeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        public Color startColor = Color.white, endColor = Color.white;
        public int positionCount
        {
            get => positions.Length;
            set { Vector3[] n = new Vector3[value]; Array.Copy(positions, n, Math.Min(value, positions.Length)); positions = n; }
        }
        public void SetPosition(int i, Vector3 p) => positions[i] = p;
        public Vector3 GetPosition(int i) => positions[i];
    }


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
        /// <summary>
        /// Pausing leaves children alone and makes isStopped true in this stub, unlike Unity, which
        /// by default pauses children too and reports a paused system as neither playing nor
        /// stopped.
        /// </summary>
        public void Pause() => playing = false;
        public void Clear() { }
        public MainModule main => new MainModule();
        /// <summary>
        /// Duration is always 1 and loop is never kept, since each read builds a new struct, unlike
        /// Unity, where both come from the system's own settings.
        /// </summary>
        public struct MainModule { public float duration => 1f; public bool loop { get; set; } }
    }

    /// <summary>Keeps parameters and the played state; there are no clips to run.</summary>
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1f;
        public string lastPlayed;
        public void SetInteger(string n, int v) => parameters[n] = v;
        public int GetInteger(string n) => parameters.TryGetValue(n, out object v) && v is int i ? i : 0;
        public void SetBool(string n, bool v) => parameters[n] = v;
        public void SetFloat(string n, float v) => parameters[n] = v;
        public float GetFloat(string n) => parameters.TryGetValue(n, out object v) && v is float f ? f : 0f;
        public void Play(string state) => lastPlayed = state;
        public void Play(string state, int layer, float normalizedTime) => lastPlayed = state;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute, playOnAwake = true;
        bool playing;
        public bool isPlaying => playing && !destroyed;
        public void Play() { playing = clip != null; }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float v) { }
        public void Stop() => playing = false;
        public void Pause() => playing = false;
        public float time;
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }
}
