namespace ElveFen.Overlays
{
    using UnityEngine;

    /// <summary>
    /// Placed on an overlay's visible part: tells the coordinator when it is shown or hidden.
    /// </summary>
    public class OverlayVisibility : MonoBehaviour
    {
        private UIOverlayCoordinator coordinator;
        private UIOverlayName overlayName;

        public void Bind(UIOverlayCoordinator coordinator, UIOverlayName name)
        {
            this.coordinator = coordinator;
            overlayName = name;
            coordinator.Register(name, this);
            if (gameObject.activeInHierarchy)
                coordinator.NotifyVisible(name, true);
        }

        private void OnEnable()
        {
            coordinator?.NotifyVisible(overlayName, true);
        }

        private void OnDisable()
        {
            coordinator?.NotifyVisible(overlayName, false);
        }
    }
}
