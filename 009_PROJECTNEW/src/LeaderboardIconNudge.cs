/*
 * Shows a title and description popup over the leaderboard icon: it fades in for 0.8 seconds,
 * stays for the given time, fades out for 0.8 seconds and then deactivates itself.
 */
using DG.Tweening;
using SyteNia;
using TMPro;
using UnityEngine;

public class LeaderboardIconNudge : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI descriptionText;
    [SerializeField] private CanvasGroup nudgeParentTransform;

    public void ShowLeaderboardIconNudge(string title, string description, Color descriptionTextColor, float timeToKeepItVisible = LeaderboardIconConfig.NudgeHideDelay)
    {
        // Killing the canvas group's tweens first cancels a pending fade-out from an earlier call,
        // so that call's completion can't hide the new nudge mid-display.
        nudgeParentTransform.DOKill();
        nudgeParentTransform.alpha = 0;
        nudgeParentTransform.gameObject.SetActive(true);
        LanguageModule.SetTMP_FontAssetForLanguage(titleText);
        titleText.SetText(title);
        descriptionText.SetText(description);
        descriptionText.color = descriptionTextColor;
        titleText.gameObject.SetActive(true);
        descriptionText.gameObject.SetActive(true);
        nudgeParentTransform.DOFade(1, 0.8f).OnComplete(() =>
        {
            HideLeaderboardIconNudge(timeToKeepItVisible);
        });
    }
    
    public void HideLeaderboardIconNudge(float timeToKeepItVisible)
    {
        // The delay is the fully visible time. With the default 5 seconds, the whole nudge lasts
        // 6.6 seconds including both fades.
        nudgeParentTransform.DOFade(0, 0.8f).SetDelay(timeToKeepItVisible).OnComplete(() =>
        {
            titleText.gameObject.SetActive(false);
            descriptionText.gameObject.SetActive(false);
            nudgeParentTransform.gameObject.SetActive(false);
        });
    }
}
