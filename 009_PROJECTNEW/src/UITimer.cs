/*
 * Counts down whole seconds from a duration, showing the remaining seconds and a radial fill that
 * empties as time passes, then calls the caller's callback once and hides itself unless that
 * callback started it again. A coroutine ticks on one cached one-second WaitForSeconds created in
 * Start, so Start must have run before StartTimer.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITimer : MonoBehaviour
{
    public Action OnTimerEnded;

    [SerializeField]
    private int totalDuration;

    private int elapsedDuration;

    private bool isTimerRunning;
    private bool isTimerPaused;

    private WaitForSeconds timerSecondDelay;
    [SerializeField]
    private TMP_Text timeInSeconds;
    [SerializeField]
    private Image timerRadialFill;
    private Coroutine timerCoroutine;
    private UITimer(int totalDuration)
    {
        this.totalDuration = totalDuration;
        elapsedDuration = 0;
        isTimerRunning = false;
        isTimerPaused = false;
        UpdateTimerDisplay();
    }

    private void Start()
    {
        timerSecondDelay = new WaitForSeconds(1);
        elapsedDuration = 0;
        isTimerRunning = false;
        isTimerPaused = false;
    }

    public void StartTimer(Action onTimerEndedCallback = null)
    {
        StartTimer(totalDuration, onTimerEndedCallback);
    }

    /// <summary>
    /// Ignored while running, and a paused timer still counts as running, so ResetTimer must come
    /// first before a restart.
    /// </summary>
    public void StartTimer(int startTime, Action onTimerEndedCallback = null)
    {
        if (!isTimerRunning)
        {
            OnTimerEnded = onTimerEndedCallback;
            totalDuration = startTime;
            elapsedDuration = 0;
            isTimerRunning = true;
            isTimerPaused = false;
            timerCoroutine = StartCoroutine(TimerCoroutine());
        }
    }

    public void PauseTimer()
    {
        if (!isTimerRunning || isTimerPaused) return;
        isTimerPaused = true;
        // Stops the coroutine outright; isTimerRunning stays true.
        StopCoroutine(timerCoroutine);
    }

    public void ResetTimer()
    {
        if (timerCoroutine != null)
        {
            StopCoroutine(timerCoroutine);
        }

        elapsedDuration = 0;
        UpdateTimerDisplay();
        isTimerRunning = false;
        isTimerPaused = false;
    }
    
    private void UpdateTimerDisplay()
    {
        // E.g. totalDuration 10 and elapsedDuration 3 show 7 and a fill of 0.7; Max and Clamp01
        // keep the text at 0 or above and the fill within 0..1.
        timeInSeconds.SetText(Mathf.Max(totalDuration - elapsedDuration, 0).ToString());
        timerRadialFill.fillAmount = 1 - Mathf.Clamp01((float)elapsedDuration / totalDuration);
    }

    private IEnumerator TimerCoroutine()
    {
        UpdateTimerDisplay();
        // With a duration of 0 or less the loop never runs, and since a coroutine runs to its
        // first yield inside StartCoroutine, OnEndTimer fires before StartTimer returns.
        while (elapsedDuration < totalDuration)
        {
            if (isTimerPaused) yield return null;
            else
            {
                yield return timerSecondDelay;
                elapsedDuration++;
                UpdateTimerDisplay();
            }
        }

        OnEndTimer();
    }

    private void OnEndTimer()
    {
        isTimerRunning = false;
        Action callback = OnTimerEnded;
        // Cleared before the call so each StartTimer fires its callback only once.
        OnTimerEnded = null;
        callback?.Invoke();
        // A callback that calls StartTimer again sets isTimerRunning back to true, which keeps the
        // timer visible.
        if (!isTimerRunning) Hide();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
}
