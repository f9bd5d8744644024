/*
 * Static string and font localisation helpers for TMP_Text components, driven by the
 * LocalisationServices switcher, string table, rebinder and style override config. Translate
 * records each component's key, style key, material flag and format args in textCompMap, sets its
 * text, and has the rebinder swap its font; RetranslateTracked replays those records after a
 * language change. Per-language size and spacing overrides are applied from currentLanguage, which
 * OnLanguageCommitted refreshes. Each component's original size and spacing are saved the first
 * time it is overridden, so they can be put back for a language without an override. Init creates
 * the dictionaries lazily on first use.
 */
using System;
using System.Collections.Generic;
using ElveFen.Localisation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SyteNia
{
    public static class LanguageModule
    {
        /// <summary>
        /// Language read by ApplyTextStyleOverride; only OnLanguageCommitted and ResetForTests
        /// assign it, so it can lag behind GetCurrentLanguage, which reads the switcher directly.
        /// </summary>
        private static Language currentLanguage;
        private static Dictionary<TMP_Text, TextCompMapping> textCompMap;
        /// <summary>
        /// Size and spacing a component had before its first override; an entry is added once and
        /// never replaced, so repeated overrides keep the first captured values.
        /// </summary>
        private static Dictionary<TMP_Text, LocaleTextStyle> originalTextStyles;
        private static bool initialsed = false;

        private class TextCompMapping
        {
            public AppStringKey appStringKey;
            public FontStyleKey fontStyleKey;
            public bool isAllowMaterial;
            public object[] args;
            public TextCompMapping(AppStringKey appStringKey, FontStyleKey fontStyleKey, bool isAllowMaterial, object[] args)
            {
                this.appStringKey = appStringKey;
                this.fontStyleKey = fontStyleKey;
                this.isAllowMaterial = isAllowMaterial;
                this.args = args;
            }

        }

        public static Language GetCurrentLanguage
        {
            get => ToLanguage(LocalisationServices.Switcher.CurrentLanguageId);
        }

        /// <summary>
        /// Creates only the dictionaries that are missing, so existing maps keep their entries and
        /// a call after ResetForTests starts with empty ones.
        /// </summary>
        private static void Init()
        {
            if (textCompMap == null)
            {
                textCompMap = new Dictionary<TMP_Text, TextCompMapping>();
            }

            if (originalTextStyles == null)
            {
                originalTextStyles = new Dictionary<TMP_Text, LocaleTextStyle>();
            }

            initialsed = true;
        }

        public static void InitRemoteDict(string json)
        {
            LocalisationServices.Strings.StageOverrides(json);
        }

        public static void SetLanguage(Language lang)
        {
            if (!initialsed)
            {
                Init();
            }

            // The id is the enum name in lower case, e.g. ENGLISH becomes "english", which
            // ToLanguage parses back ignoring case.
            LocalisationServices.Switcher.Switch(lang.ToString().ToLowerInvariant());
        }

        internal static void OnLanguageCommitted()
        {
            currentLanguage = ToLanguage(LocalisationServices.Switcher.CurrentLanguageId);
        }

        internal static void RetranslateTracked()
        {
            // Iterates a copy because Translate writes into textCompMap and dead entries are
            // removed from it, either of which would change the dictionary during its own
            // enumeration.
            retranslateSnapshot.Clear();
            retranslateSnapshot.AddRange(textCompMap);
            foreach (var entry in retranslateSnapshot)
            {
                // A destroyed component compares equal to null through Unity's overloaded
                // equality, so its entry is dropped instead of retranslated.
                if (entry.Key == null)
                {
                    textCompMap.Remove(entry.Key);
                    continue;
                }

                Translate(entry.Key, entry.Value.appStringKey, entry.Value.fontStyleKey, entry.Value.isAllowMaterial, entry.Value.args);
            }
            retranslateSnapshot.Clear();
        }

        internal static void NotifyLanguageUpdated()
        {
            OnLanguageUpdated?.Invoke();
        }

        // Not a hard Enum.Parse: the catalogue may carry a language with no Language enum counterpart yet.
        private static Language ToLanguage(string languageId)
        {
            return languageId != null && Enum.TryParse(languageId, true, out Language parsed) ? parsed : Language.ENGLISH;
        }

        public static string GetTranslatedValue(this AppStringKey key, string defaultValue = "", params object[] args)
        {
            // A missing key returns defaultValue; Translate passes the component's current text
            // here, so an untranslated key leaves the text as it was. string.Format runs only when
            // args are given, so braces in argument-free strings are kept as written.
            var translated = LocalisationServices.Strings.Get((int)key, null);
            if (translated == null)
            {
                return defaultValue;
            }

            return args == null || args.Length == 0 ? translated : string.Format(translated, args);
        }

        public static void Translate(this TMP_Text textComp, AppStringKey key, FontStyleKey fontStyleKey = FontStyleKey.Regular, bool isAllowMaterial = false, params object[] args)
        {
            if (textComp == null)
            {
                return;
            }

            if (!initialsed)
            {
                Init();
            }

            // Recorded before the text is set so that RetranslateTracked can replay the same key,
            // style and args; a later call for the same component replaces the record.
            textCompMap[textComp] = new TextCompMapping(key, fontStyleKey, isAllowMaterial, args);
            LocalisationServices.Rebinder.Track(textComp, isAllowMaterial);

            textComp.text = GetTranslatedValue(key, textComp.text, args);
            // ApplyFont acts only on components the rebinder tracks, which the Track call above
            // ensures here.
            ApplyFont(textComp, isAllowMaterial);
            ApplyTextStyleOverride(textComp, key);
        }

        public static void ApplyFontAndTextStyleOverride(this TMP_Text textComp, AppStringKey key, bool isAllowMaterial = false)
        {
            ApplyFont(textComp, isAllowMaterial);
            ApplyTextStyleOverride(textComp, key);
        }

        public static void ApplyTextStyleOverride(this TMP_Text textComp, AppStringKey key)
        {
            if (!initialsed)
            {
                Init();
            }

            LocaleTextStyleOverridesConfig localeTextStyleOverridesConfig = LocalisationServices.TextStyleOverrides;
            // English never gets an override, and a missing config falls through to restoring the
            // original style.
            if (currentLanguage != Language.ENGLISH
                && localeTextStyleOverridesConfig != null
                && localeTextStyleOverridesConfig.TryGetOverride(currentLanguage, key, out LocaleTextStyle localeTextStyle))
            {
                // The original is captured only on the first override, before any override has
                // changed the component.
                if (!originalTextStyles.ContainsKey(textComp))
                {
                    originalTextStyles.Add(textComp, new LocaleTextStyle(textComp.fontSize, textComp.wordSpacing, textComp.lineSpacing));
                }
                textComp.ApplyLocaleStyleOverride(localeTextStyle);
                return;
            }

            textComp.TryRestoreOriginalTextStyle();
        }

        private static void ApplyLocaleStyleOverride(this TMP_Text textComp, LocaleTextStyle textStyle)
        {
            // A size of zero or less means no size override. Example: an override size of 12 on a
            // component under a canvas tagged desktop-gametable-canvas becomes 36.
            if (textStyle.fontSize > 0)
            {
                textComp.fontSize = textStyle.fontSize * textComp.GetLocaleFontScaleFactor();
            }

            if (textStyle.HasWordSpacing)
            {
                textComp.wordSpacing = textStyle.wordSpacing;
            }

            if (textStyle.HasLineSpacing)
            {
                textComp.lineSpacing = textStyle.lineSpacing;
            }
        }

        private static float GetLocaleFontScaleFactor(this TMP_Text textComp)
        {
            try
            {
                var canvasGo = textComp?.canvas?.gameObject;

                // Some text has incorrect font sizes in localized images, so apply scaling factor specifically for those.
                return canvasGo != null && canvasGo.CompareTag("desktop-gametable-canvas") ? 3f : 1f;
            }
            catch (Exception)
            {
                return 1f;
            }
        }

        private static bool TryRestoreOriginalTextStyle(this TMP_Text textComp)
        {
            if (originalTextStyles.TryGetValue(textComp, out LocaleTextStyle localeTextStyle))
            {
                // Font size is restored unconditionally, while spacing is restored only when the
                // saved style flags it; the saved entry stays in place for later restores.
                textComp.fontSize = localeTextStyle.fontSize;
                if (localeTextStyle.HasWordSpacing)
                {
                    textComp.wordSpacing = localeTextStyle.wordSpacing;
                }

                if (localeTextStyle.HasLineSpacing)
                {
                    textComp.lineSpacing = localeTextStyle.lineSpacing;
                }
                return true;
            }
            return false;
        }

        private static void ApplyFont(this TMP_Text textComp, bool isAllowExternalMat)
        {
            var rebinder = LocalisationServices.Rebinder;
            // Untracked components are left alone, so ApplyFontAndTextStyleOverride on an
            // untracked component changes only size and spacing.
            if (!rebinder.IsTracked(textComp))
            {
                return;
            }

            rebinder.Track(textComp, isAllowExternalMat);
            rebinder.Apply(textComp);
        }

        public static void SetTMP_FontAssetForLanguage(this TMP_Text textComp, bool isAllowMaterial = false)
        {
            if (textComp == null)
            {
                return;
            }

            if (!initialsed)
            {
                Init();
            }

            LocalisationServices.Rebinder.Track(textComp, isAllowMaterial);
            ApplyFont(textComp, isAllowMaterial);
        }

        public static void ClearFromLanguageMap(this TMP_Text textComp)
        {
            // Only stops retranslation; rebinder tracking and any saved original style are left as
            // they are. Before Init this does nothing, because textCompMap is still null.
            textCompMap?.Remove(textComp);
        }

        public static Action OnLanguageUpdated;

        internal static void ResetForTests()
        {
            currentLanguage = Language.ENGLISH;
            textCompMap = null;
            originalTextStyles = null;
            initialsed = false;
            OnLanguageUpdated = null;
            retranslateSnapshot.Clear();
        }

        public static bool TryGetAppStringKey(string key, out AppStringKey appStringKey)
        {
            // TryParse also accepts numeric strings, so IsDefined is needed to reject numbers with
            // no matching member; names are matched ignoring case.
            return Enum.TryParse(key, true, out appStringKey) && Enum.IsDefined(typeof(AppStringKey), appStringKey);
        }

        private static readonly List<KeyValuePair<TMP_Text, TextCompMapping>> retranslateSnapshot = new();
    }
}
