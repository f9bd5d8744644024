using System;
using System.Collections.Generic;
using ElveFen.Contracts;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

// One TMP font swap, shared by the streaming path and the in-place switch.
//
// The fix has two parts, run once per reassignment:
//   - Rewrite the asset and, where present, the preset onto every text that uses an outgoing asset,
//     whether it was tracked already or is only found among the scene texts.
//   - Refont FIRST and update the mesh SECOND, for the whole batch. The fallback chain is resolved
//     per character during mesh generation, so a text refonted after another's update would be
//     generated against the stale chain.
namespace ElveFen.Localisation
{
    // Owns the tracked TextMeshPros, their drivers, and the rewrite. Holds no Unity lifecycle; the
    // host decides when to prune and when to reapply to scene texts.
    public sealed class TmpFontRebinder
    {
        private sealed class Entry
        {
            public TMP_FontAsset Driver;
            public Material OriginalMaterial;
            public bool IsAllowMaterial;
        }

        private readonly Dictionary<TMP_Text, Entry> _entries = new Dictionary<TMP_Text, Entry>();
        private readonly List<TMP_Text> _snapshot = new List<TMP_Text>();
        private readonly List<TMP_Text> _refonted = new List<TMP_Text>();
        private readonly HashSet<TMP_Text> _meshUpdates = new HashSet<TMP_Text>();

        public TmpFontRebinder(IGameLogger logger)
        {
            Logger = logger;
        }

        // Supplies compiled drivers for language font assets and decides which assets those are.
        // Without one Apply leaves every text alone.
        public IFontSource Source { get; set; }

        public int TrackedCount => _entries.Count;

        internal ElveFen.Contracts.IGameLogger Logger { get; set; }

        // True when the text is currently tracked, so a per-component build can add only new ones.
        internal bool IsTracked(TMP_Text text)
        {
            return text != null && _entries.ContainsKey(text);
        }

        // isAllowMaterial records whether the latest registration allowed a material override.
        //
        // A text first seen on a language font is tracked as that font's representative driver
        // when the source has one, so every entry point produces the same output for it.
        public void Track(TMP_Text text, bool isAllowMaterial)
        {
            if (text == null)
            {
                return;
            }

            // A repeat registration only updates the material permission; the driver and original
            // material stay as first recorded, so re-tracking a text already refonted does not
            // adopt the replacement font as its driver.
            if (_entries.TryGetValue(text, out var existing))
            {
                existing.IsAllowMaterial = isAllowMaterial;
                return;
            }

            var entry = new Entry { IsAllowMaterial = isAllowMaterial };
            var current = text.font;

            if (current != null)
            {
                entry.Driver = current;

                if (Source != null && Source.IsLanguageFont(current))
                {
                    var driver = Source.RepresentativeDriver(current);

                    if (driver == null)
                    {
                        Logger?.Log(
                            $"'{text.name}' was first seen on language font '{current.name}', which has no " +
                            $"representative driver; tracking it as '{current.name}'.",
                            allowInProd: false);
                    }
                    else if (driver != current)
                    {
                        entry.Driver = driver;
                        Logger?.Log(
                            $"'{text.name}' was first seen on language font '{current.name}'; tracking it " +
                            $"as '{driver.name}'.",
                            allowInProd: false);
                    }
                }

                // Checked against the driver's atlas, so a material sampling some other texture is
                // never restored later; Apply then falls back to the resolved material or leaves
                // the current one.
                entry.OriginalMaterial = MaterialOnAtlas(text.fontSharedMaterial, entry.Driver);
            }

            _entries.Add(text, entry);
        }

        // Swaps or restores the assets on one text. A driver that cannot be resolved leaves the text
        // alone rather than filling it with gaps.
        public void Apply(TMP_Text text)
        {
            if (text == null || Source == null || !_entries.TryGetValue(text, out var entry))
            {
                return;
            }

            if (!Source.TryResolve(entry.Driver, out var target, out var material) || target == null)
            {
                return;
            }

            // Read before the assignment, since afterwards the text is always on target and the
            // restore branch could not tell a swap-back from a no-op.
            var wasOnAnotherFont = text.font != target;
            text.font = target;

            // Resolving to the driver itself means the text is going back to its own font rather
            // than to a replacement.
            if (target == entry.Driver)
            {
                // The resolved material goes through fontMaterial, which gives the text its own
                // instance; fontSharedMaterial below reuses the shared asset.
                if (material != null && entry.IsAllowMaterial)
                {
                    text.fontMaterial = material;
                }
                else if (wasOnAnotherFont && entry.OriginalMaterial != null)
                {
                    // Restoring the driver also restores the material the text had on it, so the
                    // other font's material is not left behind.
                    text.fontSharedMaterial = entry.OriginalMaterial;
                }

                return;
            }

            // Another font: the preset equivalent of the original material is preferred, and the
            // resolved material is used only where none exists.
            if (entry.OriginalMaterial != null
             && Source.TryGetPreset(entry.OriginalMaterial, target, out var preset)
             && preset != null)
            {
                text.fontSharedMaterial = preset;
            }
            else if (material != null && entry.IsAllowMaterial)
            {
                text.fontMaterial = material;
            }
        }

