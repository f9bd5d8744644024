// Stand-in for the Unity engine: the frame loop (the stand-in's own driver API for start programs and tests).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();
        private static readonly List<(AsyncOperation op, int frame)> pendingOperations = new List<(AsyncOperation, int)>();
        private static readonly Stopwatch frameClock = new Stopwatch();
        private static bool runtimeInitDone;
        private static bool pacing;

        /// <summary>Seconds a frame lasts when the loop does not pace in real time (default 1/60).</summary>
        public static float FrameSeconds { get; set; } = 1f / 60f;

        /// <summary>Set by Application.Quit (unless a wantsToQuit handler refuses).</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>Queues an action (from any thread) to run at the start of the next frame.</summary>
        public static void Post(Action action)
        {
            if (action != null) posted.Enqueue(action);
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) Step();
        }

        /// <summary>Runs frames until done() holds (true) or maxFrames ran (false); sleeps 1 ms every 64 frames so work on other threads can finish.</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames = 100000)
        {
            for (int i = 0; ; i++)
            {
                if (done()) return true;
                if (i >= maxFrames) return false;
                if (i > 0 && i % 64 == 0) Thread.Sleep(1);
                Step();
            }
        }

        /// <summary>Runs frames paced at about 16 ms of real time until Application.Quit is called, then shuts down.</summary>
        public static void RunUntilQuit()
        {
            pacing = true;
            frameClock.Restart();
            try
            {
                while (!QuitRequested)
                {
                    long start = frameClock.ElapsedMilliseconds;
                    Step();
                    long wait = 16 - (frameClock.ElapsedMilliseconds - start);
                    if (wait > 0) Thread.Sleep((int)wait);
                }
            }
            finally
            {
                pacing = false;
            }
            Shutdown();
        }

        private static void Shutdown()
        {
            foreach (GameObject go in ObjectRegistry.GameObjects.ToArray())
                if (!go.destroyed && go.transform.parentTransform == null) Lifecycle.DestroyNow(go);
            PlayerPrefs.Save();
        }

        /// <summary>Destroys every scene object and clears the loop's state (for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in ObjectRegistry.GameObjects.ToArray())
                if (!go.destroyed && go.transform.parentTransform == null)
                {
                    try { Lifecycle.DestroyNow(go); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            ObjectRegistry.GameObjects.Clear();
            behaviours.Clear();
            pendingDestroys.Clear();
            pendingOperations.Clear();
            while (posted.TryDequeue(out _)) { }
            Coroutines.Clear();
            Invokes.Clear();
            Time.Reset();
            SceneManagement.SceneManager.Reset();
            QuitRequested = false;
            pacing = false;
        }

        internal static void Register(MonoBehaviour mb)
        {
            if (!behaviours.Contains(mb)) behaviours.Add(mb);
        }

        internal static void Unregister(MonoBehaviour mb) => behaviours.Remove(mb);

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroys.Add((obj, Time.time + Math.Max(0f, delay)));
        }

        internal static void AddOperation(AsyncOperation op) => pendingOperations.Add((op, Time.frameCount));

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            if (!runtimeInitDone)
            {
                runtimeInitDone = true;
                RunRuntimeInitializers();
            }
            float dt = FrameSeconds;
            if (pacing)
            {
                dt = (float)frameClock.Elapsed.TotalSeconds - Time.lastFrameReal;
                Time.lastFrameReal = (float)frameClock.Elapsed.TotalSeconds;
            }
            Time.Advance(dt);

            for (int n = posted.Count; n > 0 && posted.TryDequeue(out Action a); n--)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }

            CompleteOperations();

            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.startCalled || !mb.isActiveAndEnabled) continue;
                    mb.startCalled = true;
                    any = true;
                    Lifecycle.Send(mb, "Start");
                    mb.started = true;
                    if (!mb.destroyed) Lifecycle.Send(mb, "OnApplicationFocus", Application.isFocused);
                }
                if (!any) break;
            }

            // Unlike Unity, there is no fixed-timestep pass here: FixedUpdate is not sent by this
            // loop, only Update and LateUpdate to started behaviours.
            SendToStarted("Update");
            Invokes.Process();
            Coroutines.Process(false);
            SendToStarted("LateUpdate");
            Coroutines.Process(true);
            ProcessDestroys();
            SceneManagement.SceneManager.ProcessPendingLoad();
        }

        private static void SendToStarted(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.isActiveAndEnabled && Lifecycle.HasMessage(mb, message)) Lifecycle.Send(mb, message);
        }

        private static void CompleteOperations()
        {
            var due = new List<AsyncOperation>();
            for (int i = pendingOperations.Count - 1; i >= 0; i--)
                if (pendingOperations[i].frame < Time.frameCount)
                {
                    due.Insert(0, pendingOperations[i].op);
                    pendingOperations.RemoveAt(i);
                }
            foreach (AsyncOperation op in due)
            {
                try { op.Complete(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        private static void ProcessDestroys()
        {
            var due = new List<Object>();
            for (int i = 0; i < pendingDestroys.Count; i++)
                if (pendingDestroys[i].due <= Time.time)
                {
                    due.Add(pendingDestroys[i].obj);
                    pendingDestroys.RemoveAt(i--);
                }
            foreach (Object o in due) Lifecycle.DestroyNow(o);
        }

        internal static void DestroySceneObjects()
        {
            foreach (GameObject go in ObjectRegistry.GameObjects.ToArray())
                if (!go.destroyed && !go.isAsset && !go.dontDestroyOnLoad && go.transform.parentTransform == null) Lifecycle.DestroyNow(go);
        }

        /// <summary>
        /// Unlike Unity, which runs these methods at stages chosen by their load type, this runs
        /// every static, parameterless, non-generic method carrying RuntimeInitializeOnLoadMethod
        /// once at the first Step. It goes in assembly and type order. An exception from one is
        /// logged and the rest still run.
        /// </summary>
        private static void RunRuntimeInitializers()
        {
            var seen = new HashSet<string>();
            var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry != null) queue.Enqueue(entry);
            var assemblies = new List<Assembly>();
            while (queue.Count > 0)
            {
                Assembly a = queue.Dequeue();
                string n = a.GetName().Name;
                if (!seen.Add(n) || IsFramework(n)) continue;
                assemblies.Add(a);
                foreach (AssemblyName r in a.GetReferencedAssemblies())
                {
                    if (seen.Contains(r.Name) || IsFramework(r.Name)) continue;
                    try { queue.Enqueue(Assembly.Load(r)); }
                    catch (Exception) { }
                }
            }
            foreach (Assembly a in assemblies)
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
                foreach (Type t in types)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() == null || m.GetParameters().Length != 0 || m.ContainsGenericParameters) continue;
                        try { m.Invoke(null, null); }
                        catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                    }
            }
        }

        private static bool IsFramework(string name) =>
            name.StartsWith("System", StringComparison.Ordinal) || name.StartsWith("Microsoft", StringComparison.Ordinal) ||
            name == "mscorlib" || name == "netstandard" || name.StartsWith("xunit", StringComparison.Ordinal) ||
            name == "Newtonsoft.Json" || name.StartsWith("testhost", StringComparison.Ordinal);
    }
}
