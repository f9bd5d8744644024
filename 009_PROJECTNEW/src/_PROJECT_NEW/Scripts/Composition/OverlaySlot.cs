using UnityEngine;

namespace _PROJECT_NEW.Scripts.Composition
{
    /// <summary>
    /// A place in a scene where a table overlay lives.
    ///
    /// The slot carries the prefab it instantiates, resolved by reference, so no
    /// Resources.Load and no name lookup is needed.
    /// </summary>
    public class OverlaySlot : MonoBehaviour
    {
        /// <summary>
        /// Assigned in the inspector; Holds returns false when this is empty.
        /// </summary>
        [SerializeField]
        private GameObject prefab;

        private GameObject instance;

        /// <summary>
        /// Unity's overloaded null check also turns false after the instance is destroyed, so Get
        /// then builds a new one.
        /// </summary>
        public bool IsLoaded => instance != null;

        /// <summary>
        /// Checks the prefab, not the instance, so a slot can answer without instantiating
        /// anything.
        /// </summary>
        public bool Holds<T>() where T : Component =>
            prefab != null && prefab.GetComponent<T>() != null;

        /// <summary>
        /// Materialise on demand. Safe to call repeatedly — it instantiates once.
        /// </summary>
        public T Get<T>() where T : Component
        {
            // Parented under the slot with worldPositionStays false, so the prefab keeps its local
            // layout.
            if (instance == null)
                instance = Instantiate(prefab, transform, false);

            // Returns null when the prefab lacks T, even though the instance is still created.
            return instance.GetComponent<T>();
        }
    }
}