        // Marks every tracked and scene text that uses an outgoing asset, then refonts them all
        // before updating any mesh.
        //
        // sceneTexts is consulted only for texts not already tracked; those found using an outgoing
        // asset are tracked from then on.
        public void RefontOutgoing(ICollection<UnityEngine.Object> outgoing, IEnumerable<TMP_Text> sceneTexts)
        {
            Prune();

            if (outgoing == null || outgoing.Count == 0)
            {
                return;
            }

            try
            {
                // Copied first because Apply and Track run later in this call and must not touch
                // the dictionary while it is being enumerated.
                _snapshot.AddRange(_entries.Keys);

                foreach (var text in _snapshot)
                {
                    if (UsesAny(text, outgoing))
                    {
                        _refonted.Add(text);
                    }
                }

                _snapshot.Clear();

                if (sceneTexts != null)
                {
                    foreach (var text in sceneTexts)
                    {
                        // Texts already tracked were checked in the pass above, so skipping them
                        // here keeps each text in _refonted once.
                        if (text != null && !_entries.ContainsKey(text) && UsesAny(text, outgoing))
                        {
                            // Texts found only in the scene never allow a material override; a
                            // later Track call can change that.
                            Track(text, isAllowMaterial: false);
                            _refonted.Add(text);
                        }
                    }
                }

                foreach (var text in _refonted)
                {
                    Apply(text);
                    // Meshes are not updated here; the set waits for UpdateRefontedMeshes so every
                    // text in the batch is refonted before any fallback chain is resolved. A set
                    // keeps a text refonted twice from being regenerated twice.
                    _meshUpdates.Add(text);
                }
            }
            finally
            {
                _snapshot.Clear();
                _refonted.Clear();
            }
        }

        // Updates the meshes of the texts refonted earlier in this same batch.
        public void UpdateRefontedMeshes()
        {
            try
            {
                foreach (var text in _meshUpdates)
                {
                    if (text != null)
                    {
                        // ignoreActiveState false leaves inactive texts to regenerate when they
                        // are next enabled.
                        text.ForceMeshUpdate(forceTextReparsing: true, ignoreActiveState: false);
                    }
                }
            }
            finally
            {
                _meshUpdates.Clear();
            }
        }

        /// <summary>
        /// Removes entries whose TMP_Text was destroyed; Unity's overloaded null check makes a
        /// destroyed key compare equal to null. Returns how many were removed.
        /// </summary>
        public int Prune()
        {
            _snapshot.Clear();
            foreach (var text in _entries.Keys)
            {
                // Collected first and removed afterwards, since removing during enumeration of
                // Keys would throw.
                if (text == null)
                {
                    _snapshot.Add(text);
                }
            }

            foreach (var dead in _snapshot)
            {
                _entries.Remove(dead);
            }

            var pruned = _snapshot.Count;
            _snapshot.Clear();
            return pruned;
        }

        private static bool UsesAny(TMP_Text text, ICollection<UnityEngine.Object> assets)
        {
            var active = text.font;
            var material = text.fontSharedMaterial;
            // Either the font or the shared material counts, so a text still holding an outgoing
            // material on a kept font is refonted too.
            return (active != null && assets.Contains(active))
                || (material != null && assets.Contains(material));
        }

        // The original is kept only when it samples its driver's atlas texture.
        private static Material MaterialOnAtlas(Material material, TMP_FontAsset driver)
        {
            if (material == null || driver == null || !material.HasProperty(ShaderUtilities.ID_MainTex))
            {
                return null;
            }

            var texture = material.GetTexture(ShaderUtilities.ID_MainTex);

            // Compares only the first atlas texture of the driver.
            return (texture != null && texture == driver.atlasTexture) ? material : null;
        }
    }
}
