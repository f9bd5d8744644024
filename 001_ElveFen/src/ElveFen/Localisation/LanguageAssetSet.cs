/*
 * Loads a batch of addressed assets plus an optional strings TextAsset through an IAssetLoader. It
 * counts callbacks until all have arrived, then reports success or the first error through the
 * onDone callback, at most once. Loaded objects are indexed by address for TryGet, and their
 * loader handles are held until Release; the strings asset's handle is released as soon as its
 * text is copied. Release may come at any time: it frees held handles at once, any load that
 * finishes later is released on arrival, and the run ends with a failure report.
 */
using System;
using System.Collections.Generic;
using ElveFen.Contracts;
using UnityEngine;

namespace ElveFen.Localisation
{
    /// <summary>
    /// Every asset one language needs, kept alive together until the language switches away.
    /// A release that arrives before the load does drops what came back.
    /// </summary>
    public sealed class LanguageAssetSet
    {
        private readonly IAssetLoader _loader;
        private readonly Dictionary<string, UnityEngine.Object> _byAddress = new Dictionary<string, UnityEngine.Object>(StringComparer.Ordinal);
        private readonly List<UnityEngine.Object> _assets = new List<UnityEngine.Object>();
        /// <summary>
        /// Loader handles of font assets that arrived before any release; ReleaseHandles frees and
        /// clears them.
        /// </summary>
        private readonly List<int> _handles = new List<int>();

        private System.Action<bool, string> _onDone;
        private int _remaining;
        private string _error;
        private bool _started;
        private bool _released;

        public LanguageAssetSet(IAssetLoader loader)
        {
            _loader = loader ?? throw new ArgumentNullException(nameof(loader));
        }

        public string StringsJson { get; private set; }

        public IReadOnlyCollection<UnityEngine.Object> Assets => _assets;

        public int HandleCount => _handles.Count;

        /// <param name="fontAddresses">Fonts, materials and animation presets, already collected by <see cref="IFontSource.AddressesFor"/>.</param>
        public void Load(IReadOnlyCollection<string> fontAddresses, string stringsAddress, Action<bool, string> onDone)
        {
            if (_started)
            {
                throw new InvalidOperationException("A LanguageAssetSet loads only once.");
            }

            _started = true;
            _onDone = onDone;
            // One extra count stands for Load itself and is consumed by the Arrive call at the
            // end, so callbacks that the loader runs synchronously cannot reach zero before every
            // request is issued. Example: three font addresses and a strings address give 5; four
            // callbacks bring it to 1, and the final Arrive brings it to 0.
            _remaining = 1 + (stringsAddress == null ? 0 : 1) + (fontAddresses?.Count ?? 0);

            if (fontAddresses != null)
            {
                foreach (string address in fontAddresses)
                {
                    _loader.Load<UnityEngine.Object>(address, (asset, handle) => OnAssetLoaded(address, asset, handle));
                }
            }

            if (stringsAddress != null)
            {
                _loader.Load<TextAsset>(stringsAddress, (asset, handle) => OnStringsLoaded(stringsAddress, asset, handle));
            }

            Arrive();
        }

        /// <summary>The loaded asset at the address, when it is of the asked type.</summary>
        public bool TryGet<T>(string address, out T asset) where T : UnityEngine.Object
        {
            // The as-cast means an asset of another type reports false rather than throwing.
            asset = _byAddress.TryGetValue(address, out var found) ? found as T : null;
            return asset != null;
        }

        public void Release()
        {
            _released = true;
            ReleaseHandles();
        }

        /// <summary>
        /// Drops the raw strings json once it is no longer needed.
        /// </summary>
        internal void DropStringsJson()
        {
            StringsJson = null;
        }

        private void OnAssetLoaded(string address, UnityEngine.Object asset, int handle)
        {
            // A handle of 0 means there is nothing to release; after Release, a late handle is
            // freed at once instead of being held.
            if (handle != 0)
            {
                if (_released)
                {
                    _loader.Release(handle);
                }
                else
                {
                    _handles.Add(handle);
                }
            }

            if (asset == null)
            {
                // Only the first failure is kept for the report, and later failures still count
                // down.
                if (_error == null)
                {
                    _error = $"Could not load '{address}'";
                }
            }
            else if (!_released)
            {
                _byAddress[address] = asset;
                _assets.Add(asset);
            }

            Arrive();
        }

        private void OnStringsLoaded(string address, TextAsset asset, int handle)
        {
            if (asset != null && !_released)
            {
                StringsJson = asset.text;
            }

            if (handle != 0)
            {
                // Only the text is kept, so the strings asset is released straight away.
                _loader.Release(handle);
            }

            if (asset == null && _error == null)
            {
                _error = $"Could not load '{address}'";
            }

            Arrive();
        }

        private void Arrive()
        {
            if (--_remaining > 0)
            {
                return;
            }

            bool ok = _error == null && !_released;
            // Failure, including an earlier Release, frees any held handles and clears partial
            // results before reporting.
            if (!ok)
            {
                ReleaseHandles();
            }

            // Cleared before invoking so the callback runs at most once.
            Action<bool, string> done = _onDone;
            _onDone = null;
            done?.Invoke(ok, ok ? null : _error ?? "Released before loading finished");
        }

        private void ReleaseHandles()
        {
            foreach (int handle in _handles)
            {
                _loader.Release(handle);
            }

            _handles.Clear();
            _byAddress.Clear();
            _assets.Clear();
            StringsJson = null;
        }
    }
}
