// Stand-in for the Unity engine: Time (advanced by EngineLoop), Debug (to the console) and Application.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly Stopwatch sinceStartup = Stopwatch.StartNew();
        private static float scaledTime, unscaled, delta, unscaledDelta;
        private static int frames;
        internal static float lastFrameReal;

        public static float time => scaledTime;
        public static float deltaTime => delta;
        public static float unscaledTime => unscaled;
        public static float unscaledDeltaTime => unscaledDelta;
        public static int frameCount => frames;
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup => (float)sinceStartup.Elapsed.TotalSeconds;
        public static double realtimeSinceStartupAsDouble => sinceStartup.Elapsed.TotalSeconds;

        internal static void Advance(float dt)
        {
            frames++;
            unscaledDelta = dt;
            unscaled += dt;
            // deltaTime is not capped here, whereas Unity clamps it to Time.maximumDeltaTime after
            // a long frame.
            delta = dt * timeScale;
            scaledTime += delta;
        }

        internal static void Reset()
        {
            scaledTime = unscaled = delta = unscaledDelta = 0f;
            lastFrameReal = 0f;
            frames = 0;
            timeScale = 1f;
        }
    }

    public static class Debug
    {
        private static readonly object gate = new object();

        /// <summary>Stand-in: false unless set (a release player build).</summary>
        public static bool isDebugBuild { get; set; }

        public static void Log(object message) => Write("", message, null, false);
        public static void Log(object message, Object context) => Write("", message, context, false);
        public static void LogWarning(object message) => Write("Warning: ", message, null, false);
        public static void LogError(object message) => Write("Error: ", message, null, true);
        public static void LogError(object message, Object context) => Write("Error: ", message, context, true);
        public static void LogException(Exception exception) => Write("Exception: ", exception, null, true);

        private static void Write(string prefix, object message, Object context, bool error)
        {
            string text = prefix + (message ?? "Null") + (Object.IsNull(context) ? "" : " [" + context.name + "]");
            lock (gate)
            {
                if (error) Console.Error.WriteLine(text);
                else Console.WriteLine(text);
            }
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        private static string persistentPath;

        /// <summary>Stand-in: settable; default the entry assembly's version.</summary>
        public static string version { get; set; } = EntryVersion();
        public static string productName { get; set; } = Assembly.GetEntryAssembly()?.GetName().Name ?? "Product";
        public static string companyName { get; set; } = "DefaultCompany";
        public static string dataPath { get; set; } = AppContext.BaseDirectory;

        /// <summary>Stand-in: settable (tests); default under the user's local data folder (or the temp folder).</summary>
        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                {
                    string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    if (string.IsNullOrEmpty(root)) root = Path.GetTempPath();
                    persistentPath = Path.Combine(root, companyName, productName);
                }
                return persistentPath;
            }
            set => persistentPath = value;
        }

        /// <summary>
        /// Only player values are reported, never an editor one.
        /// </summary>
        public static RuntimePlatform platform =>
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer :
            RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        /// <summary>
        /// These two are fixed in this stub, whereas Unity reports whether it runs in the editor
        /// and whether play mode is on.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isFocused { get; set; } = true;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;

        public static event Func<bool> wantsToQuit;

        /// <summary>Asks every wantsToQuit handler; unless one refuses, EngineLoop.QuitRequested is set.</summary>
        public static void Quit()
        {
            Func<bool> handlers = wantsToQuit;
            if (handlers != null)
                foreach (Func<bool> h in handlers.GetInvocationList())
                    if (!h()) return;
            EngineLoop.QuitRequested = true;
        }

        private static string EntryVersion()
        {
            Assembly a = Assembly.GetEntryAssembly();
            string info = a?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
            if (!string.IsNullOrEmpty(info)) return info.Split('+')[0];
            return a?.GetName().Version?.ToString(3) ?? "1.0.0";
        }
    }
}
