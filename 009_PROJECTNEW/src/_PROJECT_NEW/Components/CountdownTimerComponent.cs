/*
 * Counts down to a UTC target time on screen and raises callbacks along the way. SetTime arms the
 * timer and draws the first text. Each Update then recomputes the seconds left from the clock,
 * fires onNotification once for each registered minute mark it reaches, and redraws the text. When
 * time runs out it stops and fires onComplete. The display format can be swapped at runtime, or
 * overridden while a supplied condition holds.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
namespace _PROJECT_NEW.Components
{
    using _PROJECT_NEW.AllInClub;
    public class CountdownTimerComponent : MonoBehaviour
    {
        private string format = "hh\\:mm\\:ss";
        [SerializeField]
        private TMP_Text timerText;
        private DateTime targetTime;
        private bool isTimerRunning;

        // Dictionary to store timestamps related to notifications
        private Dictionary<int, string> notificationTimestamps = new Dictionary<int, string>();

        // Track which notifications have been triggered
        private HashSet<int> notifiedTimes = new HashSet<int>();

        public Action onComplete;
        public Action<string, string> onNotification;

        private float timeLeft = 0;

        public float TimeLeft => timeLeft;

        private Func<bool> formatOverrideCondition;
        private string overrideFormat;

        // Method to update the format dynamically
        public void SetFormat(string pFormat = "hh\\:mm\\:ss")
        {
            format = pFormat;
        }

        public void SetFormatOverrideCondition(Func<bool> condition, string newFormat)
        {
            formatOverrideCondition = condition;
            overrideFormat = newFormat;
        }

        private void Update()
        {
            if (isTimerRunning)
            {
                // Recomputed from the clock rather than decremented, so frame timing does not
                // drift; targetTime must be UTC to match UtcNow.
                timeLeft = (float)(targetTime - System.DateTime.UtcNow).TotalSeconds;

                if (timeLeft <= 0)
                {
                    timeLeft = 0;
                    // Stopping first means onComplete runs once, since later frames skip this
                    // block.
                    Stop();
                    onComplete?.Invoke();
                    return;
                }

                CheckNotifications();
                UpdateTimerText();
            }
        }

        public void SetTime(DateTime pTargetTime, bool isRunning = true, bool hasEnded = false)
        {
            notifiedTimes.Clear();
          
            // An ended timer blanks the text but leaves it active, unlike the past-due case below,
            // which hides it.
            if (hasEnded)
            {
                isTimerRunning = false;
                timerText.text = "";
                return;
            }

            targetTime = pTargetTime;
            timeLeft = (float)(targetTime - System.DateTime.UtcNow).TotalSeconds;
            if (timeLeft <= 0)
            {
                isTimerRunning = false;
                timerText.gameObject.SetActive(false);
                onComplete?.Invoke();
                return;
            }

            // With isRunning false the first value is drawn, but Update never advances it.
            isTimerRunning = isRunning; // Set the timer running state based on the optional parameter
            timerText.gameObject.SetActive(true);

            UpdateTimerText();


        }


        private void UpdateTimerText()
        {
            // Determine the format to use based on the override condition
            string formatToUse = formatOverrideCondition != null && formatOverrideCondition() ? overrideFormat : format;

            // Calculate the time span from the timeLeft variable
            TimeSpan timeSpan = TimeSpan.FromSeconds(timeLeft);

            // This format alone is drawn by hand, without zero padding, and only the Minutes
            // component shows: 3725 seconds reads 2m:5s.
            if(formatToUse == "mm\\:ss")
            {
                timerText.text = $"{timeSpan.Minutes}m:{timeSpan.Seconds}s";
            }
            else
            {
                timerText.text = timeSpan.ToString(formatToUse);
            }
         
        }


        // Method to stop the timer
        public void Stop()
        {
            isTimerRunning = false;
        }

        // Method to reset the timer
        public void ResetTimer()
        {
            timeLeft = 0;
            Stop();
            notifiedTimes.Clear();
            timerText.gameObject.SetActive(false);
        }

        // Added hex code for color
        public void AddNotificationTimestamp(int minutes, string color=null)
        {
            // Keys are in seconds so they compare with the countdown; adding the same minute twice
            // keeps the later color.
            int totalSeconds = minutes * 60;
            notificationTimestamps[totalSeconds] = color ?? AICConstants.WarningColor;

          
        }

        // Check for notifications based on the remaining time
        private void CheckNotifications()
        {
            // Rounding up makes each whole second match for the full second before it. For
            // example, a 5-minute mark keyed 300 fires while timeLeft is anywhere above 299 up to
            // 300, and notifiedTimes stops later frames in that window from repeating it.
            int secondsLeft = Mathf.CeilToInt(timeLeft);

            if (notificationTimestamps.TryGetValue(secondsLeft, out string color) && !notifiedTimes.Contains(secondsLeft))
            {
                onNotification?.Invoke($"{secondsLeft / 60}", color);
                notifiedTimes.Add(secondsLeft);
            }
        }

        // clear notifications
        public void ClearNotifications()
        {
            notificationTimestamps.Clear();
            notifiedTimes.Clear();
        }

    }
}
