// Stand-in for the Unity engine (UnityEngine): sound, drawing, particles, animation (state only) and cameras.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute, playOnAwake = true;
        public bool isPlaying { get; private set; }
        public AudioClip lastPlayed { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop or Pause, while in Unity it turns false when a clip that
        /// does not loop ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; lastPlayed = clip; }
        public void PlayOneShot(AudioClip c) { lastPlayed = c; }
        public void PlayOneShot(AudioClip c, float volumeScale) { lastPlayed = c; }
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        /// <summary>
        /// Plays nothing here, whereas Unity makes a temporary object with an AudioSource at
        /// position and plays the clip there.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }
    public partial class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public partial class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
        public Texture mainTexture;
        public int renderQueue;
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        /// <summary>
        /// Copies only colour, shader, main texture and name, not renderQueue or the stored
        /// properties, while Unity's copy takes all of them.
        /// </summary>
        public Material(Material source) { color = source.color; shader = source.shader; mainTexture = source.mainTexture; name = source.name; }
        public Material() { }
        public void SetColor(string property, Color c) { if (property == "_Color") color = c; properties[property] = c; }
        public Color GetColor(string property) => property == "_Color" ? color : properties.TryGetValue(property, out var v) ? (Color)v : Color.white;
        public void SetFloat(string property, float v) => properties[property] = v;
        public float GetFloat(string property) => properties.TryGetValue(property, out var v) ? (float)v : 0f;
        public void SetInt(string property, int v) => properties[property] = (float)v;
        public void SetTexture(string property, Texture t) => properties[property] = t;
        public void EnableKeyword(string keyword) { }
        public void DisableKeyword(string keyword) { }
        public void SetOverrideTag(string tag, string value) { }
    }
    public partial class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetColor(string name, Color c) => values[name] = c;
        public Color GetColor(string name) => values.TryGetValue(name, out var v) ? (Color)v : Color.white;
        public void SetFloat(string name, float v) => values[name] = v;
        public void Clear() => values.Clear();
    }

    public partial class Renderer : Component
    {
        public bool enabled = true;
        Material shared;
        bool instanced;
        public Material sharedMaterial { get => shared; set { shared = value; instanced = false; } }
        public Material material
        {
            get
            {
                if (!instanced) { shared = shared == null ? new Material() : new Material(shared); instanced = true; }
                return shared;
            }
            set { shared = value; instanced = true; }
        }
        /// <summary>
        /// Only one material is held, so this array has one entry and a set keeps the first, while
        /// Unity keeps each material slot.
        /// </summary>
        public Material[] materials { get => new[] { material }; set => material = value.FirstOrDefault(); }
        public Material[] sharedMaterials { get => new[] { shared }; set => sharedMaterial = value.FirstOrDefault(); }
        public int sortingOrder;
        public string sortingLayerName = "Default";
        /// <summary>
        /// Unity makes this true only when some camera sees the renderer, but here it needs only
        /// enabled and active.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
        MaterialPropertyBlock block;
        public void SetPropertyBlock(MaterialPropertyBlock b) => block = b;
        /// <summary>
        /// Leaves b unchanged, unlike Unity, which fills it with the block last set on the
        /// renderer.
        /// </summary>
        public void GetPropertyBlock(MaterialPropertyBlock b) { }
    }
    public partial class MeshRenderer : Renderer { }
    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public Vector2 size = Vector2.one;
        public override Bounds bounds => new Bounds(transform.position, Vector3.Scale(transform.lossyScale, new Vector3(size.x, size.y, 0)));
    }
    public partial class Mesh : Object { public Bounds bounds = new Bounds(Vector3.zero, Vector3.one); public Vector3[] vertices = new Vector3[0]; }
    public partial class MeshFilter : Component { public Mesh mesh = new Mesh(); public Mesh sharedMesh; }

    public partial class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
        public float characterSize = 1f;
        public Font font;
        public TextAnchor anchor;
    }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public partial class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;
        public float duration = 1f;
        public MainModule main => new MainModule(this);
        public Color startColor = Color.white;
        public bool loop;
        public void Play() => Play(true);
        public void Play(bool withChildren) { isPlaying = true; if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Play(false); }
        public void Stop() => isPlaying = false;
        /// <summary>
        /// withChildren is ignored and only this system stops, while Unity also stops the child
        /// systems when it is true.
        /// </summary>
        public void Stop(bool withChildren) => isPlaying = false;
        public void Clear() { }
        public void Pause() => isPlaying = false;
        public void Emit(int count) { }
        public partial struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxGradient startColor { get => new MinMaxGradient(ps.startColor); set => ps.startColor = value.color; }
            public bool loop { get => ps.loop; set => ps.loop = value; }
            public float duration => ps.duration;
        }
        public partial struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color c) { color = c; }
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
        }
    }

    public partial class Animator : Behaviour
    {
        public float speed = 1f;
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string lastState { get; private set; }
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters.Remove(name);
        public void SetBool(string name, bool v) => parameters[name] = v;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
        public void SetInteger(string name, int v) => parameters[name] = v;
        public void SetFloat(string name, float v) => parameters[name] = v;
        public void Play(string state) => lastState = state;
        public void Play(string state, int layer) => lastState = state;
        /// <summary>
        /// Records only the state name, whereas Unity also moves the state on the given layer to
        /// normalizedTime.
        /// </summary>
        public void Play(string state, int layer, float normalizedTime) => lastState = state;
    }
    public partial class AnimationClip : Object { public float length = 1f; }
    public partial class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool isPlaying { get; private set; }
        public bool Play() { isPlaying = true; return true; }
        public bool Play(string name) { isPlaying = true; return true; }
        public void Stop() => isPlaying = false;
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public partial class Camera : Behaviour
    {
        /// <summary>
        /// Defaults to orthographic, whereas a new Unity camera is perspective.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public float depth;
        public float aspect => (float)pixelWidth / pixelHeight;
        public Color backgroundColor;
        public CameraClearFlags clearFlags;
        public int cullingMask = -1;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        public static Camera main
        {
            get
            {
                foreach (var go in Engine.AllObjects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        var c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }

        float HalfHeight(float distance) => orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = HalfHeight(p.z), w = h * aspect;
            var local = new Vector3((p.x / pixelWidth * 2 - 1) * w, (p.y / pixelHeight * 2 - 1) * h, orthographic ? p.z : p.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(local.z), w = h * aspect;
            return new Vector3((local.x / w + 1) / 2 * pixelWidth, (local.y / h + 1) / 2 * pixelHeight, local.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 p) => ScreenToWorldPoint(new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z));
        public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
        public Ray ScreenPointToRay(Vector3 p)
        {
            if (orthographic)
                return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward);
            var far = ScreenToWorldPoint(new Vector3(p.x, p.y, 1));
            return new Ray(transform.position, far - transform.position);
        }
    }

}
