/*
 * Loads each catalogued overlay's prefab through the provider, instantiates it hidden under the
 * transform findAnchor returns for the entry's anchor id, and keeps prefab and instance per name.
 * Show, PreWarm and Spawn share three maps: instances, prefabs and loading. A name in loading has
 * a load in flight, so repeat requests only queue their callbacks and never start a second load.
 * ReleaseAll destroys unpinned instances, releases their prefabs and drops every pending load.
 */
namespace ElveFen.Overlays
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ElveFen.Contracts;
    using UnityEngine;

    /// <summary>
    /// Loads catalogued overlays through the resource provider, places them under their anchors and
    /// keeps one instance per name until released.
    /// </summary>
    public class OverlaySpawner
    {
        private readonly IResourceProvider provider;
        private readonly OverlayCatalog catalog;
        private readonly Func<string, Transform> findAnchor;
        private readonly Action<Action> nextFrame;
        private readonly IGameLogger logger;
        private readonly Dictionary<UIOverlayName, GameObject> instances = new();
        private readonly Dictionary<UIOverlayName, GameObject> prefabs = new();
        /// <summary>
        /// Callbacks waiting on a load in flight; a key's presence is what blocks a second
        /// LoadGameObject for that name.
        /// </summary>
        private readonly Dictionary<UIOverlayName, List<Action<GameObject>>> loading = new();
        private readonly HashSet<UIOverlayName> pinned = new();

        public event Action<UIOverlayName, GameObject> Spawned;

        public OverlaySpawner(IResourceProvider provider, OverlayCatalog catalog, Func<string, Transform> findAnchor,
            Action<Action> nextFrame, IGameLogger logger)
        {
            this.provider = provider;
            this.catalog = catalog;
            this.findAnchor = findAnchor;
            this.nextFrame = nextFrame;
            this.logger = logger;
        }

        /// <summary>
        /// Skips instances Unity has destroyed, and copies to a list so callers can iterate while
        /// the maps change.
        /// </summary>
        public IEnumerable<(UIOverlayName, GameObject)> Instances =>
            instances.Where(pair => pair.Value != null).Select(pair => (pair.Key, pair.Value)).ToList();

        /// <summary>
        /// Shows the overlay, spawning it first when needed, and hands its component to onReady.
        /// </summary>
        public void Show<T>(UIOverlayName name, Action<T> onReady) where T : Component
        {
            Spawn(name, instance =>
            {
                instance.SetActive(true);
                var component = instance.GetComponentInChildren<T>(true);
                if (component == null)
                    logger?.Warn($"Overlay {name} has no {typeof(T).Name}");
                else
                    onReady?.Invoke(component);
            });
        }

        public bool TryGetInstance(UIOverlayName name, out GameObject instance)
        {
            // Unity's null check makes a destroyed instance still in the map count as absent, so
            // Spawn loads it again.
            return instances.TryGetValue(name, out instance) && instance != null;
        }

        public bool TryGetSpawned<T>(UIOverlayName name, out T overlay) where T : Component
        {
            overlay = TryGetInstance(name, out var instance) ? instance.GetComponentInChildren<T>(true) : null;
            return overlay != null;
        }

        /// <summary>
        /// A pinned overlay keeps its instance when the unpinned ones are released.
        /// </summary>
        public void SetPinned(UIOverlayName name, bool isPinned)
        {
            if (isPinned)
                pinned.Add(name);
            else
                pinned.Remove(name);
        }

        /// <summary>
        /// Spawns, hidden and one per frame, the catalogued overlays meant for this phase.
        /// </summary>
        public void PreWarm(OverlayPhase phase)
        {
            // Each spawn is deferred separately through nextFrame, and the instance check runs
            // only when that frame comes, so an overlay already shown by then is left as it is.
            foreach (var entry in catalog.Entries.Where(e => e != null && e.Phase == phase))
            {
                var name = entry.Name;
                nextFrame(() =>
                {
                    if (!TryGetInstance(name, out _))
                        Spawn(name, null);
                });
            }
        }

        /// <summary>
        /// Releases every unpinned instance and the prefabs behind them.
        /// </summary>
        public void ReleaseAll()
        {
            // ToList copies the keys so entries can be removed inside the loop.
            foreach (var name in instances.Keys.Where(n => !pinned.Contains(n)).ToList())
            {
                if (instances[name] != null)
                    UnityEngine.Object.Destroy(instances[name]);
                instances.Remove(name);
                if (prefabs.Remove(name, out var prefab) && prefab != null)
                    provider.Release(prefab);
            }
            // Pending loads, pinned or not, then find no entry when they finish, so they neither
            // instantiate nor call back.
            loading.Clear();
        }

        private void Spawn(UIOverlayName name, Action<GameObject> onSpawned)
        {
            if (TryGetInstance(name, out var existing))
            {
                onSpawned?.Invoke(existing);
                return;
            }
            if (!catalog.TryFind(name, out var entry, out var problem))
            {
                logger?.Warn($"Overlay {name} cannot be spawned: {problem}");
                return;
            }
            // A load is already running: the callback joins its queue, and a null one from PreWarm
            // adds nothing.
            if (loading.TryGetValue(name, out var waiting))
            {
                if (onSpawned != null)
                    waiting.Add(onSpawned);
                return;
            }

            loading[name] = waiting = new List<Action<GameObject>>();
            if (onSpawned != null)
                waiting.Add(onSpawned);
            provider.LoadGameObject(entry.Key, prefab =>
            {
                // No entry means ReleaseAll ran after the request, so the result is dropped.
                if (!loading.Remove(name, out var callbacks))
                    return;
                if (prefab == null)
                {
                    // The waiting callbacks are not run and the name has left loading, so a later
                    // Spawn tries the load again.
                    logger?.Error($"Overlay {name} failed to load from {entry.Key}");
                    return;
                }
                var instance = UnityEngine.Object.Instantiate(prefab, findAnchor?.Invoke(entry.AnchorId));
                // Stays hidden until Show activates it; Spawned fires first, then the callbacks in
                // the order they were queued.
                instance.SetActive(false);
                prefabs[name] = prefab;
                instances[name] = instance;
                Spawned?.Invoke(name, instance);
                foreach (var callback in callbacks)
                    callback(instance);
            }, false);
        }
    }
}
