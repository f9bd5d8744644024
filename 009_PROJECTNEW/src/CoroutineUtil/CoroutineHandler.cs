using System.Collections;
using UnityEngine;

namespace CoroutineUtil
{
    /// <summary>
    /// Runs coroutines for code that has no MonoBehaviour of its own, on one CH host made on first
    /// use and kept across scene loads.
    /// </summary>
    public static class CoroutineHandler
    {
        private static CH host;

        private static CH Host
        {
            get
            {
                // Unity's null check also catches a host destroyed with its scene objects.
                if (host == null)
                {
                    var go = new GameObject(nameof(CoroutineHandler));
                    Object.DontDestroyOnLoad(go);
                    host = go.AddComponent<CH>();
                }

                return host;
            }
        }

        public static Coroutine RunCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(routine);
        }

        /// <summary>
        /// Null, or a coroutine whose host is gone, is ignored.
        /// </summary>
        public static void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null && host != null)
                host.StopCoroutine(coroutine);
        }
    }
}
