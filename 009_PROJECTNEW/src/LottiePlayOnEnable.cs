/*
 * Plays a serialized Lottie JSON asset on a SkottiePlayerV2 each time the object is enabled. When
 * autoClose is set, it also raises OnComplete and deactivates the object once the animation
 * finishes.
 */
using System;
using SkiaSharp.Unity;
using UnityEngine;

[RequireComponent(typeof(SkottiePlayerV2))]

public class LottiePlayOnEnable : MonoBehaviour
{
    [SerializeField] private SkottiePlayerV2 skottiePlayer;
    [SerializeField] private TextAsset jsonfile;
    [SerializeField] private bool autoClose;
    
    public Action OnComplete;
    
    private void OnEnable()
    {
        Play();
    }
    
    private void Play()
    {
        
        skottiePlayer.RestartAnimation();
        skottiePlayer.SetLottieFile(jsonfile);
        skottiePlayer.LoadAnimation(jsonfile.text);
        skottiePlayer.PlayAnimation();

        if (autoClose)
        {
            // Unsubscribing before subscribing keeps repeated enables from stacking handlers, so
            // the finish handler runs once per playback.
            skottiePlayer.OnAnimationFinished -= OnAnimationFinished;
            skottiePlayer.OnAnimationFinished += OnAnimationFinished;
        }
    }
    
    private void OnAnimationFinished(string arg0)
    {
        OnComplete?.Invoke();
        skottiePlayer.OnAnimationFinished -= OnAnimationFinished;
        gameObject.SetActive(false);
    }
    
}
