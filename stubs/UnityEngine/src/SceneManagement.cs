// Stand-in for the Unity engine: UnityEngine.SceneManagement (one active scene; the start program builds its objects).
using System;
using UnityEngine.Events;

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

    public enum LoadSceneMode
    {
        Single,
    }

    public static class SceneManager
    {
        private static Scene active = new Scene { handle = 1, index = 0 };
        private static int? pendingLoad;
        private static int nextHandle = 2;

        public static event Action<Scene> sceneUnloaded;

        /// <summary>After a load: the start program builds the loaded scene's objects here.</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        /// <summary>At the end of the frame: objects not kept with DontDestroyOnLoad are destroyed, the scene becomes active and sceneLoaded builds it.</summary>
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
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            pendingLoad = null;
            active = new Scene { handle = 1, index = 0 };
        }
    }
}
