using System;
using System.Collections.Generic;

namespace ElveFen.Localisation
{
    /// <summary>
    /// Runtime string store indexed by key position; the key order and the
    /// English catalog are supplied by the caller.
    ///
    /// Resolution order: override for the active language, then the loaded
    /// JSON value, then the English catalog, then the caller's default.
    /// Before any language is committed the caller's default is returned.
    /// </summary>
    public sealed class StringTable
    {
        private readonly Dictionary<string, int> _indexByName;
        private readonly string[] _english;
        private readonly int _keyCount;

        private string[] _current;
        private OverrideSet _overrides;
        private OverrideSet _staged;

        public StringTable(IReadOnlyList<string> keyNames, string[] english)
        {
            _keyCount = keyNames.Count;
            _indexByName = new Dictionary<string, int>(_keyCount, StringComparer.Ordinal);
            for (var i = 0; i < _keyCount; i++)
            {
                // A repeated key name keeps the last index.
                _indexByName[keyNames[i]] = i;
            }

            _english = english;
            // Starts with an all-null override set so Get can read overrides without a null check.
            _overrides = new OverrideSet(new string[_keyCount]);
        }

        public int KeyCount => _keyCount;
        public bool HasLanguage { get; private set; }

        public bool TryGetIndex(string enumName, out int index)
        {
            if (enumName == null)
            {
                index = -1;
                return false;
            }

            return _indexByName.TryGetValue(enumName, out index);
        }

        public string Get(int index, string defaultValue)
        {
            // Out-of-range indices and calls before the first commit return the caller's default.
            if (!HasLanguage || index < 0 || index >= _keyCount)
            {
                return defaultValue;
            }

            var value = _overrides.Values[index];
            if (value != null)
            {
                return value;
            }

            // The loaded array may be null for English or shorter than the key order.
            if (_current != null && index < _current.Length)
            {
                value = _current[index];
                if (value != null)
                {
                    return value;
                }
            }

            if (index < _english.Length)
            {
                value = _english[index];
                if (value != null)
                {
                    return value;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Parses an override file into a staged set, replacing any set staged
        /// earlier; the next switch commits it. Null or empty JSON stages an
        /// empty set.
        /// </summary>
        public void StageOverrides(string json)
        {
            var values = new string[_keyCount];
            if (!string.IsNullOrEmpty(json))
            {
                var flat = new Dictionary<string, string>();
                LocalisationJson.Flatten(LocalisationJson.Parse(json), flat);
                foreach (var kv in flat)
                {
                    // Keys with an empty segment or not in the key order are dropped silently.
                    if (TryGetIndex(LocalisationJson.ToEnumName(kv.Key), out var i))
                    {
                        values[i] = kv.Value;
                    }
                }
            }

            _staged = new OverrideSet(values);
        }

        /// <summary>Consumes the staged override set, if any; only the switcher commits.</summary>
        public OverrideSet TakeStaged()
        {
            var staged = _staged;
            _staged = null;
            return staged;
        }

        /// <summary>
        /// Installs the loaded values for the active language. A null set keeps
        /// the current overrides.
        /// </summary>
        public void Commit(string[] current, OverrideSet overrides)
        {
            _current = current;
            if (overrides != null)
            {
                // Overrides persist across switches until a new set is committed.
                _overrides = overrides;
            }

            HasLanguage = true;
        }
    }
}
