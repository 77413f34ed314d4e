// Stand-in for the Unity engine (UnityEngine): application, screen, input, logging, PlayerPrefs and Resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11, WindowsPlayer = 2, OSXEditor = 0 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static partial class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => true;
        public static string version => "1.0";
        public static string identifier => "com.games.hall";
        public static string productName => "Games";
        public static int targetFrameRate { get; set; } = 60;
        public static bool runInBackground { get; set; }
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAMES_DATA");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(AppContext.BaseDirectory, "data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static string temporaryCachePath => persistentDataPath;
        public static void Quit() => Engine.Quit();
        public static readonly List<string> OpenedUrls = new List<string>();
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
    }

    public static partial class Screen
    {
        public static int width => 720;
        public static int height => 1280;
        public static float dpi => 320;
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool fullScreen { get; set; } = true;
    }
    public static partial class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
    public static partial class QualitySettings { public static int vSyncCount { get; set; } }
    public static partial class SystemInfo
    {
        public static int processorCount => Environment.ProcessorCount;
        public static string deviceUniqueIdentifier => "device-0";
        public static string deviceModel => "stand-in";
    }

    public static partial class Debug
    {
        public static bool Quiet;
        static void Write(string kind, object message)
        {
            if (!Quiet) Console.WriteLine(kind + message);
        }
        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogError(object message)
        {
            Engine.Errors.Add(message?.ToString());
            Write("Error: ", message);
        }
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception e) => LogError(e.ToString());
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c, float d) { }
        public static void DrawRay(Vector3 a, Vector3 b) { }
        public static void DrawRay(Vector3 a, Vector3 b, Color c) { }
        public static void DrawRay(Vector3 a, Vector3 b, Color c, float d) { }
    }

    /// A real store kept in a file under Application.persistentDataPath, written on every change.
    public static partial class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = File.Exists(FilePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, string>();
                return values;
            }
        }
        internal static void Reload() => values = null;
        static void Set(string key, string value) { Values[key] = value; Save(); }
        static string Get(string key, char kind) => Values.TryGetValue(key, out var v) && v.Length > 0 && v[0] == kind ? v.Substring(2) : null;

        public static void SetInt(string key, int value) => Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "s:" + value);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, 'f') is string v ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            if (values == null) return;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }

    // ---- assets: text from Resources/ files, prefabs from the host's builders, art as blank placeholders ----
    public partial class TextAsset : Object
    {
        public string text { get; }
        public byte[] bytes { get; }
        public TextAsset(string text) { this.text = text; bytes = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] data) { bytes = data; text = System.Text.Encoding.UTF8.GetString(data); }
    }
    public partial class Texture : Object { public int width = 1, height = 1; public FilterMode filterMode; public TextureWrapMode wrapMode; }
    public partial class Texture2D : Texture
    {
        Color[] pixels = new Color[1];
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public bool LoadImage(byte[] data) => data != null && data.Length > 0;
        public void Apply() { }
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        public void SetPixel(int x, int y, Color c) => pixels[y * width + x] = c;
        public byte[] EncodeToPNG() => new byte[0];
    }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public partial class Sprite : Object
    {
        public Texture2D texture = new Texture2D();
        public Rect rect;
        public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
        public Vector2 pivot;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);
    }
    public partial class AudioClip : Object { public float length = 1f; }
    public partial class Font : Object { public Font() { } public Font(string name) { this.name = name; } }
    public partial class Shader : Object { public static Shader Find(string name) => new Shader { name = name }; }

    public partial class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }

    public static partial class Resources
    {
        static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
        static readonly string[] textExtensions = { "", ".txt", ".bytes", ".csv", ".json", ".xml", ".html", ".tsv", ".yaml" };

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (type == null || type == typeof(Object))
                return (Object)Engine.Prefab(path) ?? LoadText(path);
            if (type == typeof(GameObject)) return Engine.Prefab(path);
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = Engine.Prefab(path);
                return go == null ? null : go.GetComponent(type);
            }
            if (type == typeof(TextAsset)) return LoadText(path);
            string key = type.Name + ":" + path;
            if (!placeholders.TryGetValue(key, out var asset))
            {
                asset = (Object)Activator.CreateInstance(type);
                asset.name = path.Substring(path.LastIndexOf('/') + 1);
                placeholders[key] = asset;
            }
            return asset;
        }
        public static T[] LoadAll<T>(string path) where T : Object => LoadSheet<T>(path) ?? new[] { Load<T>(path) }.Where(a => a != null).ToArray();
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest();
            Engine.NextFrame(() => { request.asset = Load(path, type); request.Finish(); });
            return request;
        }
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }
        public static void UnloadAsset(Object asset) { }

        static TextAsset LoadText(string path)
        {
            string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (var ext in textExtensions)
                if (File.Exists(basePath + ext)) return new TextAsset(File.ReadAllBytes(basePath + ext)) { name = Path.GetFileName(path) };
            return null;
        }
    }

    // ---- input fed by the host: keys, mouse button 0 and one touch ----
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Home = 278, Menu = 319, Mouse0 = 323 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static partial class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static bool pointerHeld, pointerDown, pointerUp, pointerMoved;
        static Vector2 pointer, pointerDelta;
        static Touch? second;
        public static bool multiTouchEnabled { get; set; }

        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); pointerHeld = pointerDown = pointerUp = pointerMoved = false; second = null; }
        internal static void EndFrame()
        {
            foreach (var k in up) held.Remove(k);
            down.Clear(); up.Clear();
            pointerDown = pointerUp = pointerMoved = false; pointerDelta = Vector2.zero;
            if (second?.phase == TouchPhase.Ended) second = null;
            else if (second != null) second = new Touch { fingerId = 1, position = second.Value.position, phase = TouchPhase.Stationary, tapCount = 1 };
        }

        /// A second finger, for pinches: pressed, moved to a point, or lifted (null) before the next frame.
        public static void SecondTouch(Vector2? at)
        {
            var phase = at == null ? TouchPhase.Ended : second == null ? TouchPhase.Began : TouchPhase.Moved;
            var p = at ?? second.Value.position;
            second = new Touch { fingerId = 1, position = p, deltaPosition = second == null ? Vector2.zero : p - second.Value.position, phase = phase, tapCount = 1, deltaTime = Engine.Step };
        }

        // Host side: what the player does before the next frame.
        public static void PressKey(KeyCode key) { held.Add(key); down.Add(key); up.Add(key); }
        public static void Press(float x, float y) { pointer = new Vector2(x, y); pointerDelta = Vector2.zero; pointerHeld = pointerDown = true; }
        public static void Move(float x, float y) { var p = new Vector2(x, y); pointerDelta = p - pointer; pointer = p; pointerMoved = true; }
        public static void Release(float x, float y) { Move(x, y); pointerMoved = false; pointerHeld = false; pointerUp = true; }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetKey(string name) => Enum.TryParse(name, true, out KeyCode k) && GetKey(k);
        public static bool GetKeyDown(string name) => Enum.TryParse(name, true, out KeyCode k) && GetKeyDown(k);
        public static bool anyKey => held.Count > 0 || pointerHeld || pointerUp;
        public static bool anyKeyDown => down.Count > 0 || pointerDown;
        public static bool GetMouseButton(int button) => button == 0 && (pointerHeld || pointerUp && pointerDown);
        public static bool GetMouseButtonDown(int button) => button == 0 && pointerDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && pointerUp;
        public static Vector3 mousePosition => pointer;
        public static float GetAxis(string axis) => axis == "Mouse X" ? pointerDelta.x * 0.1f : axis == "Mouse Y" ? pointerDelta.y * 0.1f : 0f;
        public static float GetAxisRaw(string axis) => GetAxis(axis);
        public static int touchCount => (pointerHeld || pointerUp ? 1 : 0) + (second == null ? 0 : 1);
        public static Touch GetTouch(int index)
        {
            if (index == 1 && second != null) return second.Value;
            if (index != 0 || touchCount == 0) throw new ArgumentException("Index out of bounds.");
            var phase = pointerDown ? TouchPhase.Began : pointerUp ? TouchPhase.Ended : pointerMoved ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { position = pointer, deltaPosition = pointerDelta, phase = phase, tapCount = 1, deltaTime = Time.deltaTime };
        }
        public static Touch[] touches => Enumerable.Range(0, touchCount).Select(GetTouch).ToArray();
    }
}
