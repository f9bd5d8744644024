/*
 * Replaces TMP driver fonts, whose asset names follow the pattern "<Family>-<Weight> SDF", with
 * the font and optional material that a LanguageFonts config assigns for one language.
 * AddressesFor lists the addressable font, material and preset assets a language needs. A
 * LanguageAssetSet loaded from those addresses is then passed to SetLanguage, which indexes it and
 * caches one Target per driver asset name, plus one Target for names that have no rule.
 * TryResolve, IsLanguageFont and TryGetPreset only read that cached state, so they reflect
 * whichever SetLanguage call ran last. Addressable families come from the loaded set, and other
 * families come straight from the config.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

namespace ElveFen.Localisation
{
    /// <summary>
    /// Resolves tagged TMP fonts and materials for one language. Asset swapping only:
    /// every layout property stays on the tag.
    /// </summary>
    public sealed class FontResolver : IFontSource
    {
        /// <summary>
        /// Family ids as used in config rules and as DriverFamilies values; IsDriverFamily compares
        /// against these ordinally and case-sensitively, so "inter" matches but "Inter" does not.
        /// </summary>
        public const string RobotoDriverFamily = "roboto";
        public const string InterDriverFamily = "inter";
        public const string RedditDriverFamily = "reddit_sans_condensed";

        /// <summary>
        /// Family spellings as they appear in driver asset names and in the first group of
        /// DriverPattern.
        /// </summary>
        private const string RobotoDriverName = "Roboto";
        private const string InterDriverName = "Inter";
        private const string RedditDriverName = "RedditSansCondensed";
        /// <summary>
        /// Builds a driver asset name, e.g. InterDriverName with FontWeight.Bold gives "Inter-Bold
        /// SDF"; it must stay in step with DriverPattern so that built names and parsed names
        /// agree.
        /// </summary>
        private const string DriverAssetNameFormat = "{0}-{1} SDF";

        /// <summary>
        /// Anchored at both ends: group 1 is the family spelling and group 2 is the weight name
        /// that TryParseDriver passes to Enum.Parse.
        /// </summary>
        private static readonly Regex DriverPattern = new Regex(
            @"^(Roboto|Inter|RedditSansCondensed)-(Regular|Medium|SemiBold|Bold|ExtraBold) SDF$",
            RegexOptions.CultureInvariant);

        /// <summary>
        /// Key is the asset-name spelling and Value is the config family id; the array order is the
        /// order in which AddressesFor and SetLanguage visit the drivers.
        /// </summary>
        private static readonly KeyValuePair<string, string>[] DriverFamilies =
        {
            new KeyValuePair<string, string>(RobotoDriverName, RobotoDriverFamily),
            new KeyValuePair<string, string>(InterDriverName, InterDriverFamily),
            new KeyValuePair<string, string>(RedditDriverName, RedditDriverFamily),
        };

        private static readonly FontWeight[] AllWeights = (FontWeight[])Enum.GetValues(typeof(FontWeight));

        private readonly LanguageFonts _config;
        /// <summary>
        /// Cached Target for each driver asset name that has a rule in the current language; names
        /// absent here take _noRule.
        /// </summary>
        private readonly Dictionary<string, Target> _byDriverName = new Dictionary<string, Target>(StringComparer.Ordinal);
        /// <summary>
        /// Maps a resolved font to the family and resolved weight it came from; Lookup fills it so
        /// that TryGetPreset can find presets for that font.
        /// </summary>
        private readonly Dictionary<TMP_FontAsset, TargetKey> _keyByFont = new Dictionary<TMP_FontAsset, TargetKey>();
        private readonly Dictionary<Material, string> _presetByMaterial = new Dictionary<Material, string>();
        /// <summary>
        /// Names of loaded non-driver fonts, used by IsLanguageFont; SetLanguage adds to this set
        /// but does not clear it, so names from earlier languages stay in it.
        /// </summary>
        private readonly HashSet<string> _languageFontNames = new HashSet<string>(StringComparer.Ordinal);

        private LanguageAssetSet _loaded;
        private bool _hasLanguage;
        /// <summary>
        /// Used for any driver name without a rule: the fallback font when the language has one,
        /// otherwise a Target with UseDriver set so the driver is kept.
        /// </summary>
        private Target _noRule;

        public FontResolver(LanguageFonts config)
        {
            _config = config ?? throw new ArgumentNullException(nameof(config));
        }

        public static bool IsDriverFamily(string driverFamily)
        {
            foreach (KeyValuePair<string, string> family in DriverFamilies)
            {
                if (family.Value == driverFamily)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>The two asset families are mutually exclusive. A family is either addressable or it is not.</summary>
        public IReadOnlyCollection<string> AddressesFor(string languageId)
        {
            // An unknown language yields an empty list rather than null.
            var addresses = new List<string>();
            LanguageFonts.LanguageEntry language = _config.FindLanguage(languageId);
            if (language == null)
            {
                return addresses;
            }

            foreach (KeyValuePair<string, string> driver in DriverFamilies)
            {
                foreach (FontWeight weight in AllWeights)
                {
                    if (!TryFindRule(language, driver.Value, weight, out LanguageFonts.Rule rule))
                    {
                        continue;
                    }

                    // With overrideWeight set, the rule's targetWeight replaces the driver weight,
                    // so a Regular driver can request a face of another weight in the target
                    // family.
                    AddAddresses(
                        LanguageFonts.ResolveTargetId(rule, language),
                        rule.overrideWeight ? rule.targetWeight : weight,
                        rule.useMaterial,
                        addresses);
                }
            }

            if (language.hasFallback)
            {
                // The fallback never adds a material address, which matches the false useMaterial
                // that SetLanguage passes to Lookup for the fallback.
                AddAddresses(language.fallbackFontId, language.fallbackWeight, false, addresses);
            }

            return addresses;
        }

        /// <summary>
        /// Indexes the loaded family for lookup and caches the per-driver decision.
        /// presetSources maps a binding name to a material.
        /// </summary>
        public void SetLanguage(string languageId, LanguageAssetSet loaded)
        {
            // Assigned first because Lookup reads addressable assets from it while the targets
            // below are built.
            _loaded = loaded;
            _byDriverName.Clear();
            _keyByFont.Clear();
            _presetByMaterial.Clear();
            _noRule = default;

            if (loaded != null)
            {
                foreach (UnityEngine.Object asset in loaded.Assets)
                {
                    if (!(asset is TMP_FontAsset font))
                    {
                        continue;
                    }

                    // Driver-named assets are excluded here, so IsLanguageFont keeps them out even
                    // when a language loads them.
                    if (!TryParseDriver(font.name, out string _, out FontWeight __))
                    {
                        _languageFontNames.Add(font.name);
                    }
                }
            }

            // Preset sources come from the config and do not depend on the language, so they are
            // rebuilt even when the language is unknown.
            foreach (LanguageFonts.PresetSource source in _config.presetSources)
            {
                if (source.material != null && !string.IsNullOrEmpty(source.name))
                {
                    _presetByMaterial[source.material] = source.name;
                }
            }

            LanguageFonts.LanguageEntry language = _config.FindLanguage(languageId);
            _hasLanguage = language != null;
            // Without a language entry, TryResolve returns false for every driver until a known
            // language is set.
            if (!_hasLanguage)
            {
                return;
            }

            foreach (KeyValuePair<string, string> driver in DriverFamilies)
            {
                foreach (FontWeight weight in AllWeights)
                {
                    if (!TryFindRule(language, driver.Value, weight, out LanguageFonts.Rule rule))
                    {
                        continue;
                    }

                    // Keys must match driver.name exactly, because TryResolve looks drivers up by
                    // asset name.
                    string driverAssetName = string.Format(DriverAssetNameFormat, driver.Key, weight);
                    _byDriverName[driverAssetName] = Lookup(
                        LanguageFonts.ResolveTargetId(rule, language),
                        rule.overrideWeight ? rule.targetWeight : weight,
                        rule.useMaterial);
                }
            }

            _noRule = language.hasFallback
                ? Lookup(language.fallbackFontId, language.fallbackWeight, false)
                : new Target { UseDriver = true };
        }

        /// <summary>
        /// Resolves the font and material that replace a driver font for the bound language.
        /// </summary>
        public bool TryResolve(TMP_FontAsset driver, out TMP_FontAsset font, out Material material)
        {
            font = null;
            material = null;

            if (driver == null || !_hasLanguage)
            {
                return false;
            }

            string key = driver.name;
            // Any font name without an entry, including a font that is not a driver, takes
            // _noRule.
            Target target = _byDriverName.TryGetValue(key, out Target found) ? found : _noRule;

            if (target.UseDriver)
            {
                font = driver;
                return true;
            }

            // A rule or fallback whose target family is missing, or whose addressable asset did
            // not load, leaves Font null and reports no replacement.
            if (target.Font == null)
            {
                return false;
            }

            font = target.Font;
            material = target.Material;
            return true;
        }

        /// <summary>A driver family is not a language font, whatever roboto rule the language has.</summary>
        public bool IsLanguageFont(TMP_FontAsset font)
        {
            // Driver names are rejected first, so even a loaded asset with a driver name is not a
            // language font; otherwise an identical object in the loaded set, or a remembered
            // name, counts.
            if (font == null || TryParseDriver(font.name, out string _, out FontWeight __))
            {
                return false;
            }

            if (_loaded != null)
            {
                foreach (UnityEngine.Object asset in _loaded.Assets)
                {
                    if (asset == font)
                    {
                        return true;
                    }
                }
            }

            return _languageFontNames.Contains(font.name);
        }

        /// <summary>
        /// The built-in roboto face of the same weight as the given language font.
        /// </summary>
        public TMP_FontAsset RepresentativeDriver(TMP_FontAsset languageFont)
        {
            if (languageFont == null)
            {
                return null;
            }

            // The weight comes from the face's styleName, with ExtraBold treated as Bold; e.g. an
            // ExtraBold language face yields the Bold face of the config's RobotoDriverFamily.
            // Style names that are not FontWeight members, compared case-sensitively, give null.
            string styleName = languageFont.faceInfo.styleName;
            if (styleName == "ExtraBold")
            {
                styleName = FontWeight.Bold.ToString();
            }

            if (string.IsNullOrEmpty(styleName) || !Enum.IsDefined(typeof(FontWeight), styleName))
            {
                return null;
            }

            FontWeight weight = (FontWeight)Enum.Parse(typeof(FontWeight), styleName);
            LanguageFonts.Family family = _config.FindFamily(RobotoDriverFamily);
            return family?.Find(weight)?.font;
        }

        /// <summary>
        /// Maps a tagged material to the preset of the same name for the target font's family and weight.
        /// </summary>
        public bool TryGetPreset(Material originalMaterial, TMP_FontAsset targetFont, out Material preset)
        {
            preset = null;

            if (originalMaterial == null || targetFont == null)
            {
                return false;
            }

            // Both maps must hit: the material must be a named preset source, and the target font
            // must have been produced by Lookup during the current SetLanguage.
            if (!_presetByMaterial.TryGetValue(originalMaterial, out string presetName)
                || !_keyByFont.TryGetValue(targetFont, out TargetKey key))
            {
                return false;
            }

            foreach (LanguageFonts.Preset candidate in key.Family.presets)
            {
                // The first preset with the same name and the font's resolved weight decides the
                // result; a later match is not tried, even when this one yields null.
                if (candidate.name != presetName || candidate.weight != key.Weight)
                {
                    continue;
                }

                if (key.Family.addressable)
                {
                    TryGetLoaded(LocalisationAddresses.Preset(key.Family.fontId, key.Weight.ToString(), presetName), out preset);
                }
                else
                {
                    preset = candidate.material;
                }

                return preset != null;
            }

            return false;
        }

        private bool TryFindRule(LanguageFonts.LanguageEntry language, string driverFamily, FontWeight weight, out LanguageFonts.Rule rule)
        {
            // Rules on the language win over rules on its profile, and within each list the first
            // matching rule wins.
            if (TryFindRule(language.rules, driverFamily, weight, out rule))
            {
                return true;
            }

            LanguageFonts.Profile profile = _config.FindProfile(language.profile);
            return profile != null && TryFindRule(profile.rules, driverFamily, weight, out rule);
        }

        private static bool TryFindRule(List<LanguageFonts.Rule> rules, string driverFamily, FontWeight weight, out LanguageFonts.Rule rule)
        {
            foreach (LanguageFonts.Rule candidate in rules)
            {
                if (candidate.driverFamily == driverFamily && candidate.weights.Contains(weight))
                {
                    rule = candidate;
                    return true;
                }
            }

            rule = null;
            return false;
        }

        private void AddAddresses(string fontId, FontWeight weight, bool useMaterial, List<string> addresses)
        {
            LanguageFonts.Family family = _config.FindFamily(fontId);
            // Non-addressable families are referenced directly from the config, so they need no
            // address.
            if (family == null || !family.addressable)
            {
                return;
            }

            string weightName = weight.ToString();
            // AddOnce matters because several drivers and weights can map to the same target; e.g.
            // two driver families whose Bold rules both point at one family's Bold face give a
            // single font address.
            AddOnce(LocalisationAddresses.Font(fontId, weightName), addresses);

            if (useMaterial)
            {
                AddOnce(LocalisationAddresses.Material(fontId, weightName), addresses);
            }

            foreach (LanguageFonts.Preset preset in family.presets)
            {
                // Every preset of the resolved weight is requested, since TryGetPreset may later
                // ask for any of them by name.
                if (preset.weight == weight)
                {
                    AddOnce(LocalisationAddresses.Preset(fontId, weightName, preset.name), addresses);
                }
            }
        }

        private static void AddOnce(string address, List<string> addresses)
        {
            if (!addresses.Contains(address))
            {
                addresses.Add(address);
            }
        }

        private Target Lookup(string fontId, FontWeight weight, bool useMaterial)
        {
            var target = new Target();
            LanguageFonts.Family family = _config.FindFamily(fontId);
            if (family == null)
            {
                return target;
            }

            // Addressable assets come only from the loaded set, so an address that was not
            // requested or did not load leaves the field null.
            if (family.addressable)
            {
                TryGetLoaded(LocalisationAddresses.Font(fontId, weight.ToString()), out target.Font);
                if (useMaterial)
                {
                    TryGetLoaded(LocalisationAddresses.Material(fontId, weight.ToString()), out target.Material);
                }
            }
            else
            {
                // When Find returns no entry for the weight, the font and material stay null.
                LanguageFonts.WeightEntry entry = family.Find(weight);
                target.Font = entry?.font;
                target.Material = useMaterial ? entry?.material : null;
            }

            if (target.Font != null)
            {
                // Recorded with the resolved weight, which is the weight TryGetPreset matches
                // presets against.
                _keyByFont[target.Font] = new TargetKey { Family = family, Weight = weight };
            }

            return target;
        }

        private bool TryGetLoaded<T>(string address, out T asset) where T : UnityEngine.Object
        {
            asset = null;
            return _loaded != null && _loaded.TryGet(address, out asset);
        }

        /// <summary>
        /// Outcome for one driver: a replacement font with an optional material, or UseDriver to
        /// keep the driver as it is; the all-default value means no replacement.
        /// </summary>
        private struct Target
        {
            public TMP_FontAsset Font;
            public Material Material;
            public bool UseDriver;
        }

        /// <summary>
        /// Family and resolved weight that a looked-up font came from.
        /// </summary>
        private struct TargetKey
        {
            public LanguageFonts.Family Family;
            public FontWeight Weight;
        }

        /// <summary>
        /// Parses a driver font asset name into its driver family and weight.
        /// </summary>
        public static bool TryParseDriver(string assetName, out string driverFamily, out FontWeight weight)
        {
            driverFamily = null;
            // On failure, weight is left as Regular and driverFamily as null.
            weight = FontWeight.Regular;

            if (assetName == null)
            {
                return false;
            }

            Match match = DriverPattern.Match(assetName);
            if (!match.Success)
            {
                return false;
            }

            // Maps the asset-name spelling back to the config id; e.g. "Inter-Bold SDF" gives
            // "inter" and Bold, while a name without the " SDF" suffix does not match at all.
            foreach (KeyValuePair<string, string> family in DriverFamilies)
            {
                if (family.Key == match.Groups[1].Value)
                {
                    driverFamily = family.Value;
                }
            }

            weight = (FontWeight)Enum.Parse(typeof(FontWeight), match.Groups[2].Value);
            return true;
        }
    }
}
