/*
 * Loads a Lottie JSON file by resource path and plays it on the attached SkottiePlayerV2, with an
 * optional completion callback. The text is requested from ResourceLoader, and its callback stores
 * onCompleted, hooks the finish event, then loads and plays. The finish handler unhooks itself,
 * runs and clears the callback, and deactivates the object when autoClose is set. OnDisable also
 * unhooks the handler and drops any pending callback.
 */
using System;
using SkiaSharp.Unity;
using UnityEngine;

[RequireComponent(typeof(SkottiePlayerV2))]
public class LottiePlayer : MonoBehaviour
{
    [Header("Playback Options")]
    [SerializeField] private bool playOnEnable = true;
    
    [Header("Default Lottie Path")]
    [SerializeField] private string defaultLottiePath;

    [SerializeField] private bool autoClose;
    
    private SkottiePlayerV2 skottiePlayer;
    private Action onCompletedCallback;

    private void Awake()
    {
        skottiePlayer = GetComponent<SkottiePlayerV2>();
    }

    private void OnEnable()
    {
        // Playing on enable needs both the flag and a non-empty default path. An empty path is
        // skipped silently here, whereas Play() logs an error for it.
        if(!playOnEnable || string.IsNullOrEmpty(defaultLottiePath)) return;
        Play(defaultLottiePath);
    }

    public void Play(Action onCompleted = null)
    {
        if (string.IsNullOrEmpty(defaultLottiePath))
        {
            _PROJECT_NEW.Scripts.UnityUtils.UnityLogger.Instance.Error("Default Lottie path is empty");
            return;
        }

        Play(defaultLottiePath, onCompleted);
    }

    public void Play(string lottiePath, Action onCompleted = null)
    {
        // Activating the object here can trigger OnEnable, which also starts the default path when
        // playOnEnable is set.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        
        ResourceLoader.LoadText(lottiePath, OnLoadLottieFile, true);
        return;

        void OnLoadLottieFile(TextAsset lottieText)
        {
            if (lottieText == null)
            {
                _PROJECT_NEW.Scripts.UnityUtils.UnityLogger.Instance.Error(
                    $"Failed to load Lottie at path: {lottiePath}");
                return;
            }
            
            // The callback is stored only after a successful load, so a failed load leaves any
            // earlier callback in place, and a newer successful Play replaces it.
            onCompletedCallback = onCompleted;
            
            skottiePlayer.OnAnimationFinished -= OnAnimationFinished;
            skottiePlayer.OnAnimationFinished += OnAnimationFinished;
            skottiePlayer.SetLottieFile(lottieText);
            skottiePlayer.LoadAnimation(lottieText.text);
            skottiePlayer.PlayAnimation();
        }
    }

    private void OnDisable()
    {
        skottiePlayer.OnAnimationFinished -= OnAnimationFinished;
        // Because the callback is dropped here, an animation cut short by disabling never reports
        // completion.
        onCompletedCallback = null;
    }

    private void OnAnimationFinished(string a)
    {
        skottiePlayer.OnAnimationFinished -= OnAnimationFinished;
        onCompletedCallback?.Invoke();
        onCompletedCallback = null;
        if (autoClose)
        {
            this.gameObject.SetActive(false);
        }
    }
}
