namespace ElveFen.Overlays
{
    using System;
    using System.Collections.Generic;
    using ElveFen.Contracts;
    using UnityEngine;

    /// <summary>
    /// The catalogued overlays: where each one is loaded from, where it is placed, which layer it
    /// sits on and the rules it applies to the others.
    /// </summary>
    public class OverlayCatalog : ScriptableObject
    {
        [Serializable]
        public class Entry
        {
            public UIOverlayName Name;
            public string Key;
            public string AnchorId;
            public OverlayLayer Layer;
            public PanelRule PanelRule;
            public OverrideRule OverrideRule;
            public bool ClosesOnCenterActivity;
            public OverlayPhase Phase = OverlayPhase.OnDemand;
        }

        [SerializeField] private List<Entry> entries = new List<Entry>();

        public IReadOnlyList<Entry> Entries => entries;

        /// <summary>
        /// A catalog that fails to load, or is absent, gives an empty one: every name then takes
        /// the legacy path.
        /// </summary>
        public static OverlayCatalog LoadOrEmpty(IGameLogger logger, Func<OverlayCatalog> load)
        {
            OverlayCatalog catalog = null;
            try
            {
                catalog = load?.Invoke();
            }
            catch (Exception exception)
            {
                logger?.Error(exception);
            }
            if (catalog == null)
            {
                logger?.Warn("Overlay catalog not found; overlays use their legacy instances");
                catalog = CreateInstance<OverlayCatalog>();
            }
            return catalog;
        }

        /// <summary>
        /// Finds the entry for a name; problem says why when there is none or it has no key.
        /// </summary>
        public bool TryFind(UIOverlayName name, out Entry entry, out string problem)
        {
            entry = entries?.Find(e => e != null && e.Name == name);
            problem = entry == null ? "not in catalog" : string.IsNullOrEmpty(entry.Key) ? "no key" : null;
            if (problem != null)
                entry = null;
            return entry != null;
        }
    }
}
