namespace ElveFen.Overlays
{
    using UnityEngine;

    /// <summary>
    /// Marks the place in the scene under which catalogued overlays with this anchor id are spawned.
    /// </summary>
    public class OverlayAnchor : MonoBehaviour
    {
        [SerializeField] private string anchorId;

        public string AnchorId => anchorId;
    }
}
