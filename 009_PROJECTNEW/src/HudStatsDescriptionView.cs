/*
 * A slide-up panel that describes HUD stats and can scroll to one stat and flash it. ShowStat
 * clears any highlight, records the requested stat and picks the section variant on its first
 * call, then slides the panel from hideY to showY. When the slide finishes, HandleAutoFocus finds
 * the section in statMap, and ScrollToStat tweens the scroll so the section sits near the viewport
 * centre, then blinks it. HidePanel slides the panel back and disables the root and canvas.
 * activeTween and scrollTween hold the running tweens so each new call can kill the previous one.
 */
using System.Collections.Generic;
using DG.Tweening;
using SyteNia;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using _PROJECT_NEW.Scripts;
using _PROJECT_NEW.Scripts.Composition;

public class HudStatsDescriptionView : MonoBehaviour
{
    [Header("Root")]
    [SerializeField]
    private GameObject rootObject;
    [SerializeField]
    private TextMeshProUGUI title;

    [Header("Panel Animation")]
    [SerializeField]
    private RectTransform statsPanel;
    [SerializeField]
    private float showY;
    [SerializeField]
    private float hideY = -584;
    [SerializeField]
    private float animTime = 0.35f;

    [Header("Scroll")]
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private RectTransform content;

    [Header("Stat Sections")]
    [SerializeField]
    private HudStatSectionView[] statSections;
    [SerializeField]
    private GameObject[] otherVariantSections;
    [SerializeField]
    private GameObject[] aofVariantSections;

    [Header("Buttons")]
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private Button bgCloseButton;

    private Canvas canvas;
    /// <summary>
    /// Built in Start from statSections; for a duplicate StatType the first section wins.
    /// </summary>
    private Dictionary<HUDStatType, HudStatSectionView> statMap;
    private Tween activeTween;
    private Tween scrollTween;
    /// <summary>
    /// HUDStatType.None means open without focusing any section.
    /// </summary>
    private HUDStatType? pendingFocus;
    private HudStatSectionView activeHighlighted;
    /// <summary>
    /// The variant is chosen on the first ShowStat only, so it reflects the mode at that moment.
    /// </summary>
    private bool isSectionInitialized;

    private void Start()
    {
        // Start needs rootObject to carry a Canvas; the panel starts hidden.
        canvas = rootObject.GetComponent<Canvas>();
        rootObject.SetActive(false);
        canvas.enabled = false;

        statMap = new();

        foreach (HudStatSectionView section in statSections)
        {
            if (statMap.ContainsKey(section.StatType)) continue;
            statMap.Add(section.StatType, section);
        }

        closeButton.onClick.AddListener(OnClickClose_Btn);
        bgCloseButton.onClick.AddListener(HidePanel);
    }

    private void OnDestroy()
    {
        ClearActiveHighlight();
        statMap?.Clear();
        ClearTween();
        if (closeButton != null)
        {
            closeButton.onClick.RemoveListener(OnClickClose_Btn);
        }

        if (bgCloseButton != null)
        {
            bgCloseButton.onClick.RemoveListener(HidePanel);
        }
    }

    public void ShowStatById(int statId)
    {
        // Lets UI events that pass an int reach ShowStat; the value is cast without any range
        // check.
        HUDStatType statType = (HUDStatType)statId;
        ShowStat(statType);
    }

    public void ShowStat(HUDStatType statType)
    {
        // Sound Fx
        Scoped.Get<SoundComponent>().PlayButtonTapSound();

        ClearActiveHighlight();
        pendingFocus = statType;

        if (!isSectionInitialized)
        {
            UpdateStatsSection();
        }

        // None opens the panel with no completion callback, so nothing scrolls or blinks.
        if (pendingFocus == HUDStatType.None)
        {
            ShowPanel();

            return;
        }

        ShowPanel(HandleAutoFocus);
    }

