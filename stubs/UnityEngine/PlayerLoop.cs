// Plain stand-in of the Unity engine's player loop, message dispatch, Time and SceneManager:
// the host calls PlayerLoop.Frame once a frame; written from the callers, not a copy of Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
    }

    /// <summary>All live objects, the lifecycle messages and the end-of-frame destroys.</summary>
    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> created;
        internal static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static int suspendCount;
        internal static bool suspended { get { return suspendCount > 0; } }

        sealed class Resume : IDisposable { public void Dispose() { suspendCount--; } }
        internal static IDisposable Suspend() { suspendCount++; return new Resume(); }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Find(Type type, string message)
        {
            if (methods.TryGetValue((type, message), out var m)) return m;
            for (var t = type; t != null && m == null && t != typeof(Component); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == message && mi.GetParameters().Length <= 1);
            return methods[(type, message)] = m;
        }

        /// <summary>Calls the message on the component if it has it; an exception is logged, as Unity does.</summary>
        internal static void Send(Component c, string message, object arg = null)
        {
            var m = Find(c.GetType(), message);
            if (m == null || c.destroyed) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        /// <summary>
        /// Disabled behaviours are skipped, while Unity also delivers trigger and collision
        /// messages to disabled MonoBehaviours.
        /// </summary>
        internal static void SendToObject(GameObject go, string message, object arg = null)
        {
            foreach (var c in go.components.ToArray())
                if (!(c is Behaviour b) || b.enabled) Send(c, message, arg);
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (!c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) Send(c, "OnEnable");
        }

        static IEnumerable<GameObject> ActiveTree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf)
                    foreach (var g in ActiveTree(child.gameObject)) yield return g;
        }

        internal static void Activate(GameObject root)
        {
            if (suspended || !root.activeInHierarchy) return;
            foreach (var go in ActiveTree(root).ToList())
                foreach (var c in go.components.ToArray())
                    if (go.activeInHierarchy) Wake(c);
        }

        internal static void Deactivate(GameObject root)
        {
            foreach (var go in ActiveTree(root).ToList())
                foreach (var c in go.components.ToArray())
                {
                    if (c is Behaviour b && b.enabled && !suspended) Send(c, "OnDisable");
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                }
        }

        /// <summary>
        /// No OnDisable or OnDestroy message is sent, though Unity sends both when a component of
        /// an active object is destroyed.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                go.transform.SetParent(null, false);
                foreach (var c in go.components) { c.destroyed = true; if (c is MonoBehaviour mb) mb.StopAllCoroutines(); }
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        internal static IEnumerable<T> Active<T>() where T : Component
        {
            foreach (var go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c is T t && !c.destroyed) yield return t;
        }
    }

    /// <summary>The frame the host runs: fixed steps of Time.fixedDeltaTime with physics, then Start,
    /// Update, coroutines, tweens, visibility, end-of-frame destroys and a pending scene load.</summary>
    public static class PlayerLoop
    {
        static float fixedAccumulator;

        public static void Frame(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            float scaled = seconds * Time.timeScale;
            RunStarts();
            fixedAccumulator += scaled;
            // The number of fixed steps per frame has no cap, unlike Unity's
            // Time.maximumDeltaTime, so a long frame runs every step it owes.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                // Time.time moves only here, in fixed steps, so Update sees the time of the last
                // fixed step. In Unity, Update sees a time that grows by each frame's deltaTime.
                Time.time += Time.fixedDeltaTime;
                Call("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                RunCoroutines(true);
            }
            Time.deltaTime = scaled;
            RunStarts();
            // No LateUpdate is sent, though Unity calls it after Update.
            Call("Update");
            RunCoroutines(false);
            LeanTween.Update(seconds);
            Renderer.UpdateVisibility();
            EndOfFrame();
        }

        /// <summary>Sends OnGUI to every active behaviour; GUI.Label collects what they draw.</summary>
        public static void RunGUI()
        {
            GUI.labels.Clear();
            Call("OnGUI");
        }

        /// <summary>Sends a message such as OnApplicationPause to every active behaviour.</summary>
        public static void Broadcast(string message, object arg = null)
        {
            foreach (var b in World.Active<Behaviour>().ToList()) if (b.enabled) World.Send(b, message, arg);
        }

        static void RunStarts()
        {
            foreach (var mb in World.Active<MonoBehaviour>().ToList())
                if (mb.enabled && !mb.started && mb.gameObject.activeInHierarchy) { mb.started = true; World.Send(mb, "Start"); }
        }

        static void Call(string message)
        {
            foreach (var b in World.Active<Behaviour>().ToList())
                if (b.enabled && (!(b is MonoBehaviour mb) || mb.started) && b.gameObject.activeInHierarchy) World.Send(b, message);
        }

        static void RunCoroutines(bool fixedStep)
        {
            foreach (var mb in World.Active<MonoBehaviour>().ToList())
                foreach (var co in mb.coroutines.ToArray())
                {
                    if (co.done || !mb.gameObject.activeInHierarchy || !co.Ready(fixedStep)) continue;
                    try { co.Step(); }
                    catch (Exception e) { co.done = true; Debug.LogException(e); }
                    if (co.done) mb.coroutines.Remove(co);
                }
        }

        static void EndOfFrame()
        {
            foreach (var entry in World.destroyQueue.ToArray())
                if (entry.at <= Time.time) { World.destroyQueue.Remove(entry); World.DestroyNow(entry.obj); }
            SceneManagement.SceneManager.LoadPending();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string pending;
        public static string activeSceneName { get; private set; }

        /// <summary>The host registers the code that builds a scene under its name.</summary>
        public static void Register(string sceneName, Action build) { builders[sceneName] = build; }

        public static void LoadScene(string sceneName)
        {
            // An unregistered scene throws here, while Unity logs an error instead.
            if (!builders.ContainsKey(sceneName)) throw new ArgumentException("Scene '" + sceneName + "' is not registered");
            pending = sceneName;
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            foreach (var go in World.objects.ToArray())
                if (!go.isPrefab && !go.transform.root.gameObject.dontDestroyOnLoad && go.transform.parent == null)
                    World.DestroyNow(go);
            World.destroyQueue.RemoveAll(e => !e.obj);
            var created = World.created = new List<GameObject>();
            using (World.Suspend()) builders[name]();
            World.created = null;
            activeSceneName = name;
            foreach (var go in created)
                if (go.activeInHierarchy)
                    foreach (var c in go.components.ToArray()) if (!c.awoken) World.Wake(c);
        }
    }
}
