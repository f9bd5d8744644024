/*
 * Writes the fallback name into a TextMeshPro label, then has LanguageModule translate it when the
 * locale key maps to an AppStringKey. Otherwise the label only gets the current language's font.
 * Release removes the label from that module's map.
 */
using SyteNia;
using TMPro;
using UnityEngine;

namespace _PROJECT_NEW.ElveFen.Features.Ingress.Localisation
{
    public static class IngressLabelResolver
    {
        public static void Apply(TMP_Text label, string localisationKey, string fallbackName)
        {
            if (label == null) return;

            label.text = fallbackName ?? string.Empty;

            if (IngressLocaleKeyMap.TryGet(localisationKey, out AppStringKey key))
                LanguageModule.Translate(label, key);
            else
                LanguageModule.SetTMP_FontAssetForLanguage(label, false);
        }

        public static void Release(TMP_Text label)
        {
            if (label == null) return;
            LanguageModule.ClearFromLanguageMap(label);
        }
    }
}
