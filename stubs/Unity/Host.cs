// Stand-in for the Unity engine's player loop (UnityEngine). Host is the only name here that Unity
// does not have: it is what the example and the tests drive, registering scene builders, running
// frames and starting from an empty world.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Unscaled length of one frame.</summary>
        public static float FrameSeconds = 1f / 60f;
        /// <summary>Every log line (Debug and FMOD cues) of this world.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Writes each log line to standard output as it comes.</summary>
        public static bool EchoLog;
        public static bool QuitRequested { get; private set; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<string> loadedScenes = new List<string>();
        internal static readonly List<AsyncOperation> sceneOperations = new List<AsyncOperation>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static int awakeDeferred;
        static string buildingScene;
        static double fixedAccumulator;
        internal static event Action<float> Ticked;
        internal static event Action Resetting;

        public static void RegisterScene(string name, Action build) => builders[name] = build;

        /// <summary>A prefab: a template object that takes no part in the frame loop; Instantiate copies it.</summary>
        public static GameObject Prefab(string name, bool ui = true)
        {
            var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.isTemplate = true;
            return go;
        }

        /// <summary>Loads a registered scene at once, as the first scene of a player is.</summary>
        public static void LoadScene(string name)
        {
            if (!builders.TryGetValue(name, out var build))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            var first = objects.Count;
            var previous = buildingScene;
            buildingScene = name;
            loadedScenes.Add(name);
            awakeDeferred++;
            try { build(); }
            finally { awakeDeferred--; buildingScene = previous; }
            foreach (var go in objects.Skip(first).Where(g => g.Live && g.sceneName == name && g.transform.parent == null).ToList())
                if (go.activeInHierarchy) Activate(go);
            SceneManager.RaiseSceneLoaded(new Scene(name));
        }

        internal static void UnloadScene(string name)
        {
            foreach (var go in objects.Where(g => g.sceneName == name && g.transform.parent == null).ToList())
                DestroyNow(go);
            loadedScenes.Remove(name);
        }

        /// <summary>Destroys every object and starts again from an empty world.</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(g => g.transform.parent == null).ToList())
            {
                try { DestroyNow(go); } catch (Exception) { }
            }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear(); builders.Clear();
            loadedScenes.Clear(); sceneOperations.Clear(); Log.Clear();
            awakeDeferred = 0; buildingScene = null; fixedAccumulator = 0; QuitRequested = false;
            Time.Reset();
            Physics.autoSimulation = true;
            Input.Reset();
            SceneManager.ClearHandlers();
            Resetting?.Invoke();
        }

        public static void RunSeconds(float seconds)
        {
            var frames = (int)Math.Round(seconds / FrameSeconds);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        public static void Frame()
        {
            var unscaled = FrameSeconds;
            Time.frameCount++;
            Time.unscaledDeltaTime = unscaled;
            Time.deltaTime = unscaled * Time.timeScale;
            Time.timeAsDouble += Time.deltaTime;
            Time.realtimeAsDouble += unscaled;
            Input.BeginFrame();
            SceneManager.ProcessOperations();

            foreach (var b in Snapshot().Where(b => !b.started && b.enabled && b.gameObject.activeInHierarchy))
            {
                b.started = true;
                Send(b, "Start");
            }

            fixedAccumulator += Time.deltaTime;
            // Runs as many fixed steps as the accumulated scaled time allows, with no cap like
            // Unity's Time.maximumDeltaTime, so a large timeScale gives many FixedUpdate calls in
            // one frame.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                var delta = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
                if (Physics.autoSimulation) Physics.Simulate(Time.fixedDeltaTime);
                Time.deltaTime = delta;
            }

            Each("Update");
            foreach (var c in coroutines.ToList())
                if (!c.done && c.Ready()) Step(c);
            coroutines.RemoveAll(c => c.done);
            Ticked?.Invoke(Time.deltaTime);
            Each("LateUpdate");
            foreach (var o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
        }

        static List<Behaviour> Snapshot() => behaviours.Where(b => !b.destroyed).ToList();

        static void Each(string message)
        {
            foreach (var b in Snapshot())
                if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, message);
        }

        public static void Quit()
        {
            foreach (var b in Snapshot().Where(b => b.isActiveAndEnabled)) Send(b, "OnApplicationQuit");
            QuitRequested = true;
        }

        internal static void Register(GameObject go)
        {
            go.sceneName = buildingScene ?? loadedScenes.FirstOrDefault();
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => g.Live).ToList();

        /// <summary>Unity's message call: found by name on the class or a base class, private ones too.</summary>
        internal static void Send(Component target, string name, params object[] args)
        {
            var type = target.GetType();
            if (!messages.TryGetValue((type, name), out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                messages[(type, name)] = method;
            }
            if (method == null) return;
            try { method.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Awaken(Component c)
        {
            if (!(c is Behaviour b) || b.awoken) return;
            b.awoken = true;
            behaviours.Add(b);
            Send(b, "Awake");
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToList())
            {
                if (!go.activeInHierarchy) return;
                if (c is Behaviour b && !b.awoken) Awaken(b);
                else if (c is Behaviour e && e.enabled) Send(e, "OnEnable");
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var b in go.components.OfType<Behaviour>().ToList())
            {
                if (b.awoken && b.enabled) Send(b, "OnDisable");
                if (b is MonoBehaviour m) StopCoroutines(m);
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void QueueDestroy(Object o)
        {
            if (o is GameObject g && !g.Live) { o.destroyed = true; return; }
            if (!destroyQueue.Contains(o)) destroyQueue.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy && go.Live) Deactivate(go);
                foreach (var t in go.transform.Descendants(true).Reverse().ToList())
                {
                    foreach (var b in t.gameObject.components.OfType<Behaviour>().Where(b => b.awoken).ToList())
                        Send(b, "OnDestroy");
                    foreach (var c in t.gameObject.components) c.destroyed = true;
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (o is Component c)
            {
                if (c is Behaviour b && b.awoken)
                {
                    if (b.enabled && c.gameObject.activeInHierarchy) Send(b, "OnDisable");
                    Send(b, "OnDestroy");
                }
                if (c is MonoBehaviour m) StopCoroutines(m);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner)) c.done = true;
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; return; }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                if (top.Current is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.Wait(top.Current);
                return;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object waitingFor;
        int frame;
        double until;

        internal void Wait(object instruction)
        {
            waitingFor = instruction;
            frame = Time.frameCount;
            if (instruction is WaitForSeconds w) until = Time.timeAsDouble + w.seconds;
            if (instruction is WaitForSecondsRealtime r) until = Time.realtimeAsDouble + r.seconds;
        }

        internal bool Ready()
        {
            if (Time.frameCount <= frame) return false;
            switch (waitingFor)
            {
                case WaitForSeconds _: return Time.timeAsDouble >= until - 1e-6;
                case WaitForSecondsRealtime _: return Time.realtimeAsDouble >= until - 1e-6;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.done;
                default: return true;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        internal string sceneName;
        internal bool unload;
    }

    public static class Time
    {
        internal static double timeAsDouble, realtimeAsDouble;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            timeAsDouble = realtimeAsDouble = 0;
            deltaTime = unscaledDeltaTime = 0;
            timeScale = 1;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Lines go to Host.Log with a level prefix, and to standard output only when EchoLog is
        /// set, rather than to Unity's Console and player log.
        /// </summary>
        public static void Log(object message) => Host.Write("[log] " + message);
        public static void LogWarning(object message) => Host.Write("[warning] " + message);
        public static void LogError(object message) => Host.Write("[error] " + message);
        public static void LogException(Exception exception) => Host.Write("[exception] " + exception);
    }

    public static partial class Host
    {
        internal static void Write(string line)
        {
            Log.Add(line);
            if (EchoLog) Console.WriteLine(line);
        }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                var path = Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? Path.GetTempPath(), ".config", "unity3d", "SpaceStation");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit() => Host.Quit();
    }

    public static class Screen
    {
        /// <summary>
        /// Starts fixed at 1920 by 1080 and changes only through SetResolution; Unity reports the
        /// real screen or window size.
        /// </summary>
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size and mode take effect at once and a log line is written; Unity applies a
            // resolution change at the end of the frame and logs nothing.
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
            Debug.Log($"Resolution set to {width}x{height}, fullscreen {fullscreen}");
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public Scene(string name) { this.name = name; }
        public string name { get; }
        public bool isLoaded => name != null && Host.loadedScenes.Contains(name);
    }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Any name gives a Scene carrying that name, loaded or not; Unity gives an invalid Scene
        /// for a name that is not loaded.
        /// </summary>
        public static Scene GetSceneByName(string name) => new Scene(name);

        /// <summary>
        /// The mode is ignored: a Single load leaves every other loaded scene in place, where Unity
        /// unloads them.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation { sceneName = sceneName };
            Host.sceneOperations.Add(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { sceneName = sceneName, unload = true };
            Host.sceneOperations.Add(op);
            return op;
        }

        /// <summary>
        /// Handlers always get Additive, whatever mode the load asked for; Unity passes the mode
        /// actually used.
        /// </summary>
        internal static void RaiseSceneLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Additive);
        internal static void ClearHandlers() => sceneLoaded = null;

        /// <summary>One step a frame: a load reaches 0.9, and finishes once activation is allowed.</summary>
        internal static void ProcessOperations()
        {
            foreach (var op in Host.sceneOperations.ToList())
            {
                if (op.unload) Host.UnloadScene(op.sceneName);
                else
                {
                    op.progress = 0.9f;
                    if (!op.allowSceneActivation) continue;
                    Host.LoadScene(op.sceneName);
                }
                op.progress = 1;
                op.isDone = true;
                Host.sceneOperations.Remove(op);
            }
        }
    }
}
