/*
 * Shows repeated "continuous gameplay" toasts to users in a banned state, measured from the server
 * session start timestamp. Awake subscribes to the seat-info timestamp update, and OnDestroy
 * unsubscribes. UpdateTimeStamp returns early unless interval config exists, the state is banned
 * and the timestamp parses to a positive value. It then builds the minute-based waits once and
 * starts or stops tracking depending on the update's success flag. TrackElapsedTime waits the
 * initial delay once, then repeats at the interval.
 */
using System;
using System.Collections;
using _PROJECT_NEW.Prefabs.Components;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.State;
using _PROJECT_NEW.Scripts.State.AppStaticConfig;
using UnityEngine;

public class GamePlayTimeManager : MonoBehaviour
{
    
    /// <summary>
    /// Toast display time in seconds, passed to the notification component.
    /// </summary>
    private float _toastDuration = 4;
    private double _totalElapsedSeconds;
    private bool _isFirstMessageShown;
    private  Coroutine _coroutine;
    private WaitForSeconds _waitForFirstToast;
    private WaitForSeconds _waitForOtherToast;
    /// <summary>
    /// Unix time in milliseconds, as later read by FromUnixTimeMilliseconds.
    /// </summary>
    private long _sessionTimeStamp;

    private void Awake()
    {
        TableEventHandler.UI.SeatInfo.OnUserUpdatedTimeStamp += UpdateTimeStamp;
    }

    private void UpdateTimeStamp(bool success)
    {
        var configuredTimers = TableDataManager.AppStaticConfig?.RestrictedStateConfig?.IntervalTimers;
        if (configuredTimers == null)
        {
            return;
        }
        
        
        var isBanned = TableDataManager.IsStateBanned();
        if (isBanned == false)
        {
            return;
        }
        
        if (string.IsNullOrEmpty(TableEventHandler.UI.SeatInfo.UserSessionTimeStamp))
        {
            return;
        }

        if (!long.TryParse(TableEventHandler.UI.SeatInfo.UserSessionTimeStamp, out long userSessionTimeStamp))
        {
            return;
        }

        if (userSessionTimeStamp <= 0)
        {
            return;
        }

        _sessionTimeStamp = userSessionTimeStamp;
        
        IntervalTimers intervalTimers = TableDataManager.AppStaticConfig.RestrictedStateConfig.IntervalTimers;
        // Waits are created only once, so config changes after the first valid update have no
        // effect.
        if (_waitForFirstToast == null)
        {
            // Config is in minutes. For example, 30 becomes a 1800 s wait.
            var seconds = intervalTimers.InitialCheckTime * 60f;
            _waitForFirstToast = new WaitForSeconds(seconds);
        }

        if (_waitForOtherToast == null)
        {
            var seconds = intervalTimers.IntervalTimeout * 60f;
            _waitForOtherToast = new WaitForSeconds(seconds);
        }

        StartTrackingTime(success);
    }

    private void StartTrackingTime(bool success)
    {
        if (success)
        {
            StopCoroutine();
            _coroutine = StartCoroutine(TrackElapsedTime());
        }
        else
        {
            // A failed update halts the toasts until a later successful one restarts them.
            StopCoroutine();
        }
    }

    private void StopCoroutine()
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
        }
    }

    private IEnumerator TrackElapsedTime()
    {
        // On the first run the flag is false, so one toast follows the initial wait and the loop
        // exits. The routine then sets the flag and restarts, and the restarted routine loops on
        // the interval wait until stopped.
        do
        {
            yield return _isFirstMessageShown ? _waitForOtherToast : _waitForFirstToast;
            var initialTime = DateTimeOffset.FromUnixTimeMilliseconds(_sessionTimeStamp);
            // Elapsed time counts from the session start rather than from when tracking began.
            TimeSpan elapsedTime = DateTimeOffset.UtcNow - initialTime;
            _totalElapsedSeconds = elapsedTime.TotalSeconds;

            // Time is measured on every pass, but the toast appears only while the current player
            // is seated.
            if (TableEventHandler.GameState.CurrentPlayerSeated)
            {
                var formattedTime = FormatTime(_totalElapsedSeconds);
                GenericNotificationComponent genericToastComponent = Scoped.Get<GenericNotificationComponent>();
                genericToastComponent.Show($"{formattedTime} of continuous gameplay",
                    GenericNotificationComponent.NotificationType.Maintenance, _toastDuration);
            }
        } while (_isFirstMessageShown);

        _isFirstMessageShown = true;
        StartTrackingTime(true);
    }

    private string FormatTime(double totalSeconds)
    {
        // Partial minutes are dropped. For example, 5430 s gives "1 hour 30 minutes", 7200 s gives
        // "2 hours" and 59 s gives "0 minutes".
        var totalSecondsAsInt = (int)Math.Floor(totalSeconds);
        int hours = totalSecondsAsInt / 3600;
        int minutes = (totalSecondsAsInt % 3600) / 60;

     
        if (hours > 0 && minutes > 0)
        {
            return $"{hours} {(hours == 1 ? "hour" : "hours")} {minutes} {(minutes == 1 ? "minute" : "minutes")}";
        }
        else if (hours > 0)
        {
            return $"{hours} {(hours == 1 ? "hour" : "hours")}";
        }
        else
        {
            return $"{minutes} {(minutes == 1 ? "minute" : "minutes")}";
        }
    }

    private void OnDestroy()
    {
        TableEventHandler.UI.SeatInfo.OnUserUpdatedTimeStamp -= UpdateTimeStamp;
    }
}
