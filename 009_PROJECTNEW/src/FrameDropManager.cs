/*
 * Watches the frame rate and shows a frame-drop toast when it falls to a configured threshold.
 * Awake waits for the static app config, then SetFrameDropConfig converts millisecond settings to
 * seconds, caches the wait objects and starts CheckFPSRoutine. That routine polls at each
 * interval, ignores frames until the table is initialised, and exits on the first low reading.
 * ShowFrameDropToast then shows the toast and schedules a restart after the toast duration plus a
 * restart delay. Once the configured number of toasts is reached, monitoring stops and nothing
 * restarts it.
 */
using System.Collections;
using _PROJECT_NEW.Prefabs.Components;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.State;
using _PROJECT_NEW.Scripts.State.AppStaticConfig;
using UnityEngine;
using VGExtension;

public class FrameDropManager : MonoBehaviour
{
    [Header("Settings")] private float _checkInterval;
    private float _startAgainCheck;
    private int _noOfTimesCanShowToast;
    private float _toastDuration;
    private int _thresholdFps;
    private Coroutine _fpsCheckCoroutine;
    private WaitForSeconds _checkIntervalWaitTime;
    private WaitForSeconds _startAgainWaitTime;
    private WaitForSeconds _toastDurationWaitTime;
    private int _noOfTimesToastShowed;
    private SystemConfig _systemConfig;
    [SerializeField] private GameObject canvas;

    private void Awake()
    {
        GameUtilities.AppStaticConfigDependentAction.ExecuteWhenLoaded(() =>
        {
            SetFrameDropConfig();
        });
    }

    private void SetFrameDropConfig()
    {
        _systemConfig = TableDataManager.AppStaticConfig?.SystemConfig;

        // A missing config or a disabled feature leaves monitoring unstarted and the waits unset.
        if (_systemConfig.IsNull())
        {
           return; 
        }
        
        if (!_systemConfig.TableFPSConfig.IsEnable)
        {
            return;
        }
        // Config times are in milliseconds. For example, 3000 becomes a 3 s toast.
        _toastDuration = (_systemConfig.TableFPSConfig.ToastDuration / 1000f);
        _checkInterval = (_systemConfig.TableFPSConfig.FpsCheckInterval / 1000f);
        _thresholdFps = _systemConfig.TableFPSConfig.MacThresholdFPS;
        _startAgainCheck = (_systemConfig.TableFPSConfig.TimeIntervalForShowingToast / 1000f);
        _noOfTimesCanShowToast = _systemConfig.TableFPSConfig.NoOfTimesToastShown;
        _checkIntervalWaitTime = new WaitForSeconds(_checkInterval);
        _startAgainWaitTime = new WaitForSeconds(_startAgainCheck);
        _toastDurationWaitTime = new WaitForSeconds(_toastDuration);
        StartFPSMonitoring();
    }

    private void StartFPSMonitoring()
    {
        // Stops any running check first, so only one CheckFPSRoutine is tracked at a time.
        StopFPSMonitoring();
        _fpsCheckCoroutine = StartCoroutine(CheckFPSRoutine());
    }

    private void StopFPSMonitoring()
    {
        if (_fpsCheckCoroutine != null)
        {
            StopCoroutine(_fpsCheckCoroutine);
            _fpsCheckCoroutine = null;
        }
    }

    private IEnumerator CheckFPSRoutine()
    {
        while (true)
        {
            yield return _checkIntervalWaitTime;
            if (TableEventHandler.GameState.TableInitialised == false)
                continue;

            // This is the frame rate of the last frame only. With a threshold of 20, one 60 ms
            // frame reads as 16.7 and ends the loop.
            if (1f / Time.unscaledDeltaTime <= _thresholdFps)
            {
                break;
            }
        }

        ShowFrameDropToast();
    }

    private void ShowFrameDropToast()
    {
        if (_noOfTimesToastShowed < _noOfTimesCanShowToast)
        {
            GenericNotificationComponent genericToastComponent = Scoped.Get<GenericNotificationComponent>();
            genericToastComponent.Show(_systemConfig.TableFPSConfig.Message,
                GenericNotificationComponent.NotificationType.FrameDrop, _toastDuration);
            _noOfTimesToastShowed++;
            // The restart chain runs as separate coroutines on this component, so it continues
            // after the check routine has ended.
            StartCoroutine(AfterToastShowed());
            return;
        }

        // Past the limit, the only effect is to clear the monitoring handle.
        StopFPSMonitoring();
    }

    private IEnumerator AfterToastShowed()
    {
        StopFPSMonitoring();
        yield return _toastDurationWaitTime;
        // The next low-rate check comes after the toast duration, the restart delay and one more
        // check interval. For example, 4 s + 60 s + 5 s.
        StartAgainFPSMonitoring();
    }

    private void StartAgainFPSMonitoring()
    {
        StartCoroutine(StartAgainFPSRoutine());
    }

    private IEnumerator StartAgainFPSRoutine()
    {
        yield return _startAgainWaitTime;
        StartFPSMonitoring();
    }

    private void OnDestroy()
    {
        StopFPSMonitoring();
    }
}
