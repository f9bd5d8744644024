using System;
using System.Collections.Generic;
using _PROJECT_NEW.Scripts.UnityUtils;
using UnityEngine;
using ElveFen.Overlays;

namespace _PROJECT_NEW.Scripts.Composition
{
    /// <summary>
    /// Hosts an overlay spawner for one owner and releases it when destroyed.
    ///
    /// Resolve with For(owner): the host adds itself the first time anything asks.
    /// It also runs actions queued with NextFrame on the following frame, and prewarms
    /// the table's spawner on Start.
    /// </summary>
    public class OverlaySpawnerHost : MonoBehaviour
    {
        private OverlaySpawner spawner;

        /// <summary>
        /// Returns the owner's host, adding one if it has none.
        /// </summary>
        public static OverlaySpawnerHost For(Component owner)
        {
            // At most one host per owner: reuse an existing host before adding a new one.
            var host = owner.GetComponent<OverlaySpawnerHost>();
            if (host != null)
                return host;

            return owner.gameObject.AddComponent<OverlaySpawnerHost>();
        }
        
        // Actions queued for the next frame, and the batch being run.
        private readonly List<Action> queued = new();
        /// <summary>
        /// Second list so actions queued while a batch runs go into queued rather than changing the
        /// list being looped over.
        /// </summary>
        private readonly List<Action> running = new();

        /// <summary>
        /// Holds only the last spawner attached; a later Attach replaces it, and only that one is
        /// released in OnDestroy.
        /// </summary>
        public OverlaySpawner Attach(OverlaySpawner owned)
        {
            spawner = owned;
            return owned;
        }
        
        public void NextFrame(Action action)
        {
            queued.Add(action);
        }
        
        // Prewarm the table's spawner before it is first needed.
        private void Start()
        {
            // This prewarms the table's spawner, not the attached one.
            var tableSpawner = TableScope.GetOrNull<OverlaySpawner>();
            tableSpawner?.PreWarm(OverlayPhase.PreWarmOnLoad);
        }
        
        // Runs the queued actions; anything queued while they run waits for the next frame.
        private void Update()
        {
            if (queued.Count == 0) return;

            // Move first and then clear, so new queue calls made from inside an action wait for
            // the next frame.
            running.AddRange(queued);
            queued.Clear();
            foreach (var item in running)
            {
                // Each action is isolated so one failure does not skip the rest of the batch.
                try { item.Invoke(); }
                catch (Exception ex)
                {
                    UnityLogger.Instance.Log($"Overlay frame action failed: {ex}", true);
                    UnityLogger.Instance.Error($"Overlay frame action failed");
                }
            }

            running.Clear();
        }

        private void OnDestroy()
        {
            // Releases what the attached spawner holds when the owner's object goes away.
            spawner?.ReleaseAll();
            spawner = null;
        }
    }
}
