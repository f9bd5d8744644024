/*
 * Finds overlay components by locating the OverlaySlot in the loaded scenes whose prefab carries
 * the requested type, then has that slot instantiate it. A per-type cache avoids repeated
 * searches. A cached array of all slots avoids rescanning the scenes on every miss.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace _PROJECT_NEW.Scripts.Composition
{
    /// <summary>
    /// Resolves table overlays held as slots in the loaded scenes.
    ///
    /// Returns null rather than throwing when no slot holds the requested type.
    /// </summary>
    public class TableOverlays
    {
        /// <summary>
        /// Maps a requested component type to the slot that last satisfied it.
        /// </summary>
        private readonly Dictionary<System.Type, OverlaySlot> slotsByType = new();

        /// <summary>
        /// Every OverlaySlot found by the last scene scan. Null means the next FindSlot scans
        /// again.
        /// </summary>
        private OverlaySlot[] slots;

        public T Get<T>() where T : Component
        {
            // A destroyed slot compares equal to null under Unity's equality, so it fails this
            // test and the type is looked up again.
            if (slotsByType.TryGetValue(typeof(T), out var cached) && cached != null)
                return cached.Get<T>();

            var slot = FindSlot<T>();

            if (slot == null)
            {
                // A miss against the cached array may mean new scenes have loaded since the scan,
                // so the array is dropped and the scenes are scanned once more before giving up.
                slots = null;
                slot = FindSlot<T>();
            }

            if (slot == null)
                return null;

            slotsByType[typeof(T)] = slot;
            return slot.Get<T>();
        }

        private OverlaySlot FindSlot<T>() where T : Component
        {
            // Includes inactive objects, so slots under disabled parents are still found. With no
            // sort order, the first matching slot is whichever one the scan returns first.
            if (slots == null)
                slots = UnityEngine.Object.FindObjectsByType<OverlaySlot>(FindObjectsInactive.Include, FindObjectsSortMode.None);

            foreach (var slot in slots)
            {
                if (slot != null && slot.Holds<T>())
                    return slot;
            }

            return null;
        }
    }
}
