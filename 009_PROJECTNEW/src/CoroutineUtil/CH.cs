using UnityEngine;

namespace CoroutineUtil
{
    /// <summary>
    /// Any coroutine started on this component ends when its GameObject is destroyed.
    /// </summary>
    public class CH : MonoBehaviour
    {
        private void OnDestroy()
        {
            StopAllCoroutines(); // Stop all coroutines running on this MonoBehaviour
        }
    }
}
