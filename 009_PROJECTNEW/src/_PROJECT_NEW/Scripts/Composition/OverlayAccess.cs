/*
 * Gives overlay code one way to get an overlay, whether or not the current table scope has a
 * UIOverlayCoordinator. Each method reads the coordinator once and passes the request to it when
 * present, or otherwise to the coordinator's static legacy helpers. Open and Use deliver the
 * instance through onReady. TryGet returns it through an out parameter. The shorter overloads pass
 * a null legacy factory, so the result depends only on what the coordinator or legacy helper does
 * without one.
 */
using System;
using _PROJECT_NEW.Scripts.Constants;
using ElveFen.Overlays;
using UnityEngine;

namespace _PROJECT_NEW.Scripts.Composition
{
    /// <summary>
    /// How overlay code obtains an overlay.
    ///
    /// Asks the table's overlay coordinator, and falls back to the legacy in-scene
    /// instance when no coordinator exists.
    /// </summary>
    public static class OverlayAccess
    {
        /// <summary>
        /// Resolved again from TableScope on every read and not cached, so a coordinator added or
        /// removed with the table scope is seen on the next call.
        /// </summary>
        private static UIOverlayCoordinator Coordinator =>
            TableScope.GetOrNull<UIOverlayCoordinator>();

        /// <summary>
        /// Instance + readiness in one step. For UIOverlayName surfaces.
        /// </summary>
        public static bool Open<T>(UIOverlayName name, Func<T> legacy, Action<T> onReady)
            where T : Component
        {
            // Copying the property into a local means the null check and the call below use the
            // same coordinator, even if the scope changes in between.
            var coordinator = Coordinator;
            return coordinator is not null
                ? coordinator.Open(name, legacy, onReady)
                : UIOverlayCoordinator.DeliverLegacy(legacy, onReady);
        }

        public static bool Use<T>(UIOverlayName name, Func<T> legacy, Action<T> onReady)
            where T : Component
        {
            var coordinator = Coordinator;
            return coordinator is not null
                ? coordinator.Use(name, legacy, onReady)
                : UIOverlayCoordinator.DeliverLegacy(legacy, onReady);
        }

        public static bool TryGet<T>(UIOverlayName name, Func<T> legacy, out T overlay)
            where T : Component
        {
            var coordinator = Coordinator;
            return coordinator is not null ? coordinator.TryGet(name, legacy, out overlay) : UIOverlayCoordinator.TryGetLegacy(legacy, out overlay);
        }

        /// <summary>
        /// Same as the three-argument Open with no legacy factory to fall back on.
        /// </summary>
        public static bool Open<T>(UIOverlayName name, Action<T> onReady)
            where T : Component
            => Open(name, legacy: null, onReady);

        public static bool Use<T>(UIOverlayName name, Action<T> onReady)
            where T : Component
            => Use(name, legacy: null, onReady);

        public static bool TryGet<T>(UIOverlayName name, out T overlay)
            where T : Component
            => TryGet(name, legacy: null, out overlay);
    }
}
