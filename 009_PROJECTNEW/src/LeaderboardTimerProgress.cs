/*
 * Drives the circular leaderboard countdown: a radial fill drains from full to empty while a dot
 * travels around the ring. The colour and a "time left" nudge change as the remaining time crosses
 * the thresholds in LeaderboardIconConfig. StartLeaderboardTimerAnimation resets state and starts
 * UpdateProgressCoroutine, which updates the fill, colour checks and dot position every frame.
 * When time runs out, OnCompleteLeaderboardTimerAnimation fades the timer out, stops both
 * coroutines and invokes the finish callback.
 */
using System;
using System.Collections;
using DG.Tweening;
using SyteNia;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardTimerProgress : MonoBehaviour
{
    [SerializeField]  private LeaderboardIconNudge leaderboardIconNudge;
    [SerializeField]  private   RectTransform progressBar;
    [SerializeField] private UnityEngine.UI.Image imageToMove;
    [SerializeField] private Image progressBarFill;

    private const float      RingRadiusFactor = 0.475f;
    private const float      DefaultBarSize   = 32f;
    private       float              radius;
    private float            currentProgress;
    private float            targetProgress;
    private float            durationInSeconds;
    /// <summary>
    /// Index of the next threshold in TimerCheckListInSeconds. It equals the array length once all
    /// thresholds are handled.
    /// </summary>
    private int              timerCheck;
    /// <summary>
    /// Set once the above-an-hour colour and nudge have been shown, so they appear only once per
    /// run.
    /// </summary>
    private bool             isDefaultTimerRunning;
    private Coroutine        progressCoroutine;
    private Coroutine        colorChangingCoroutine;
    private Vector2          movingCircleCurrentPosition;
    private Action           onFinishCallback;
    private CanvasGroup      canvasGroup;

    private void Awake()
    {
        InitCanvasGroup();
        // The radius is 47.5% of the bar width, or 15.2 units (32 × 0.475) when no bar is
        // assigned.
        radius = (progressBar != null ? progressBar.sizeDelta.x : DefaultBarSize) * RingRadiusFactor;
    }

    private void InitCanvasGroup()
    {
        // Looked up on first use and cached. Every public method calls this before touching
        // canvasGroup.
        if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }
    }
    
    public void HideLeaderBoardIconTimer()
    {
        InitCanvasGroup();
        canvasGroup.DOFade(0, 0.1f);
    }
    
    public void ShowLeaderBoardIconTimer()
    {
        InitCanvasGroup();
        canvasGroup.DOFade(1, 0.1f);
    }

    public void OnCompleteLeaderboardTimerAnimation()
    {
        InitCanvasGroup();
        canvasGroup.DOFade(0, 0.4f).OnComplete(() =>
        {
            progressBar.gameObject.SetActive(false);
            imageToMove.gameObject.SetActive(false);
            if (progressCoroutine != null)
            {
                StopCoroutine(progressCoroutine);
            }
            if (colorChangingCoroutine != null)
            {
                StopCoroutine(colorChangingCoroutine);
            }

            progressCoroutine = null;
            colorChangingCoroutine = null;
        });
        
        // The callback fires immediately, not after the 0.4 second fade.
        onFinishCallback?.Invoke();
    }
    
    public void StartLeaderboardTimerAnimation(float timerTotalDuration, float elapsedTimerDuration, float delayBeforeShow, Action finishCallback)
    {
        InitCanvasGroup();
        // Killing pending fades stops an earlier hide or completion fade from overriding the new
        // fade-in.
        canvasGroup.DOKill();
        canvasGroup.alpha = 0;
        progressBar.gameObject.SetActive(true);
        imageToMove.gameObject.SetActive(true);
        StartProgressOverTime(timerTotalDuration, elapsedTimerDuration);
        canvasGroup.DOFade(1, 0.7f).SetDelay(delayBeforeShow);
        onFinishCallback = finishCallback;
    }

    private void StartProgressOverTime(float timerTotalDuration, float elapsedTimerDuration)
    {
        if (progressCoroutine != null)
        {
            StopCoroutine(progressCoroutine);
        }

        durationInSeconds     = timerTotalDuration;
        // Progress runs from 1, meaning full, down to 0, meaning empty.
        currentProgress       = 1f;
        timerCheck            = 0;
        targetProgress        = 0f;
        isDefaultTimerRunning = false;
        progressCoroutine     = StartCoroutine(UpdateProgressCoroutine(elapsedTimerDuration));
    }

    private IEnumerator UpdateProgressCoroutine(float elapsedTimerDuration)
    {
        float startProgress = currentProgress;
        // Starting from the elapsed time lets a timer join partway: with 3600 seconds total and
        // 1800 elapsed, the fill starts at about 0.5. If the elapsed time already reaches the
        // total, the loop is skipped and completion runs at once.
        var elapsedTime  = elapsedTimerDuration;

        while (elapsedTime < durationInSeconds)
        {
            elapsedTime     += Time.deltaTime;
            // Mathf.Lerp clamps t, so a frame that overshoots the duration still yields exactly 0.
            currentProgress =  Mathf.Lerp(startProgress, targetProgress, elapsedTime / durationInSeconds);
            progressBarFill.fillAmount = currentProgress;
            CheckTimerColorChangeRequired(durationInSeconds - elapsedTime);
            MoveImageAlongCircularPath();
            yield return null;
        }

        currentProgress            = targetProgress;
        progressBarFill.fillAmount = currentProgress;
        MoveImageAlongCircularPath();
        OnCompleteLeaderboardTimerAnimation();
    }
    
    private IEnumerator LerpColorOverTime(Color targetColor, float duration)
    {
        var startColor  = progressBarFill.color;
        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            progressBarFill.color = Color.Lerp(startColor, targetColor, elapsedTime / duration);
            // Both the fill and the dot lerp from the fill's starting colour.
            imageToMove.color = Color.Lerp(startColor, targetColor, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        progressBarFill.color = targetColor;
        colorChangingCoroutine =  null;
    }
    
    private void MoveImageAlongCircularPath()
    {
        // One full turn covers progress from 0 to 1. Sine for x and cosine for y put 0 and 1 at
        // the top, 0.25 at the right and 0.75 at the left, so as progress falls the dot moves from
        // the top toward the left.
        var angle = currentProgress * 360 * Mathf.Deg2Rad;
        var x     = Mathf.Sin(angle) * radius;
        var y     = Mathf.Cos(angle) * radius;
        movingCircleCurrentPosition.x   = x;
        movingCircleCurrentPosition.y   = y;
        imageToMove.rectTransform.anchoredPosition = movingCircleCurrentPosition;
    }

    private void CheckTimerColorChangeRequired(float timerLeft)
    {
        // All thresholds have been handled, so no colour changes remain.
        if (timerCheck == LeaderboardIconConfig.TimerCheckListInSeconds.Length)
        {
            return;
        }
        // More than an hour remains: the first colour and the nudge are shown once, without
        // advancing timerCheck.
        if ((!isDefaultTimerRunning) && timerLeft > LeaderboardIconConfig.TimerCheckListInSeconds[0])
        {
            if (colorChangingCoroutine != null)
            {
                StopCoroutine(colorChangingCoroutine);
            }
            colorChangingCoroutine = StartCoroutine(LerpColorOverTime(LeaderboardIconConfig.TimerCheckColorList[0], 2f));
            ShowRemainingTimerNudge(timerLeft, 0.7f, LeaderboardIconConfig.TimerCheckColorList[0]);
            isDefaultTimerRunning   = true;
        }
        else if (timerLeft <= LeaderboardIconConfig.TimerCheckListInSeconds[timerCheck] &&
            (timerCheck + 1 == LeaderboardIconConfig.TimerCheckListInSeconds.Length || timerLeft > LeaderboardIconConfig.TimerCheckListInSeconds[timerCheck + 1]))
        {
            if (colorChangingCoroutine != null)
            {
                StopCoroutine(colorChangingCoroutine);
            }
            // The remaining time is inside the current band, meaning at or below this threshold
            // and above the next, or past the last threshold. The band's colour and nudge are
            // applied, then the index advances.
            colorChangingCoroutine = StartCoroutine(LerpColorOverTime(LeaderboardIconConfig.TimerCheckColorList[timerCheck], 2f));
            ShowRemainingTimerNudge(timerLeft, 0.7f, LeaderboardIconConfig.TimerCheckColorList[timerCheck]);
            timerCheck++;
        }
        else if (timerLeft <= LeaderboardIconConfig.TimerCheckListInSeconds[timerCheck] && timerLeft < LeaderboardIconConfig.TimerCheckListInSeconds[timerCheck + 1])
        {
            // The time is already below the next threshold, as when joining late, so this band is
            // skipped silently. For example, with 300 seconds left the 3600 band is skipped here,
            // and the next frame shows the 600 band's colour and nudge.
            timerCheck++;
        }
    }

    private void ShowRemainingTimerNudge(float timeLeft, float delay, Color descriptionTextColor)
    {
        // The nudge appears after the delay, but it uses the timeLeft captured when this method
        // was called.
        DG.Tweening.DOVirtual.DelayedCall(delay, () =>
        {
            // Minutes round up: 125 seconds shows 3 MINS, and 3599.9 shows 60.
            var timeRemaining = Mathf.Ceil(timeLeft / 60);
            leaderboardIconNudge.ShowLeaderboardIconNudge(LanguageModule.GetTranslatedValue(AppStringKey.LeaderBoardIcon_TimeLeftText, ""),
                ((int)timeRemaining).ToString() + " " + LeaderboardIconConfig.MinsConstant, descriptionTextColor, LeaderboardIconConfig.NudgeHideDelay);
        });
    }
}
