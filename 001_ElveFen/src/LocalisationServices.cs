using System;
using System.Collections.Generic;
using ElveFen.Contracts;
using ElveFen.Localisation;
using TMPro;
using UnityEngine;

/// <summary>One late-startup wiring point for the localisation package. Configure is called
/// once before the first lookup; designer-authored text-style overrides are injected here too.</summary>
public static class LocalisationServices {
    const string KeyOrderBrokenMessage = "AppStringKey values are not contiguous";
    const string KeyCountMismatchMessage = "AppStringKey count differs from generated data";
    const string TextStyleConfigMissingMessage = "Text style override config did not load";

    static StringTable _strings;
    static LanguageSwitcher _switcher;
    static TmpFontRebinder _rebinder;
    static FontResolver _resolver;

    /// <summary>Resolver and Rebinder are created lazily on first use and then reused, so
    /// Strings and Switcher see the same instances.</summary>
    public static TmpFontRebinder Rebinder => _rebinder ??= new TmpFontRebinder(Logger) { Source = Resolver };
    public static FontResolver Resolver => _resolver ??= new FontResolver(Resources.Load<LanguageFonts>("Localisation/LanguageFonts"));
    public static IAssetLoader AssetLoader { get; private set; }
    public static IGameLogger Logger { get; private set; }
    public static LocaleTextStyleOverridesConfig TextStyleOverrides { get; private set; }
    public static StringTable Strings => _strings ??= CreateStrings();
    /// <summary>
    /// Created on first access, so Configure must run before this; the switcher captures the
    /// AssetLoader and Logger present at that moment.
    /// </summary>
    public static LanguageSwitcher Switcher => _switcher ??= new LanguageSwitcher(
        AssetLoader, Strings, Logger, Resolver.AddressesFor, Refont, SyteNia.LanguageModule.RetranslateTracked, NotifyUpdated);

    /// <summary>
    /// Tears down any existing switcher so the next Switcher access rebuilds it with the new loader
    /// and logger. The rebinder is kept and only gets the new logger.
    /// </summary>
    public static void Configure(IAssetLoader loader, IGameLogger logger) {
        AssetLoader = loader;
        Logger = logger;
        _switcher?.Teardown();
        _switcher = null;
        if (_rebinder != null) {
            _rebinder.Logger = logger;
        }
    }

    public static void SetTextStyleOverrides(LocaleTextStyleOverridesConfig config) {
        TextStyleOverrides = config;
        if (config == null) {
            Logger?.Error(TextStyleConfigMissingMessage, false);
        }
    }

    internal static void ResetForTests() {
        _strings = null;
        _switcher = null;
        _rebinder = null;
        _resolver = null;
        TextStyleOverrides = null;
        SceneTexts.Clear();
    }

    /// <summary>
    /// The module commit and the resolver's language change happen before any text is refonted, so
    /// rebound texts pick up the incoming fonts.
    /// </summary>
    static void Refont(LanguageAssetSet incoming, LanguageAssetSet outgoing) {
        SyteNia.LanguageModule.OnLanguageCommitted();
        Resolver.SetLanguage(Switcher.CurrentLanguageId, incoming);
        OutgoingAssets.Clear();
        SceneTexts.Clear();
        if (outgoing != null) {
            OutgoingAssets.AddRange(outgoing.Assets);
        }
        // The finally clears both scratch lists even if refonting throws, so no scene object
        // references outlive the call.
        try {
            // Scene texts are only collected when there are outgoing assets to replace.
            if (OutgoingAssets.Count > 0) {
                CollectSceneTexts();
            }
            Rebinder.RefontOutgoing(OutgoingAssets, SceneTexts);
        }
        finally {
            OutgoingAssets.Clear();
            SceneTexts.Clear();
        }
    }

    static void CollectSceneTexts() {
        // FindObjectsOfTypeAll also returns prefab and asset objects; the valid-scene check keeps
        // only instances living in a loaded scene.
        foreach (var text in Resources.FindObjectsOfTypeAll<TMP_Text>()) {
            if (text.gameObject.scene.IsValid()) {
                SceneTexts.Add(text);
            }
        }
    }

    static void NotifyUpdated() {
        // The finally runs the mesh update even when a listener throws during the language
        // notification.
        try {
            SyteNia.LanguageModule.NotifyLanguageUpdated();
        } finally {
            Rebinder.UpdateRefontedMeshes();
        }
    }

    // Per-refresh scratch reused by Refont to avoid per-language-change GC churn.
    static readonly List<UnityEngine.Object> OutgoingAssets = new();

    // Per-refresh scratch for CollectSceneTexts.
    static readonly List<TMP_Text> SceneTexts = new();

    static StringTable CreateStrings() {
        // Every AppStringKey must be declared 0..N-1 in order.
        // Fail loudly here instead of silently shifting translations into the wrong keys.
        var keyValues = (AppStringKey[])Enum.GetValues(typeof(AppStringKey));
        // Example: values {0,1,3} fail at position 2 because 3 != 2. Only the first mismatch is
        // reported.
        for (int i = 0; i < keyValues.Length; i++) {
            if ((int)keyValues[i] != i) {
                Logger?.Log($"AppStringKey values must be 0..N-1; {keyValues[i]} is {(int)keyValues[i]} at position {i}.", true);
                Logger?.Error(KeyOrderBrokenMessage, false);
                break;
            }
        }
        if (keyValues.Length != LocalisationData.KeyCount) {
            Logger?.Log($"AppStringKey has {keyValues.Length} names but LocalisationData.KeyCount is {LocalisationData.KeyCount}; regenerate localisation.", true);
            Logger?.Error(KeyCountMismatchMessage, false);
        }
        // Names are passed in declaration order, which lines up with the values only when the
        // check above passed.
        return new StringTable(Enum.GetNames(typeof(AppStringKey)), LocalisationData.BuildEnglish());
    }
}
