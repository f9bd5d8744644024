/*
 * Builds a panel listing the poker hand rankings and moves one or two highlight bars onto the rows
 * for each board's current hand. The rows are created once, when TableDataManager raises
 * OnTableInit, from the hand list for the table's deck type. Each card image keeps its card code
 * as its GameObject name, so a later card-theme change can swap in new sprites by looking the name
 * up again. A theme change that arrives before the rows exist is remembered and applied once they
 * are built. HighlightRow works out a Y position from a hand-strength index and tweens each bar
 * there.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class HandStrengthMeterPrompt : MonoBehaviour {

    public GameObject handStrengthMeterPromptRowPrefab;
    [SerializeField]
    private GameObject parent;

    [SerializeField]
    private GameObject cancelBG;

    [SerializeField]
    private RectTransform highlightBoard1;
    [SerializeField]
    private RectTransform highlightBoard2;
    [SerializeField]
    private TMP_Text highlightText1;
    [SerializeField]
    private TMP_Text highlightText2;
    
    /// <summary>
    /// Row components in creation order, which is the order of the hand list; the theme refresh
    /// walks this list.
    /// </summary>
    private readonly List<HandStrengthMeterPromptRowObject> handStrengthMeterPromptRowObjects =
        new List<HandStrengthMeterPromptRowObject>(10);

    private readonly int _highlightStartPos = -33;
    private readonly int _highlightInterval = 42;

    /// <summary>
    /// Set after the first build so a repeated OnTableInit does not add a second set of rows.
    /// </summary>
    private bool _isInitialized;
    /// <summary>
    /// Records a theme change that arrived before the rows were built, so Initialize can apply it
    /// afterwards.
    /// </summary>
    private bool _themeUpdatePending;

    void Awake()
    {
        // Both handlers are static events, so OnDestroy removes them again; otherwise a destroyed
        // prompt would still be called.
        TableDataManager.OnTableInit += Initialize;
        ThemeComponent.OnCardFrontThemeUpdate += OnUpdateCardTheme;
    }

    private void Initialize()
    {
        if (_isInitialized) return;
        
        // A short-deck table gets its own list, where the order of flush and full house differs
        // and the example cards differ.
        foreach (var pokerHand in PokerHandConstants.GetPokerHands(TableDataManager.IsShortDeck()))
        {
            InstantiateAndSetupRow(pokerHand);
        }

        _isInitialized = true;

        // Reapplies a theme change that arrived before the rows existed.
        if (_themeUpdatePending)
        {
            OnUpdateCardTheme();
        }
    }

    private void InstantiateAndSetupRow(PokerHandConstants.PokerHand pokerHand)
    {
        // Rows are parented in list order, so their on-screen order follows the hand ranking.
        var rowInstance = Instantiate(handStrengthMeterPromptRowPrefab, parent.transform);
        var handStrengthMeterPromptRowObject = rowInstance.GetComponent<HandStrengthMeterPromptRowObject>();
        handStrengthMeterPromptRowObjects.Add(handStrengthMeterPromptRowObject);

        // Title and description are set from localisation keys with no format arguments.
        SyteNia.LanguageModule.Translate(handStrengthMeterPromptRowObject.title, pokerHand.Name
                , fontStyleKey: FontStyleKey.NONE
                , isAllowMaterial: false
                , args: System.Array.Empty<object>());
        
        SyteNia.LanguageModule.Translate(handStrengthMeterPromptRowObject.description, pokerHand.Description
            , fontStyleKey: FontStyleKey.NONE
            , isAllowMaterial: false
            , args: System.Array.Empty<object>());
        handStrengthMeterPromptRowObject.rank.text = pokerHand.Rank;
        
        // Card images are indexed by card position, so the row prefab needs at least as many
        // images as the hand has cards (five in both lists).
        for (var index = 0; index < pokerHand.Cards.Count; index++)
        {
            handStrengthMeterPromptRowObject.cardImages[index].sprite =
                ThemeComponent.GetCurrentThemeCardFrontSprite(pokerHand.Cards[index]);
            // The card code is kept as the object name so OnUpdateCardTheme can fetch the matching
            // sprite for a new theme.
            handStrengthMeterPromptRowObject.cardImages[index].gameObject.name = pokerHand.Cards[index];

            bool availability = pokerHand.Availability[index];

            // Cards flagged as unavailable are dimmed to 0.3 RGB and 0.6 alpha; flagged cards stay
            // at full white.
            handStrengthMeterPromptRowObject.cardImages[index].color = new Color(
                availability ? 1 : 0.3f,
                availability ? 1 : 0.3f,
                availability ? 1 : 0.3f,
                availability ? 1 : 0.6f);
        }
    }

    private void OnUpdateCardTheme()
    {
        // Rows do not exist yet, so the refresh is deferred and Initialize replays it.
        if (!_isInitialized)
        {
            _themeUpdatePending = true;
            return;
        }
        
        foreach (var rowObject in handStrengthMeterPromptRowObjects)
        {
            foreach (var img in rowObject.cardImages)
            {
                // Looks up the sprite again from the card code stored in the object name.
                img.sprite = ThemeComponent.GetCurrentThemeCardFrontSprite(img.gameObject.name);
            }

        }
    }

    public void ResetHighlight()
    {
        // Empty names hide both bars through the separate-boards path.
        HighlightRow("", "");
    }

    public void HighlightRow(string hand1, string hand2) {
        // Null becomes empty so the equality test and the IsNullOrEmpty checks treat missing hands
        // the same way.
        hand1 ??= string.Empty;
        hand2 ??= string.Empty;
        
        // Only Item2 of the returned pair is used, as the index in the position formula below.
        int index1 = StringUtility.GetFormattedPokerHandStrength(hand1).Item2;
        int index2 = StringUtility.GetFormattedPokerHandStrength(hand2).Item2;

        // When both boards hold the same non-empty hand, only bar 1 is shown, with a joint label,
        // and bar 2 is hidden.
        if (hand1 == hand2 && !string.IsNullOrEmpty(hand1)) {
            highlightText1.SetText("Board 1 & 2");
            highlightText2.SetText("");
            highlightBoard1.gameObject.SetActive(true);
            highlightBoard2.gameObject.SetActive(false);
            
            // Y = -33 - 42 * (9 - index). For example, index 9 gives -33 and index 7 gives -33 -
            // 84 = -117.
            var posY1 = _highlightStartPos - _highlightInterval * (9 - index1);
            // No tween is started when the bar is already at the target.
            if (!Mathf.Approximately(highlightBoard1.anchoredPosition.y, posY1)) {
                highlightBoard1.DOAnchorPosY(posY1, 0.5f);
            }
            return;
        }

        highlightText1.SetText("Board 1");
        highlightText2.SetText("Board 2");
        // A board with no hand keeps the start position, and that value is still used in the
        // sibling-order comparison below.
        var posY = _highlightStartPos;
        var posY2 = _highlightStartPos;

        if (!string.IsNullOrEmpty(hand1)) {
            highlightBoard1.gameObject.SetActive(true);
            posY = _highlightStartPos - _highlightInterval * (9 - index1);
            if (!Mathf.Approximately(highlightBoard1.anchoredPosition.y, posY)) {
                highlightBoard1.DOAnchorPosY(posY, 0.5f);
            }
        } else {
            highlightBoard1.gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(hand2)) {
            highlightBoard2.gameObject.SetActive(true);
            posY2 = _highlightStartPos - _highlightInterval * (9 - index2);
            if (!Mathf.Approximately(highlightBoard2.anchoredPosition.y, posY2)) {
                highlightBoard2.DOAnchorPosY(posY2, 0.5f);
            }
        } else {
            highlightBoard2.gameObject.SetActive(false);
        }

        // Whichever bar sits lower (smaller Y) is given the later sibling index, so it is drawn on
        // top. If both Y values are equal, bar 2 goes last.
        if (posY < posY2) {
            highlightBoard1.SetSiblingIndex(1);
            highlightBoard2.SetSiblingIndex(0);
        } else {
            highlightBoard1.SetSiblingIndex(0);
            highlightBoard2.SetSiblingIndex(1);
        }
    }

    /// <summary>
    /// The panel and its cancel backdrop are always shown and hidden together.
    /// </summary>
    public void Show() {
        parent.SetActive(true);
        cancelBG.SetActive(true);
    }

    public void Hide() {
        parent.SetActive(false);
        cancelBG.SetActive(false);
    }

    void OnDestroy()
    {
        TableDataManager.OnTableInit -= Initialize;
        ThemeComponent.OnCardFrontThemeUpdate -= OnUpdateCardTheme;
    }
}
