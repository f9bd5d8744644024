/*
 * Holds the font setup as a Unity asset: font families with one entry per weight, named profiles
 * of font rules, and per-language entries that pick a profile, its font and their own rules. The
 * lookup methods scan their list in order and return the first entry whose key is equal under
 * string ==, or null when none matches. Validate collects readable error messages and never
 * throws. It checks families first, then the required roboto family, then profile names, then each
 * language. Rules from a language and from its profile are both checked against that language,
 * because the "{font}" token takes its value from the language's profileFontId.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace ElveFen.Localisation
{
    /// <summary>
    /// Font families, profiles and per-language font rules. Families hold one
    /// entry per weight, either as direct references or, for addressable
    /// families, as Addressables slots.
    /// </summary>
    public sealed class LanguageFonts : ScriptableObject
    {
        public const string RobotoFontId = "roboto";
        public const string ProfileFontToken = "{font}";

        /// <summary>
        /// Ids must be one or more lowercase ASCII letters, digits or underscores. For example,
        /// "noto_sans" passes and "Noto-Sans" fails.
        /// </summary>
        private static readonly Regex IdPattern = new Regex("^[a-z0-9_]+$", RegexOptions.CultureInvariant);

        [System.Serializable]
        public sealed class WeightEntry
        {
            public FontWeight weight;
            public TMP_FontAsset font;
            public Material material;
            // Addressables slots: a slot counts as set when it has an asset GUID.
            public AssetReferenceT<TMP_FontAsset> fontReference;
            public AssetReferenceT<Material> materialReference;
        }

        [System.Serializable]
        public sealed class Preset
        {
            public string name;
            public FontWeight weight;
            public Material material;
        }

        [System.Serializable]
        public sealed class Family
        {
            public string fontId;
            public bool addressable;
            public string group;
            public List<WeightEntry> weights = new List<WeightEntry>();
            public List<Preset> presets = new List<Preset>();

            /// <summary>
            /// Null entries are skipped. If two entries share a weight, the first one wins and the
            /// later one is never returned.
            /// </summary>
            public WeightEntry Find(FontWeight weight)
            {
                foreach (var e in weights)
                {
                    if (e != null && e.weight == weight) return e;
                }
                return null;
            }
        }

        [System.Serializable]
        public sealed class Rule
        {
            public string driverFamily;
            public string targetFontId;
            /// <summary>
            /// When overrideWeight is set, every listed weight maps to targetWeight in the target
            /// family. Otherwise each listed weight maps to the same weight there. useMaterial also
            /// requires that weight's material slot to be set.
            /// </summary>
            public bool overrideWeight;
            public FontWeight targetWeight;
            public List<FontWeight> weights = new List<FontWeight>();
            public bool useMaterial;
        }

        [System.Serializable]
        public sealed class Profile
        {
            public string name;
            public List<Rule> rules = new List<Rule>();
        }

        [System.Serializable]
        public sealed class LanguageEntry
        {
            public string languageId;
            public string profile;
            /// <summary>
            /// Replaces the "{font}" token in any rule that is checked for this language.
            /// </summary>
            public string profileFontId;
            public bool hasFallback;
            public string fallbackFontId;
            public FontWeight fallbackWeight;
            public List<Rule> rules = new List<Rule>();
        }

        [System.Serializable]
        public sealed class PresetSource
        {
            public Material material;
            public string name;
        }

        public List<Family> families = new List<Family>();
        public List<Profile> profiles = new List<Profile>();
        public List<LanguageEntry> languages = new List<LanguageEntry>();
        public List<PresetSource> presetSources = new List<PresetSource>();

        public Family FindFamily(string fontId)
        {
            foreach (var f in families)
            {
                if (f != null && f.fontId == fontId) return f;
            }

            return null;
        }

        public Profile FindProfile(string name)
        {
            foreach (var p in profiles)
            {
                if (p != null && p.name == name) return p;
            }

            return null;
        }

        public LanguageEntry FindLanguage(string languageId)
        {
            foreach (var l in languages)
            {
                if (l != null && l.languageId == languageId) return l;
            }

            return null;
        }

        /// <summary>
        /// Only an exact "{font}" target is replaced. A rule targeting "{font}" in a language whose
        /// profileFontId is "noto_jp" resolves to "noto_jp". Any other target id is used as
        /// written.
        /// </summary>
        public static string ResolveTargetId(Rule rule, LanguageEntry language)
        {
            return rule.targetFontId == ProfileFontToken ? language.profileFontId : rule.targetFontId;
        }

        public List<string> Validate()
        {
            var errors = new List<string>();
            // Ordinal sets, so only ids that match character for character count as duplicates.
            var familyIds = new HashSet<string>(System.StringComparer.Ordinal);
            foreach (var f in families)
            {
                CheckId("family id", f.fontId, familyIds, errors);
                // A non-addressable family only gets the id check here.
                if (!f.addressable) continue;
                // An addressable family loads its assets through slots, so a direct font or
                // material in any weight or preset is an error.
                if (HoldsReferences(f))
                {
                    errors.Add($"addressable family '{f.fontId}' holds references");
                }

                if (string.IsNullOrEmpty(f.group))
                {
                    errors.Add($"addressable family '{f.fontId}' has no group");
                }

                // Every weight needs a font slot. Material slots are checked only in CheckTarget,
                // when a rule asks for them.
                foreach (var w in f.weights)
                {
                    if (!IsSet(w.fontReference))
                    {
                        errors.Add($"{f.fontId} {w.weight} has no font slot");
                    }
                }
            }

            // Roboto needs a direct font for each weight. An addressable roboto with at least one
            // weight therefore fails either this check or the holds-references check.
            var roboto = FindFamily(RobotoFontId);
            if (roboto == null)
            {
                errors.Add("family 'roboto' is missing");
            }
            else
            {
                foreach (var w in roboto.weights)
                {
                    if (w.font == null)
                    {
                        errors.Add($"{RobotoFontId} {w.weight} has no font");
                    }
                }
            }

            var profileNames = new HashSet<string>(System.StringComparer.Ordinal);
            // Profile rules are checked only through the languages that use the profile. A profile
            // that no language names never has its rules checked.
            foreach (var p in profiles) CheckId("profile name", p.name, profileNames, errors);
            var languageIds = new HashSet<string>(System.StringComparer.Ordinal);
            foreach (var l in languages)
            {
                CheckId("language id", l.languageId, languageIds, errors);
                var context = l.languageId;
                // An empty profileFontId is not reported here.
                if (!string.IsNullOrEmpty(l.profileFontId) && FindFamily(l.profileFontId) == null)
                {
                    errors.Add($"{context}: profile font '{l.profileFontId}' is not a family");
                }

                if (l.hasFallback)
                {
                    // The fallback target is checked for its family and weight but never for a
                    // material.
                    CheckTarget($"{context} fallback", l.fallbackFontId, l.fallbackWeight, false, errors);
                }

                foreach (var rule in l.rules)
                {
                    CheckRule(context, rule, l, errors);
                }

                // A language with no profile stops after its own rules. A missing profile is
                // reported once, and the language is skipped.
                if (string.IsNullOrEmpty(l.profile)) continue;
                var profile = FindProfile(l.profile);
                if (profile == null)
                {
                    errors.Add($"{context}: profile '{l.profile}' does not exist");
                    continue;
                }

                foreach (var rule in profile.rules)
                {
                    // The context carries the profile name, for example "japanese (cjk) rule:
                    // ...".
                    CheckRule($"{context} ({profile.name})", rule, l, errors);
                }
            }

            return errors;
        }

        /// <summary>
        /// An id that is null or fails the pattern is reported and never added to seen. Each repeat
        /// of a valid id adds one message, so three "x" entries give two duplicate messages.
        /// </summary>
        private static void CheckId(string kind, string id, HashSet<string> seen, List<string> errors)
        {
            if (id == null || !IdPattern.IsMatch(id))
            {
                errors.Add($"{kind} '{id}' must match {IdPattern}");
                return;
            }

            if (!seen.Add(id))
            {
                errors.Add($"duplicate {kind} '{id}'");
            }
        }

        /// <summary>
        /// Returns false for a null reference or an empty GUID.
        /// </summary>
        public static bool IsSet(AssetReference reference)
        {
            return !string.IsNullOrEmpty(reference?.AssetGUID);
        }

        /// <summary>
        /// Returns true at the first direct font or material in any weight, or the first preset
        /// material.
        /// </summary>
        private static bool HoldsReferences(Family family)
        {
            foreach (var weight in family.weights)
            {
                if (weight.font != null || weight.material != null)
                {
                    return true;
                }
            }

            foreach (var preset in family.presets)
            {
                if (preset.material != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Each problem is reported on its own. A rule with no weights gets only that error, since
        /// the target loop then never runs.
        /// </summary>
        private void CheckRule(string context, Rule rule, LanguageEntry language, List<string> errors)
        {
            if (!FontResolver.IsDriverFamily(rule.driverFamily))
            {
                errors.Add($"{context}: rule driver family '{rule.driverFamily}' is not a driver family");
            }

            if (rule.weights.Count == 0)
            {
                errors.Add($"{context}: rule for '{rule.driverFamily}' lists no weights");
            }

            var targetId = ResolveTargetId(rule, language);
            foreach (var weight in rule.weights)
            {
                // With overrideWeight set, listing Bold and Regular and overriding to Medium
                // checks Medium twice. Any error about it then appears twice.
                CheckTarget($"{context} rule", targetId, rule.overrideWeight ? rule.targetWeight : weight,
                    rule.useMaterial, errors);
            }
        }

        /// <summary>
        /// Stops at the first missing piece, checking the family, then the weight, then the
        /// material.
        /// </summary>
        private void CheckTarget(string context, string fontId, FontWeight weight, bool useMaterial,
            List<string> errors)
        {
            var family = FindFamily(fontId);
            if (family == null)
            {
                errors.Add($"{context}: target '{fontId}' is not a family");
                return;
            }

            var entry = family.Find(weight);
            if (entry == null)
            {
                errors.Add($"{context}: needs {fontId} {weight}, which the family lacks");
                return;
            }

            // Addressable families need a material slot with a GUID. Other families need the
            // direct material field.
            if (useMaterial && (family.addressable ? !IsSet(entry.materialReference) : entry.material == null))
            {
                errors.Add($"{context}: uses the {fontId} {weight} material, which is not set");
            }
        }
    }
}
