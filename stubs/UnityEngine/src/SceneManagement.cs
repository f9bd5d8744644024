// Stand-in for the Unity engine: UnityEngine.SceneManagement (one active scene; the start program builds its objects).
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int handle;
        internal int index;

        internal static Scene DontDestroyOnLoadScene => new Scene { handle = -1, index = -1 };

        public int buildIndex => index;
        public bool IsValid() => handle != 0;
    }

    public static class SceneManager
    {
        private static Scene active = new Scene { handle = 1, index = 0 };
        private static int? pendingLoad;
        private static int nextHandle = 2;

        public static event Action<Scene> sceneUnloaded;

        public static Scene GetActiveScene() => active;

        /// <summary>At the end of the frame: objects not kept with DontDestroyOnLoad are destroyed and the scene becomes active.</summary>
        public static void LoadScene(int sceneBuildIndex) => pendingLoad = sceneBuildIndex;

        internal static void ProcessPendingLoad()
        {
            if (!pendingLoad.HasValue) return;
            int index = pendingLoad.Value;
            pendingLoad = null;
            Scene old = active;
            EngineLoop.DestroySceneObjects();
            active = new Scene { handle = nextHandle++, index = index };
            sceneUnloaded?.Invoke(old);
        }

        internal static void Reset()
        {
            pendingLoad = null;
            active = new Scene { handle = 1, index = 0 };
        }
    }
}
