/*
 * Designer-edited asset that maps a language and string key to a LocaleTextStyle. Init flattens
 * the serialized per-language lists into a dictionary keyed by the (language, key) pair, and it
 * runs on enable. TryGetOverride builds the dictionary first if it is still null, then looks the
 * pair up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "LocaleTextStyleOverridesConfig", menuName = "Localization/Locale Text Style Overrides")]
public class LocaleTextStyleOverridesConfig : ScriptableObject {
    [SerializeField] private List<LanguageOverrideEntry> overrides;
    private Dictionary<(Language language, AppStringKey stringKey), LocaleTextStyle> _cache;

    private void OnEnable() {
        Init();
    }

    public bool TryGetOverride(Language lang, AppStringKey key, out LocaleTextStyle properties) {
        if (_cache == null) {
            Init();
        }
        return _cache.TryGetValue((lang, key), out properties);
    }

    public override string ToString() {
        // The count is zero until the cache has been built, even if overrides are serialized.
        return $"LocaleTextStyleOverridesConfig with {_cache?.Count ?? 0} overrides: {JsonUtility.ToJson(overrides)}";
    }

    [Serializable]
    public class LanguageOverrideEntry {
        public Language language;
        public List<TextKeyPropertyOverride> propertyOverrides;
    }

    [Serializable]
    public class TextKeyPropertyOverride {
        public AppStringKeyReference key;
        public LocaleTextStyle properties;
    }

    public void Init() {
        _cache = new Dictionary<(Language, AppStringKey), LocaleTextStyle>();
        foreach (var entry in overrides) {
            // Null entries or entries without a list are skipped rather than failing the whole
            // build.
            if (entry == null || entry.propertyOverrides == null) {
                continue;
            }
            foreach (var ov in entry.propertyOverrides) {
                if (ov.key.TryGet(out AppStringKey strKey)) {
                    // A later entry for the same language and key overwrites an earlier one. Keys
                    // that fail to resolve are dropped.
                    _cache[(entry.language, strKey)] = ov.properties;
                }
            }
        }
    }
}
