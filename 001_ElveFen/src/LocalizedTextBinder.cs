/*
 * Translates a list of TextMeshPro fields through the language module. Awake resolves each key
 * reference into resolvedKey, and Start translates each field with its font style. Apply can be
 * called again to repeat this. An editor context-menu action fills the list from child texts and
 * guesses each style from the font asset's name.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class LocalizedTextBinder : MonoBehaviour {
    [SerializeField] private List<TextKeyMap> textKeyMaps = new();

    [Serializable]
    public class TextKeyMap {
        public AppStringKeyReference key;
        public FontStyleKey fontStyleKey;
        public TextMeshProUGUI textComp;
        public bool isApplyExternalMaterial;
        [NonSerialized] public AppStringKey resolvedKey;
    }

    private void Awake() {
        ResolveKeys();
    }

    private void Start() {
        Apply();
    }

    private void ResolveKeys() {
        for (int i = 0; i < textKeyMaps.Count; i++) {
            // A failed resolve only logs. The map stays, and Apply still translates it with
            // whatever TryGet left in resolvedKey.
            if (!textKeyMaps[i].key.TryGet(out textKeyMaps[i].resolvedKey)) {
                Debug.LogError($"[Localization] Invalid key on {gameObject.name}", this);
            }
        }
    }

    public void Apply() {
        for (int i = 0; i < textKeyMaps.Count; i++) {
            var map = textKeyMaps[i];
            // Maps without a text component are skipped silently.
            if (map.textComp != null) {
                SyteNia.LanguageModule.Translate(map.textComp, map.resolvedKey, map.fontStyleKey, map.isApplyExternalMaterial);
            }
        }
    }

    [ContextMenu("Add All Child TMP_Text")]
    private void AddAllText() {
        foreach (var text in GetComponentsInChildren<TextMeshProUGUI>(true)) {
            var map = new TextKeyMap();
            map.fontStyleKey = GetFontStyle(text);
            map.textComp = text;
            // Children already in the list are added again, and new maps have no key set.
            textKeyMaps.Add(map);
        }
    }

    private FontStyleKey GetFontStyle(TextMeshProUGUI textObj) {
        if (textObj == null || textObj.font == null) {
            return FontStyleKey.Regular;
        }

        string fontName = textObj.font.name.ToLowerInvariant();

        // SemiBold is tested before Bold, because a name containing "semibold" also contains
        // "bold".
        if (fontName.Contains("semibold")) {
            return FontStyleKey.SemiBold;
        }

        if (fontName.Contains("bold")) {
            return FontStyleKey.Bold;
        }

        if (fontName.Contains("medium")) {
            return FontStyleKey.Medium;
        }

        return FontStyleKey.Regular;
    }
}
