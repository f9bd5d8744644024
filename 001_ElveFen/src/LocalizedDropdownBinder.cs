/*
 * Extends TMP_Dropdown so its options come from localization keys rather than serialized text.
 * Keys are resolved in Awake and whenever options are replaced. ApplyLocalization rebuilds the
 * options and caption one frame after Start and on every language update. If the popup is open, it
 * fades the popup out, rebuilds, reopens it and restores the scroll position. Popup items are
 * tracked with their starting text colours, so options can be disabled and dimmed by index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LocalizedDropdownBinder : TMP_Dropdown {
    [Header("Localization Options")]
    [SerializeField] private List<LocalizedOption> localizedOptions = new();

    [Header("Reopen Animation")]
    [SerializeField] private float reopenFadeDuration = 0.08f;

    [Header("Non Interactable Option Look")]
    [SerializeField, Range(0f, 1f)] private float disabledOptionTextAlpha = 0.4f;

    /// <summary>
    /// Holds option indices and survives popup rebuilds. An index beyond the option count is kept
    /// but affects nothing.
    /// </summary>
    private readonly HashSet<int> nonInteractableOptions = new();
    /// <summary>
    /// Holds the open popup's items in creation order. runtimeItemBaseColors holds each item's
    /// starting text colour at the same index.
    /// </summary>
    private readonly List<DropdownItem> runtimeItems = new();
    private readonly List<Color> runtimeItemBaseColors = new();

    private Coroutine reopenRoutine;
    private GameObject runtimeDropdown;

    [Serializable]
    public class LocalizedOption {
        public AppStringKeyReference key;
        public string[] args;
        public FontStyleKey fontStyleKey;
        public Sprite optionSprite;

        [HideInInspector]
        public AppStringKey resolvedKey;
    }

    protected override void Awake() {
        base.Awake();
        // Drop the serialized options before the value listener is wired.
        options.Clear();
        onValueChanged.AddListener(OnDropdownValueChanged);

        ResolveKeys();
    }

    protected override void Start() {
        base.Start();
        // Subscribes only in Start. The deferred coroutine produces the first text.
        SyteNia.LanguageModule.OnLanguageUpdated += ApplyLocalization;
        StartCoroutine(ApplyAfterInit());
    }

    protected override void OnDestroy() {
        SyteNia.LanguageModule.OnLanguageUpdated -= ApplyLocalization;
        onValueChanged.RemoveListener(OnDropdownValueChanged);
        base.OnDestroy();
    }

    protected override GameObject CreateDropdownList(GameObject template) {
        // Tracking is reset before a new popup is built, since CreateItem appends one entry per
        // item.
        runtimeItems.Clear();
        runtimeItemBaseColors.Clear();
        runtimeDropdown = base.CreateDropdownList(template);

        if (runtimeDropdown != null) {
            var texts = runtimeDropdown.GetComponentsInChildren<TMP_Text>(true);

            foreach (var text in texts) {
                // Gives every popup text, including inactive ones, the current language's font.
                SyteNia.LanguageModule.SetTMP_FontAssetForLanguage(text, false);
            }
        }

        return runtimeDropdown;
    }

    protected override DropdownItem CreateItem(DropdownItem itemTemplate) {
        var item = base.CreateItem(itemTemplate);
        runtimeItems.Add(item);
        // Stores the colour before any dimming, or white if the item has no text, so re-enabling
        // can restore it.
        runtimeItemBaseColors.Add(item.text != null ? item.text.color : Color.white);
        ApplyOptionInteractability(runtimeItems.Count - 1);
        return item;
    }

    protected override void DestroyDropdownList(GameObject dropdownList) {
        base.DestroyDropdownList(dropdownList);
        runtimeItems.Clear();
        runtimeItemBaseColors.Clear();
        runtimeDropdown = null;
    }

    private IEnumerator ApplyAfterInit() {
        yield return null;
        ApplyLocalization();
    }

    private void ResolveKeys() {
        foreach (var entry in localizedOptions) {
            // A failed key only logs. The entry stays and is later translated with whatever TryGet
            // left in resolvedKey.
            if (!entry.key.TryGet(out entry.resolvedKey)) {
                Debug.LogError($"[Localization] Invalid dropdown key on {gameObject.name}", this);
            }
        }
    }

    public void ApplyLocalization() {
        // Items in an open popup were built from the old text, so the rebuild goes through a fade,
        // close and reopen. A reopen already running is stopped first.
        if (IsExpanded) {
            if (reopenRoutine != null) {
                StopCoroutine(reopenRoutine);
            }

            reopenRoutine = StartCoroutine(ReopenDropdownSmooth());
            return;
        }

        ApplyLocalizationInternal();
    }

    private void ApplyLocalizationInternal() {
        int previousValue = value;

        options.Clear();

        foreach (var entry in localizedOptions) {
            string text = entry.args == null || entry.args.Length == 0
                ? SyteNia.LanguageModule.GetTranslatedValue(entry.resolvedKey, "")
                : SyteNia.LanguageModule.GetTranslatedValue(entry.resolvedKey, "", entry.args);

            options.Add(new OptionData(text, entry.optionSprite));
        }

        // Keeps the old selection when it is in range. With 3 options a previous 5 becomes 2. With
        // none, the bounds are 0 and -1 and Clamp returns -1.
        value = Mathf.Clamp(previousValue, 0, options.Count - 1);
        // The caption is set directly, since assigning an unchanged value does not raise
        // onValueChanged.
        ApplyCaption(value);
        RefreshShownValue();
    }

    private void OnDropdownValueChanged(int index) {
        if (Application.isPlaying) {
            ApplyCaption(index);
        }
    }

    private void ApplyCaption(int index) {
        if (captionText == null) {
            return;
        }

        // The index is checked against localizedOptions because the caption is built from the key
        // and font style, not from the option text.
        if (index < 0 || index >= localizedOptions.Count) {
            return;
        }

        var option = localizedOptions[index];
        SyteNia.LanguageModule.ClearFromLanguageMap(captionText);

        if (option.args != null && option.args.Length != 0) {
            SyteNia.LanguageModule.Translate(captionText, option.resolvedKey, option.fontStyleKey, false, option.args);
            return;
        }

        SyteNia.LanguageModule.Translate(captionText, option.resolvedKey, option.fontStyleKey, false);
    }

    private IEnumerator ReopenDropdownSmooth() {
        // The scroll position is read while the old popup still exists.
        float scrollPos = GetScrollPosition();

        yield return FadePopup(1f, 0f);

        Hide();

        yield return null;

        ApplyLocalizationInternal();

        Show();

        // The new popup gets a frame before the saved scroll position is applied.
        yield return null;

        RestoreScrollPosition(scrollPos);

        yield return FadePopup(0f, 1f);
    }

    private float GetScrollPosition() {
        if (!IsExpanded) {
            // 1 is the top of ScrollRect's normalized vertical range. It is the default when there
            // is nothing to read.
            return 1f;
        }

        var scroll = runtimeDropdown.GetComponentInChildren<ScrollRect>();
        return scroll != null ? scroll.verticalNormalizedPosition : 1f;
    }

    private void RestoreScrollPosition(float pos) {
        if (runtimeDropdown == null) {
            return;
        }

        var scroll = runtimeDropdown.GetComponentInChildren<ScrollRect>();
        if (scroll != null) {
            scroll.verticalNormalizedPosition = pos;
        }
    }

    private IEnumerator FadePopup(float from, float to) {
        if (runtimeDropdown == null) {
            yield break;
        }

        var cg = runtimeDropdown.GetComponent<CanvasGroup>() ?? runtimeDropdown.AddComponent<CanvasGroup>();

        float t = 0f;

        // With 0.08 s and a 0.05 s frame, the fraction is 0.625 after one step. The assignment
        // after the loop pins alpha to the target.
        while (t < reopenFadeDuration) {
            t += Time.unscaledDeltaTime;
            cg.alpha = Mathf.Lerp(from, to, t / reopenFadeDuration);
            yield return null;
        }

        cg.alpha = to;
    }

    // -------------------------
    // 🔥 INTERACTABILITY
    // -------------------------

    public void SetOptionInteractable(int index, bool isInteractable) {
        // HashSet Add and Remove report whether the set changed, so repeating the same state does
        // nothing more.
        bool changed = isInteractable
            ? nonInteractableOptions.Remove(index)
            : nonInteractableOptions.Add(index);

        if (!changed) {
            return;
        }

        // With the popup closed, the list is empty and CreateItem applies the state when items are
        // next built.
        for (var i = 0; i < runtimeItems.Count; i++) {
            ApplyOptionInteractability(i);
        }
    }

    public bool IsOptionInteractable(int index) {
        return !nonInteractableOptions.Contains(index);
    }

    public void ClearNonInteractableOptions() {
        if (nonInteractableOptions.Count == 0) {
            return;
        }

        nonInteractableOptions.Clear();

        for (var i = 0; i < runtimeItems.Count; i++) {
            ApplyOptionInteractability(i);
        }
    }

    private void ApplyOptionInteractability(int index) {
        if (index < 0 || index >= runtimeItems.Count) {
            return;
        }

        var item = runtimeItems[index];
        if (item == null) {
            return;
        }

        bool isInteractable = IsOptionInteractable(index);

        if (item.toggle != null) {
            item.toggle.interactable = isInteractable;
        }

        // Each call starts from the stored base colour, so dimming never compounds: alpha 1
        // becomes 0.4 when disabled and 1 again when enabled.
        if (item.text != null && index < runtimeItemBaseColors.Count) {
            var color = runtimeItemBaseColors[index];
            if (!isInteractable) {
                color.a *= disabledOptionTextAlpha;
            }

            item.text.color = color;
        }
    }

    // -------------------------
    // 🔥 OPTION API
    // -------------------------

    public IReadOnlyList<LocalizedOption> GetLocalizedOptions() {
        return localizedOptions;
    }

    /// <summary>
    /// Leaves value and the disabled indices unchanged.
    /// </summary>
    public void ClearOptionsLocalized(bool refresh = true) {
        localizedOptions.Clear();
        options.Clear();

        if (refresh) {
            RefreshShownValue();
        }
    }

    public LocalizedOption GetLocalizedOption(int index) {
        return index < 0 || index >= localizedOptions.Count ? null : localizedOptions[index];
    }

    public void SetOptions(List<LocalizedOption> options, bool refresh = true) {
        // Stores the caller's list itself, so later changes to it show through. Null becomes an
        // empty list.
        localizedOptions = options ?? new List<LocalizedOption>();
        ResolveKeys();

        if (refresh) {
            ApplyLocalization();
        }
    }

    public void SetOption(int index, LocalizedOption option, bool refresh = true) {
        // Out-of-range indices, null options and unresolvable keys are ignored without logging.
        if (index < 0 || index >= localizedOptions.Count || option == null) {
            return;
        }

        if (!option.key.TryGet(out option.resolvedKey)) {
            return;
        }

        localizedOptions[index] = option;

        if (refresh) {
            ApplyLocalization();
        }
    }

    public void SetOptionsByKeys(List<AppStringKeyReference> keys, FontStyleKey style = FontStyleKey.Regular, bool refresh = true) {
        // Unresolvable keys are dropped, so indices shift: keys A, bad, C give options A and C at
        // 0 and 1.
        localizedOptions.Clear();

        foreach (var k in keys) {
            var option = new LocalizedOption {
                key = k,
                fontStyleKey = style
            };

            if (k.TryGet(out option.resolvedKey)) {
                localizedOptions.Add(option);
            }
        }

        if (refresh) {
            ApplyLocalization();
        }
    }
}
