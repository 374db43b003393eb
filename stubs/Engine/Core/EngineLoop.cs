// Part of the engine stand-in: the frame loop (EngineLoop; the start, or a test, runs one frame per Step) and UnityEngine.Time.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Time
    {
        internal static readonly Stopwatch clock = Stopwatch.StartNew();
        /// <summary>The fixed step of every frame, in seconds.</summary>
        public const float FrameStep = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => FrameStep * timeScale;
        public static float fixedDeltaTime { get; set; } = FrameStep;
        internal static double m_Time;
        public static float time => (float)m_Time;
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
    }

    public static class EngineLoop
    {
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly Queue<Action> inputs = new Queue<Action>();
        static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Transform> Roots = new List<Transform>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        static bool initialized;
        static string resourcesPath;

        /// <summary>Raised every frame before the Updates (tweens, timers, audio/video clocks, input).</summary>
        public static event Action OnFrame;
        /// <summary>Raised by Reset after every object is destroyed, so the other stand-ins clear their state.</summary>
        public static event Action OnReset;
        /// <summary>Raised every frame after LateUpdate (Input clears its per-frame state).</summary>
        public static event Action OnFrameEnd;

        /// <summary>The src/Resources folder; default: found upward from AppContext.BaseDirectory.</summary>
        public static string ResourcesPath
        {
            get
            {
                if (resourcesPath != null) return resourcesPath;
                for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                {
                    string p = Path.Combine(d.FullName, "src", "Resources");
                    if (Directory.Exists(p)) return resourcesPath = p;
                }
                return resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
            }
            set => resourcesPath = value;
        }

        /// <summary>Runs the action on the main thread at the start of the next Step; safe from any thread.</summary>
        public static void Post(Action action) { if (action != null) posted.Enqueue(action); }

        /// <summary>Runs the action in the next Step where the engine's input module handles the pointer (before the Updates):
        /// an object it makes starts and updates from the frame after, as in Unity.</summary>
        public static void PostInput(Action action) => inputs.Enqueue(action);

        /// <summary>The main thread's context, as Unity's: an await or BackgroundWorker callback started in a frame continues through Post.</summary>
        sealed class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => EngineLoop.Post(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }
        static readonly MainThreadContext mainContext = new MainThreadContext();

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            var outer = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(mainContext);
            try { Frame(); }
            finally { SynchronizationContext.SetSynchronizationContext(outer); }
        }

        static void Frame()
        {
            if (!initialized) { initialized = true; RunInitializers(); }
            Time.frameCount++;
            Time.m_Time += (double)Time.FrameStep * Time.timeScale;

            while (posted.TryDequeue(out Action a)) Safe(a);
            if (OnFrame != null) foreach (Action a in OnFrame.GetInvocationList()) Safe(a);

            var list = behaviours.ToArray();
            foreach (var b in list)
                if (!b.started && b.isActiveAndEnabled) { b.started = true; Lifecycle.CallStart(b); }
            foreach (var b in list)
                if (b.started && b.isActiveAndEnabled) Lifecycle.Call(b, "FixedUpdate"); // fixedDeltaTime == deltaTime: one fixed step a frame
            Contacts.Triggers();
            Contacts.Mouse();
            while (inputs.Count > 0) Safe(inputs.Dequeue());
            foreach (var b in list)
                if (b.started && b.isActiveAndEnabled) Lifecycle.Call(b, "Update");
            foreach (var b in list)
                if (!Object.IsNull(b) && b.invokes.Count > 0) Lifecycle.RunInvokes(b);
            RunCoroutines(false);
            foreach (var b in list)
                if (b.started && b.isActiveAndEnabled) Lifecycle.Call(b, "LateUpdate");
            RunCoroutines(true);
            if (OnFrameEnd != null) foreach (Action a in OnFrameEnd.GetInvocationList()) Safe(a);

            for (int i = 0; i < destroys.Count; i++)
            {
                if (destroys[i].due > Time.time) continue;
                var o = destroys[i].obj;
                destroys.RemoveAt(i--);
                Object.DestroyNow(o);
            }
            behaviours.RemoveAll(b => b.destroyed);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.Ready(endOfFrame)) c.Run();
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>Steps frames (about 1 ms apart in real time) until done() or the real-time timeout; returns done().</summary>
        public static bool RunUntil(Func<bool> done, float timeoutSeconds)
        {
            var sw = Stopwatch.StartNew();
            while (!done())
            {
                if (sw.Elapsed.TotalSeconds > timeoutSeconds) return done();
                Step();
                Thread.Sleep(1);
            }
            return true;
        }

        /// <summary>Destroys every object and clears engine state (time, PlayerPrefs in memory, input, resources) for a fresh start.</summary>
        public static void Reset()
        {
            foreach (var t in Roots.ToArray()) if (!t.destroyed) Object.DestroyNow(t.gameObject);
            foreach (var go in objects.ToArray()) Object.DestroyNow(go);
            objects.Clear(); Roots.Clear(); behaviours.Clear(); coroutines.Clear(); destroys.Clear();
            while (posted.TryDequeue(out _)) { }
            inputs.Clear();
            Time.m_Time = 0; Time.frameCount = 0; Time.timeScale = 1;
            PlayerPrefs.Clear(); Input.Clear(); Contacts.Reset(); Application.ResetState(); Resources.ClearCache();
            if (OnReset != null) foreach (Action a in OnReset.GetInvocationList()) Safe(a);
        }

        static void RunInitializers()
        {
            var methods = new List<(MethodInfo m, RuntimeInitializeLoadType t)>();
            foreach (var t in ScriptTypes())
                foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (a != null && m.GetParameters().Length == 0) methods.Add((m, a.loadType));
                }
            foreach (var (m, _) in methods.OrderBy(x => x.t == RuntimeInitializeLoadType.AfterSceneLoad ? 1 : 0))
                Safe(() => m.Invoke(null, null));
        }

        /// <summary>Every type of the engine and of the assemblies built on it (the project's scripts).</summary>
        internal static IEnumerable<Type> ScriptTypes()
        {
            var engine = typeof(Object).Assembly;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm != engine && !asm.GetReferencedAssemblies().Any(n => n.Name == engine.GetName().Name)) continue;
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types) yield return t;
            }
        }

        internal static void Safe(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---- scene registry ----
        internal static void Register(GameObject go) { objects.Add(go); Roots.Add(go.transform); }
        internal static void Unregister(GameObject go) { objects.Remove(go); Roots.Remove(go.transform); }
        internal static void AddRoot(Transform t) { if (!Roots.Contains(t)) Roots.Add(t); }
        internal static void RemoveRoot(Transform t) => Roots.Remove(t);
        internal static void ReplaceRoot(Transform old, Transform now) { int i = Roots.IndexOf(old); if (i >= 0) Roots[i] = now; }
        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed).ToArray();
        internal static IEnumerable<GameObject> AllObjects => objects;
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!destroys.Exists(d => ReferenceEquals(d.obj, obj))) destroys.Add((obj, Time.time + delay));
        }
    }
}
