/*
 * Tracks which overlays are visible in each layer and applies each catalog entry's panel and
 * override rules when an overlay opens. Names found in the catalog are shown through the spawner.
 * Names not in the catalog fall back to a legacy factory delegate supplied by the caller. The
 * visibility lists change only in NotifyVisible, which OverlayVisibility markers bound to this
 * coordinator call. An Override with the SuspendPanels rule hides and pins the visible panels.
 * They come back once the last visible Override is hidden. Closing prefers the overlay's own
 * ICloseableOverlay and otherwise deactivates its registered markers.
 */
namespace ElveFen.Overlays
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class UIOverlayCoordinator
    {
        private readonly OverlaySpawner spawner;
        private readonly OverlayCatalog catalog;
        /// <summary>
        /// Invoked at the end of RaiseCenterActivity, after the catalog-driven closes.
        /// </summary>
        private readonly Action raiseLegacyCenterActivity;
        /// <summary>
        /// True only while SuspendPanels runs, so that Override notifications arriving meanwhile
        /// update the lists without starting another suspend or a restore.
        /// </summary>
        private bool suspending;
        /// <summary>
        /// Kept in show order, because NotifyVisible removes a name before re-adding it; the last
        /// entry is the most recently shown panel.
        /// </summary>
        private readonly List<UIOverlayName> visiblePanels = new();
        private readonly List<UIOverlayName> visibleOverrides = new();
        /// <summary>
        /// Holds names missing from the catalog or whose layer is neither Panel nor Override.
        /// </summary>
        private readonly List<UIOverlayName> visibleOthers = new();
        /// <summary>
        /// Panels hidden by SuspendPanels that are waiting for RestorePanels; no duplicates are
        /// added.
        /// </summary>
        private readonly List<UIOverlayName> suspended = new();
        /// <summary>
        /// Marker components per overlay name; destroyed markers compare equal to null and are
        /// pruned lazily.
        /// </summary>
        private readonly Dictionary<UIOverlayName, List<OverlayVisibility>> markers = new();

        public UIOverlayCoordinator(OverlaySpawner spawner, OverlayCatalog catalog,
            Action raiseLegacyCenterActivity)
        {
            this.spawner = spawner;
            this.catalog = catalog;
            this.raiseLegacyCenterActivity = raiseLegacyCenterActivity;

            // Subscribing covers later spawns, and the loop binds instances that already exist.
            spawner.Spawned += this.Bind;
            foreach (var (name, instance) in spawner.Instances)
                this.Bind(name, instance);
        }

        public UIOverlayName? VisiblePanel =>
            visiblePanels.Count > 0 ? visiblePanels[^1] : null;

        public IReadOnlyList<UIOverlayName> VisibleOverrides => visibleOverrides;

        /// <summary>
        /// Layer rules apply only to catalog names; any other name is shown unchanged. Returns
        /// false only when blocked. For example, with panel A visible, opening panel B under
        /// BlockWhileOtherPanelOpen returns false, and under ReplaceOtherPanel it closes A and then
        /// shows B. Reopening A itself is never blocked, because A is excluded from "others".
        /// </summary>
        public bool Open<T>(UIOverlayName name, Action<T> onReady) where T : Component
        {
            if (catalog.TryFind(name, out var entry, out _))
            {
                if (entry.Layer == OverlayLayer.Panel)
                {
                    // Copied to a list because Close can trigger NotifyVisible, which changes
                    // visiblePanels during the loop.
                    var others = visiblePanels.Where(p => p != name).ToList();
                    if (others.Count > 0 && entry.PanelRule == PanelRule.BlockWhileOtherPanelOpen)
                        return false;
                    if (others.Count > 0 && entry.PanelRule == PanelRule.ReplaceOtherPanel)
                    {
                        foreach (var other in others)
                            Close(other);
                    }
                }
                else if (entry.Layer == OverlayLayer.Override && entry.OverrideRule == OverrideRule.ClosePanels)
                {
                    // SuspendPanels is not handled here; it takes effect in NotifyVisible once the
                    // Override actually becomes visible.
                    CloseLayer(OverlayLayer.Panel);
                }
            }

            spawner.Show<T>(name, onReady);
            return true;
        }

        public bool Open<T>(UIOverlayName name, Func<T> legacy, Action<T> onReady) where T : Component
        {
            if (catalog.TryFind(name, out _, out _))
                return Open(name, onReady);
            return DeliverLegacy(legacy, onReady);
        }

        /// <summary>
        /// Unlike Open, this shows a catalog overlay without applying any panel or override rule.
        /// </summary>
        public bool Use<T>(UIOverlayName name, Func<T> legacy, Action<T> onReady) where T : Component
        {
            if (catalog.TryFind(name, out _, out _))
            {
                spawner.Show<T>(name, onReady);
                return true;
            }
            return DeliverLegacy(legacy, onReady);
        }

        /// <summary>
        /// Returns false when there is no factory or when it yields null, which includes destroyed
        /// Unity objects; onReady is optional.
        /// </summary>
        public static bool DeliverLegacy<T>(Func<T> legacy, Action<T> onReady) where T : Component
        {
            var instance = legacy != null ? legacy() : null;
            if (instance == null)
                return false;
            onReady?.Invoke(instance);
            return true;
        }

        /// <summary>
        /// For catalog names, this only looks up an instance that has already been spawned and
        /// never spawns one.
        /// </summary>
        public bool TryGet<T>(UIOverlayName name, Func<T> legacy, out T overlay) where T : Component
        {
            if (catalog.TryFind(name, out _, out _))
                return spawner.TryGetSpawned(name, out overlay);
            return TryGetLegacy(legacy, out overlay);
        }

        public static bool TryGetLegacy<T>(Func<T> legacy, out T overlay) where T : Component
        {
            overlay = legacy != null ? legacy() : null;
            return overlay != null;
        }

        public bool IsVisible(UIOverlayName name) =>
            visiblePanels.Contains(name) || visibleOverrides.Contains(name) || visibleOthers.Contains(name);

        public void CloseLayer(OverlayLayer layer)
        {
            // Iterates over a copy because closing can remove names from the layer's list.
            foreach (var name in ListFor(layer).ToList())
                Close(name);
        }

        public void RaiseCenterActivity()
        {
            // Takes a distinct snapshot across all layers so that closes triggered inside the loop
            // cannot disturb the iteration.
            var open = visiblePanels.Concat(visibleOverrides).Concat(visibleOthers).Distinct().ToList();
            foreach (var name in open)
            {
                if (catalog.TryFind(name, out var entry, out _) && entry.ClosesOnCenterActivity)
                    Close(name);
            }
            raiseLegacyCenterActivity?.Invoke();
        }

        /// <summary>
        /// Idempotent per marker; entries for destroyed markers are dropped on every call.
        /// </summary>
        internal void Register(UIOverlayName name, OverlayVisibility marker)
        {
            if (!markers.TryGetValue(name, out var list))
                markers[name] = list = new List<OverlayVisibility>();
            list.RemoveAll(m => m == null);
            if (!list.Contains(marker))
                list.Add(marker);
        }

        /// <summary>
        /// Removing before adding keeps each list free of duplicates. Names not in the catalog go
        /// to visibleOthers and stop at the layer check. Example: panel P is visible and Override O
        /// (SuspendPanels) becomes visible, so P is pinned, recorded in suspended and its markers
        /// are deactivated. When O hides and no other Override remains, P is reactivated and
        /// unpinned.
        /// </summary>
        internal void NotifyVisible(UIOverlayName name, bool visible)
        {
            var layer = catalog.TryFind(name, out var entry, out _) ? entry.Layer : OverlayLayer.None;
            var list = ListFor(layer);
            list.Remove(name);
            if (visible)
                list.Add(name);

            if (layer != OverlayLayer.Override || suspending)
                return;

            if (visible && entry.OverrideRule == OverrideRule.SuspendPanels)
                SuspendPanels();

            // While another Override is still visible, suspended panels stay hidden.
            if (!visible && visibleOverrides.Count == 0)
                RestorePanels();
        }

        private void Bind(UIOverlayName name, GameObject instance)
        {
            foreach (var marker in instance.GetComponentsInChildren<OverlayVisibility>(true))
                marker.Bind(this, name);
        }

        /// <summary>
        /// Does nothing if the spawner has no instance. An ICloseableOverlay found anywhere under
        /// the instance, including inactive children, handles the close itself; otherwise the
        /// name's markers are deactivated.
        /// </summary>
        private void Close(UIOverlayName name)
        {
            if (!spawner.TryGetInstance(name, out var instance))
                return;

            var closeable = instance.GetComponentInChildren<ICloseableOverlay>(true);
            if (closeable != null)
            {
                closeable.CloseOverlay();
                return;
            }
            SetMarkersActive(name, false);
        }

        private void SuspendPanels()
        {
            suspending = true;
            // The finally block clears the flag even if pinning or deactivation throws, so later
            // notifications are not ignored indefinitely.
            try
            {
                foreach (var name in visiblePanels.ToList())
                {
                    spawner.SetPinned(name, true);
                    if (!suspended.Contains(name))
                        suspended.Add(name);
                    SetMarkersActive(name, false);
                }
            }
            finally
            {
                suspending = false;
            }
        }

        private void RestorePanels()
        {
            // Copied and cleared before reactivating, so any suspension triggered during the loop
            // starts from an empty list.
            var restoring = suspended.ToList();
            suspended.Clear();
            foreach (var name in restoring)
            {
                SetMarkersActive(name, true);
                spawner.SetPinned(name, false);
            }
        }

        /// <summary>
        /// An unregistered name is a no-op; destroyed markers are pruned before their GameObjects
        /// are toggled.
        /// </summary>
        private void SetMarkersActive(UIOverlayName name, bool active)
        {
            if (!markers.TryGetValue(name, out var list))
                return;
            list.RemoveAll(m => m == null);
            foreach (var marker in list)
                marker.gameObject.SetActive(active);
        }

        private List<UIOverlayName> ListFor(OverlayLayer layer)
        {
            // None and any undefined value fall through to visibleOthers.
            return layer switch
            {
                OverlayLayer.Override => visibleOverrides,
                OverlayLayer.Panel => visiblePanels,
                _ => visibleOthers,
            };
        }
    }
}