    private void UpdateStatsSection()
    {
        isSectionInitialized = true;

        SyteNia.LanguageModule.ClearFromLanguageMap(title);

        if (TableDataManager.IsAllInFold())
        {
            foreach (var sectionObject in otherVariantSections)
            {
                sectionObject.SetActive(false);
            }

            foreach (var sectionObject in aofVariantSections)
            {
                sectionObject.SetActive(true);
            }

            title.Translate(AppStringKey.GameStatsPrompt_GameStatDescriptions_AofStatsTitle);
        }
        else
        {
            title.Translate(AppStringKey.GameStatsPrompt_GameStatDescriptions_Stats);

            foreach (var sectionObject in aofVariantSections)
            {
                sectionObject.SetActive(false);
            }

            foreach (var sectionObject in otherVariantSections)
            {
                sectionObject.SetActive(true);
            }
        }
    }

    public void HidePanel()
    {
        // Completing the scroll jumps it to its end, and the blink this triggers is stopped by
        // ClearActiveHighlight two lines later.
        scrollTween?.Kill(true);
        // The show tween is killed without completing, so a pending auto-focus never runs.
        activeTween?.Kill();
        ClearActiveHighlight();

        activeTween = statsPanel
            .DOAnchorPosY(hideY, animTime)
            .SetEase(Ease.InCubic)
            .OnComplete(() =>
            {
                rootObject.SetActive(false);
                canvas.enabled = false;
            });
    }

    private void HandleAutoFocus()
    {
        if (pendingFocus.HasValue &&
            statMap.TryGetValue(pendingFocus.Value, out var targetSection))
        {
            // Sections of the hidden variant are inactive and are not focused.
            if (!targetSection.gameObject.activeInHierarchy) return;

            activeHighlighted = targetSection;
            ScrollToStat(activeHighlighted.RectTransform);
        }
    }

    private void ShowPanel(System.Action onComplete = null)
    {
        activeTween?.Kill();
        // Each show starts scrolled to the top and slides in from hideY, even if the panel is
        // already open.
        scrollRect.verticalNormalizedPosition = 1f;
        rootObject.SetActive(true);
        statsPanel.anchoredPosition = new Vector2(0f, hideY);
        canvas.enabled = true;
        activeTween = statsPanel
            .DOAnchorPosY(showY, animTime)
            .SetEase(Ease.OutCubic)
            .OnComplete(() => onComplete?.Invoke());
        // DOTween kills a tween when it completes, so this clears the field both then and on an
        // early kill.
        activeTween.OnKill(() => activeTween = null);
    }

    private void ScrollToStat(RectTransform target)
    {
        scrollTween?.Kill();
        Canvas.ForceUpdateCanvases();

        float contentHeight = content.rect.height;
        float viewportHeight = scrollRect.viewport.rect.height;
        float targetY = Mathf.Abs(target.anchoredPosition.y);
        // Assumes sections hang down from the top of the content. Example: content 2000, viewport
        // 800, section at y -1200 gives (1200 - 400) / 1200 = 0.667, so the normalized position is
        // 0.333.
        float normalized = 1f - Mathf.Clamp01((targetY - (viewportHeight * 0.5f)) / (contentHeight - viewportHeight));

        scrollTween = scrollRect
            .DOVerticalNormalizedPos(normalized, animTime)
            .SetEase(Ease.OutCubic)
            .OnComplete(activeHighlighted.Blink)
            .OnKill(() => scrollTween = null);
    }

    private void ClearTween()
    {
        if (activeTween == null) return;
        // Completing the tween runs its OnComplete before it is removed.
        activeTween.Kill(true);
    }

    private void ClearActiveHighlight()
    {
        activeHighlighted?.Clear();
        activeHighlighted = null;
    }

    // BUTTON CLICKS
    private void OnClickClose_Btn()
    {
        // Sound Fx
        Scoped.Get<SoundComponent>().PlayButtonTapSound();

        // The close button plays a tap sound first; the background button calls HidePanel directly
        // without one.
        HidePanel();
    }
}
