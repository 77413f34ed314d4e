// Stand-in for the Unity engine (UnityEngine): the frame loop, messages, coroutines, scenes and time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// The engine's player loop, driven by the host: Frame() runs one fixed-step frame.
    public static partial class Engine
    {
        public const float Step = 0.02f;
        internal static int buildingPrefab, buildingScene;
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(float time, Action action)> delayed = new List<(float, Action)>();
        static List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static string pendingScene;
        static AsyncOperation pendingOperation;
        internal static Action physicsStep;
        public static readonly List<string> Errors = new List<string>();
        public static bool QuitRequested { get; internal set; }
        public static string ActiveScene { get; private set; } = "";

        public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;
        public static void RegisterPrefab(string path, Func<GameObject> build) => prefabBuilders[path] = build;

        /// The template object a prefab path stands for, built once; null when nothing builds it.
        public static GameObject Prefab(string path)
        {
            if (prefabs.TryGetValue(path, out var go) && go != null) return go;
            if (!prefabBuilders.TryGetValue(path, out var build)) return null;
            buildingPrefab++;
            try { go = build(); }
            finally { buildingPrefab--; }
            foreach (var g in go.transform.SelfAndDescendants(true)) g.isPrefab = true;
            return prefabs[path] = go;
        }

        /// Builds objects as a scene file would: their Awake runs once all of them exist.
        public static GameObject[] BuildObjects(Action build)
        {
            var before = new HashSet<GameObject>(objects);
            buildingScene++;
            try { build(); }
            finally { buildingScene--; }
            var roots = Roots().Where(g => !before.Contains(g)).ToArray();
            if (buildingScene == 0) foreach (var r in roots) AwakeTree(r);
            return roots;
        }

        /// Forgets every object, timer, input and error; the next run starts from nothing.
        public static void Reset()
        {
            foreach (var go in Roots().ToList()) DestroyNow(go);
            objects.Clear(); delayed.Clear(); nextFrame.Clear(); destroyQueue.Clear(); prefabs.Clear(); Errors.Clear();
            pendingScene = null; pendingOperation = null; QuitRequested = false; ActiveScene = "";
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
            ResetStatics?.Invoke();
        }
        public static event Action ResetStatics;

        public static void LoadScene(string name) { SceneManager.LoadScene(name); Frame(); }

        internal static AsyncOperation RequestScene(string name)
        {
            if (!sceneBuilders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            pendingScene = name;
            return pendingOperation = new AsyncOperation();
        }

        static void DoLoadScene()
        {
            string name = pendingScene; var op = pendingOperation;
            pendingScene = null; pendingOperation = null;
            foreach (var go in Roots().Where(g => !g.keepOnLoad).ToList()) DestroyNow(go);
            ActiveScene = name;
            BuildObjects(sceneBuilders[name]);
            if (op != null) op.Finish();
            SceneManager.RaiseLoaded(name);
        }

        public static void Frames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Frame(); }
        public static void Wait(float seconds) => Frames((int)Math.Ceiling(seconds / Step - 1e-4));

        /// <summary>
        /// Each call runs exactly one FixedUpdate pass and one physics step, unlike Unity, which
        /// runs as many fixed steps as the elapsed time requires, possibly none or several, before
        /// Update.
        /// </summary>
        public static void Frame()
        {
            Time.Advance();
            if (pendingScene != null) DoLoadScene();
            var actions = nextFrame; nextFrame = new List<Action>();
            foreach (var a in actions) Guard(a);
            foreach (var d in delayed.Where(d => d.time <= Time.time).ToList()) { delayed.Remove(d); Guard(d.action); }
            var behaviours = LiveBehaviours();
            foreach (var mb in behaviours)
                if (!mb.started && mb.awakened && Runs(mb)) { mb.started = true; Messages.Call(mb, "Start"); }
            foreach (var mb in behaviours) if (mb.started && Runs(mb)) Messages.Call(mb, "FixedUpdate");
            physicsStep?.Invoke();
            foreach (var mb in behaviours) if (mb.started && Runs(mb)) Messages.Call(mb, "Update");
            RunRoutines(behaviours, false);
            foreach (var mb in behaviours) if (mb.started && Runs(mb)) Messages.Call(mb, "LateUpdate");
            RunRoutines(LiveBehaviours(), true);
            foreach (var o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            Input.EndFrame();
        }

        static bool Runs(MonoBehaviour mb) => mb.IsAlive && mb.enabledValue && mb.gameObject.activeInHierarchy;
        static List<MonoBehaviour> LiveBehaviours()
            => objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        public static void NextFrame(Action a) => nextFrame.Add(a);
        internal static void Delay(float t, Action a) => delayed.Add((Time.time + t, a));

        internal static void Register(GameObject go) { if (!go.isPrefab) objects.Add(go); }
        internal static IEnumerable<GameObject> AllObjects() => objects.Where(g => !g.destroyed).ToList();
        internal static IEnumerable<GameObject> Roots() => objects.Where(g => !g.destroyed && g.transform.parent == null).ToList();
        public static GameObject[] RootObjects() => Roots().ToArray();

        internal static void ComponentAdded(Component c)
        {
            var go = c.gameObject;
            if (go.isPrefab || buildingScene > 0 || !go.activeInHierarchy) return;
            if (c is MonoBehaviour mb) Awaken(mb);
        }

        static void Awaken(MonoBehaviour mb)
        {
            if (mb.awakened) return;
            mb.awakened = true;
            Messages.Call(mb, "Awake");
            if (mb.enabledValue && mb.IsAlive && mb.gameObject.activeInHierarchy) Messages.Call(mb, "OnEnable");
        }

        internal static void AwakeTree(GameObject root)
        {
            foreach (var go in root.transform.SelfAndDescendants(false).ToList())
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                    if (go.activeInHierarchy) Awaken(mb);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (go.isPrefab || buildingScene > 0) return;
            foreach (var g in go.transform.SelfAndDescendants(true).ToList())
            {
                if (g != go && !g.activeSelfValue) continue;
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (active)
                    {
                        if (!mb.awakened) Awaken(mb);
                        else if (mb.enabledValue) Messages.Call(mb, "OnEnable");
                    }
                    else if (mb.awakened)
                    {
                        if (mb.enabledValue) Messages.Call(mb, "OnDisable");
                        foreach (var r in mb.routines) r.stopped = true;
                    }
                }
            }
        }

        /// <summary>
        /// Destroying a Transform here destroys its whole GameObject, unlike Unity, which refuses
        /// to destroy a Transform component and logs an error instead.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (var c in go.components.ToList()) DestroyComponent(c, active);
                go.destroyed = true;
                go.transform.parentRef?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb && mb.awakened)
            {
                if (active && mb.enabledValue) Messages.Call(mb, "OnDisable");
                Messages.Call(mb, "OnDestroy");
                foreach (var r in mb.routines) r.stopped = true;
            }
            c.destroyed = true;
        }

        /// Sends a message to every live behaviour, as Unity does for OnApplicationPause/Quit.
        public static void Broadcast(string message, params object[] args)
        {
            foreach (var mb in LiveBehaviours()) Messages.Call(mb, message, args);
        }

        public static void Quit()
        {
            if (QuitRequested) return;
            Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        // ---- coroutines ----
        internal class Routine
        {
            public MonoBehaviour owner;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public float until;
            public int frame;
            public bool stopped, done;
            public string methodName;
            public Coroutine handle;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e, string name)
        {
            var r = new Routine { owner = owner, methodName = name };
            r.handle = new Coroutine { routine = r };
            r.stack.Push(e);
            owner.routines.Add(r);
            Resume(r);
            return r.handle;
        }

        static void Resume(Routine r)
        {
            while (!r.stopped)
            {
                if (r.stack.Count == 0) { r.done = true; break; }
                var top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); r.done = true; break; }
                if (!more) { r.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
                r.wait = y; r.frame = Time.frameCount;
                if (y is WaitForSeconds ws) r.until = Time.time + ws.seconds;
                else if (y is WaitForSecondsRealtime wr) r.until = Time.realtimeSinceStartup + wr.seconds;
                return;
            }
            if (r.stopped || r.done) r.owner.routines.Remove(r);
        }

        static bool Ready(Routine r, bool endOfFrame)
        {
            var w = r.wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || r.frame == Time.frameCount) return false;
            switch (w)
            {
                case WaitForSeconds _: return Time.time >= r.until - 1e-5f;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= r.until - 1e-5f;
                case Coroutine c: return c.routine.done || c.routine.stopped;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void RunRoutines(List<MonoBehaviour> behaviours, bool endOfFrame)
        {
            foreach (var mb in behaviours)
            {
                if (!mb.IsAlive) continue;
                foreach (var r in mb.routines.ToList())
                {
                    if (r.stopped || r.done) { mb.routines.Remove(r); continue; }
                    if (Ready(r, endOfFrame)) Resume(r);
                }
            }
        }

        internal static IEnumerator InvokeRoutine(MonoBehaviour mb, string method, float time, float rate)
        {
            yield return new WaitForSeconds(time);
            while (true)
            {
                Messages.Call(mb, method);
                if (rate < 0) yield break;
                yield return new WaitForSeconds(rate);
            }
        }
    }

    public partial class YieldInstruction { }
    public partial class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public partial class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; } }
    public partial class WaitForEndOfFrame : YieldInstruction { }
    public partial class Coroutine : YieldInstruction { internal Engine.Routine routine; }
    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public partial class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress => isDone ? 1f : 0f;
        /// <summary>
        /// progress jumps straight from 0 to 1, and allowSceneActivation is stored but never read,
        /// so setting it false does not hold the load back, unlike Unity, which stops at 0.9 until
        /// it is set true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        /// <summary>
        /// A handler added after Finish is never called here, unlike Unity, which calls it at once
        /// when it is added to an operation that has already completed.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Finish() { isDone = true; completed?.Invoke(this); }
    }

    public static partial class Time
    {
        public static int frameCount { get; private set; }
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        /// <summary>
        /// Never restarts on a scene load here, unlike Unity, where it counts from the start of the
        /// last loaded scene.
        /// </summary>
        public static float timeSinceLevelLoad => time;
        public static float fixedTime => time;
        /// <summary>
        /// Setting this changes only the value read back, since Advance always steps by
        /// Engine.Step, unlike Unity, where it sets the interval between FixedUpdate calls.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = Engine.Step;
        /// <summary>
        /// Not smoothed here: it equals deltaTime, unlike Unity, which averages over recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float timeScale { get; set; } = 1f;
        internal static void Advance()
        {
            frameCount++;
            deltaTime = Engine.Step * timeScale;
            time += deltaTime;
            unscaledDeltaTime = Engine.Step;
            unscaledTime += Engine.Step;
            // Real time advances by the fixed step each frame rather than by wall-clock time,
            // unlike Unity.
            realtimeSinceStartup += Engine.Step;
        }
        internal static void Reset()
        {
            frameCount = 0; time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0; timeScale = 1;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public partial struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded => !string.IsNullOrEmpty(name);
        /// <summary>
        /// Always -1 here, unlike Unity, which gives the scene's index in the build settings.
        /// </summary>
        public int buildIndex => -1;
        /// <summary>
        /// Includes objects that survive scene loads, unlike Unity, which keeps those in a separate
        /// scene of their own.
        /// </summary>
        public GameObject[] GetRootGameObjects() => Engine.RootObjects();
    }
    public enum LoadSceneMode { Single, Additive }

    public static partial class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };
        public static void LoadScene(string name) => Engine.RequestScene(name);
        /// <summary>
        /// The mode is ignored, so an Additive load still replaces the current scene, and
        /// sceneLoaded always reports Single.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode) => Engine.RequestScene(name);
        public static AsyncOperation LoadSceneAsync(string name) => Engine.RequestScene(name);
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode) => Engine.RequestScene(name);
        internal static void RaiseLoaded(string name) => sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
    }
}
