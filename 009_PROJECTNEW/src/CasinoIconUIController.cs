/*
 * Spreads a row of icons apart while the pointer is over this object and gathers them back when it
 * leaves. Pointer enter and exit each start a DOTween that drives the shared layoutProgress toward
 * 1 or 0. Every tween step calls UpdateLayout, which offsets each icon from the position captured
 * in Start and sets its fade alpha to that same progress.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using _PROJECT_NEW.Scripts.LobbyUtils;
using UnityEngine.EventSystems;

public class CasinoIconUIController : MonoBehaviour, IPointerEnterHandler,IPointerExitHandler
{
    [Header("Icons")]
    public List<RectTransform> icons; // order: left → right
    /// <summary>
    /// fadeGroups and extraGap are read with the same index as icons, so each needs at least as
    /// many entries as icons has; a null fadeGroups entry is skipped.
    /// </summary>
    public List<CanvasGroup> fadeGroups;
    public List<float> extraGap; 

    [Header("Animation")]
    public float spreadAmount = 120f;
    public float animDuration = 0.4f;
    public bool isRightDirection = true;

    private List<Vector2> originalPos = new();
    private float layoutProgress = 0f;
    private Tween layoutTween;

    public Image hoverArea;

    void Start()
    {
        foreach (var icon in icons)
            originalPos.Add(icon.anchoredPosition);

        UpdateLayout();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        OpenLayout();
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        CloseLayout();
    }

    void OpenLayout()
    {
        // Killing the running tween lets an exit reverse an opening partway through: the new tween
        // reads the current layoutProgress and continues from there, but still takes the full
        // animDuration.
        layoutTween?.Kill();

        layoutTween = DOTween.To(
                () => layoutProgress,
                x =>
                {
                    layoutProgress = x;
                    UpdateLayout();
                },
                1f,   // target = fully expanded
                animDuration
            )
            .SetEase(Ease.OutCubic); 
        hoverArea.enabled = true;

    }

    void CloseLayout()
    {
        layoutTween?.Kill();

        layoutTween = DOTween.To(
                () => layoutProgress,
                x =>
                {
                    layoutProgress = x;
                    UpdateLayout();
                },
                0f,   // target = collapsed
                animDuration
            )
            .SetEase(Ease.InCubic); // smooth non-linear closing
        hoverArea.enabled = false;
    }

    void UpdateLayout()
    {
        for (int i = 0; i < icons.Count; i++)
        {
            // Near zero the icons snap back to their captured positions exactly.
            if (layoutProgress <= 0.001f)
            {
                icons[i].anchoredPosition = originalPos[i];
            }
            else
            {
                // Example: with spreadAmount 120 and isRightDirection true, icon 2 with extraGap
                // 10 at progress 0.5 moves (2 × 120 + 10) × 0.5 = 125 to the right, while icon 0
                // moves only by its extraGap.
                float dir = i * (isRightDirection ? 1 : -1);

                Vector2 targetPos = originalPos[i] +
                    new Vector2((dir * spreadAmount + extraGap[i]) * layoutProgress, 0f);
                
                icons[i].anchoredPosition = targetPos;
              
            }

            if (fadeGroups[i] != null)
                fadeGroups[i].alpha = layoutProgress;
        }
    }

    public void Casion()
    {
        LobbyRedirectionManager.RedirectOnCasinoScreen();
    }
    public void LiveCasino()
    {
        LobbyRedirectionManager.RedirectOnLiveCasinoScreen();
    }

    public void SportsBook()
    {
        LobbyRedirectionManager.RedirectOnSportsBookScreen();
    }
}
