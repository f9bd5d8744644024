/*
 * Shows a "+points" popup over a player seat and plays a Lottie offload animation through a
 * SkottiePlayerV2, along with its reward sound. ShowWinningPoints runs a coroutine that either
 * tweens the text with DOTween or, when animations are off, just shows it for a while and hides
 * it. Both offload entry points load the Lottie text through SetupLottieInUI. The callback variant
 * also stores onComplete in _offloadOnComplete, and OnOffloadAnimationComplete consumes it once
 * when the player reports completion.
 */
using System;
using System.Collections;
using _PROJECT_NEW.Scripts.Composition;
using ElveFen.Localisation;
using DG.Tweening;
using SkiaSharp.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SharedSplashAnimation : MonoBehaviour
{
    #region SERIALIZE_FIELDS

    [SerializeField] private TextMeshProUGUI winningPointsText;

    [SerializeField] private SkottiePlayerV2 splashOffloadAnimationSkottie;
    [SerializeField] private string splashOffloadLottiePath;

    #endregion SERIALIZE_FIELDS

    #region PRIVATE_VARIABLES
    
    /// <summary>
    /// Handle of the running callback-based offload, kept so that a new request can stop it first.
    /// </summary>
    private Coroutine _splashOffloadAnimationCoroutine;
    private Action _offloadOnComplete;

    #endregion PRIVATE_VARIABLES

    #region PRIVATE_METHODS

    private void SetupLottieInUI()
    {
        // Loading reports its result through this callback; if the asset comes back null, nothing
        // is activated or played.
        ResourceLoader.LoadText(splashOffloadLottiePath, delegate(TextAsset lottieText)
        {
            if (lottieText == null)
            {
                return;
            }

            splashOffloadAnimationSkottie.SetLottieFile(lottieText);
            splashOffloadAnimationSkottie.LoadAnimation(lottieText.text);
            splashOffloadAnimationSkottie.resetAfterFinished = true;
            // When playback finishes, OnFinishOffloadAnimation hides the player object again.
            splashOffloadAnimationSkottie.OnAnimationFinished += OnFinishOffloadAnimation;
            splashOffloadAnimationSkottie.gameObject.SetActive(true);
            splashOffloadAnimationSkottie.PlayAnimation();
        }, true);
    }

    private void OnDestroy()
    {
        // Detaches the finish handler so the player no longer calls into this destroyed component.
        splashOffloadAnimationSkottie.OnAnimationFinished -= OnFinishOffloadAnimation;
    }

    private void OnFinishOffloadAnimation(string arg0)
    {
        splashOffloadAnimationSkottie.gameObject.SetActive(false);
    }

    private void OnOffloadAnimationComplete()
    {
        // The field is cleared before the call. A callback that starts another offload can then
        // store its own onComplete without it being wiped, and a repeated completion event does
        // nothing.
        Action callback = _offloadOnComplete;
        _offloadOnComplete = null;
        callback?.Invoke();
    }

    #endregion PRIVATE_METHODS

    #region PUBLIC_METHODS

    public void ShowWinningPoints(string pointsAdded, float delay)
    {
        // Unity cannot start a coroutine on an inactive object, so the request is dropped while
        // the seat is hidden.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        StartCoroutine(ShowSplashWinningPointsCoroutine(pointsAdded, delay));
    }

    /// <summary>
    /// Example with delay 2.3: with animations on, the text starts transparent at y 168.3 and rises
    /// to y 219 over 0.4 s while fading in over 0.2 s. It stays for 2.3 s, then fades out over 0.1
    /// s and is hidden. With animations off, it sits at the start position for 2.3 − 0.3 = 2.0 s.
    /// </summary>
    private IEnumerator ShowSplashWinningPointsCoroutine(string pointsAdded, float delay)
    {
        if (Data.Instance.enableAnimations)
        {
            // A zero-length fade makes the text invisible at once, so the popup always starts from
            // transparent.
            winningPointsText.DOFade(0f, 0f);
            winningPointsText.GetComponent<RectTransform>().anchoredPosition = winningPointsInitialPos;
            winningPointsText.gameObject.SetActive(true);
            winningPointsText.SetText("+" + pointsAdded);
            winningPointsText.GetComponent<RectTransform>().DOAnchorPos(winningPointsFinalPos, 0.4f);
            winningPointsText.DOFade(1f, 0.2f).OnComplete(delegate
            {
                winningPointsText.DOFade(0f, 0.1f).SetDelay(delay).OnComplete(delegate
                {
                    winningPointsText.gameObject.SetActive(false);
                });
            });
        }
        else
        {
            winningPointsText.GetComponent<RectTransform>().anchoredPosition = winningPointsInitialPos;
            winningPointsText.SetText("+" + pointsAdded);
            winningPointsText.gameObject.SetActive(true);
            yield return new WaitForSeconds(delay - 0.3f);
            winningPointsText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fire-and-forget offload with no completion callback; the sound is queued to play after 1 s.
    /// </summary>
    public void PlayOffloadAnimation()
    {
        SetupLottieInUI();
        Scoped.Get<SoundComponent>().PlayAudioClipWithDelay(SoundType.UserRewardAchievementSound, 1f);
    }

    public void PlayOffloadAnimation(Action onComplete)
    {
        // Only one callback-based offload runs at a time; a newer request cancels the earlier
        // coroutine.
        if (_splashOffloadAnimationCoroutine != null)
        {
            StopCoroutine(_splashOffloadAnimationCoroutine);
        }

        _splashOffloadAnimationCoroutine = StartCoroutine(PlayAnimationCoroutine(onComplete));
    }

    private IEnumerator PlayAnimationCoroutine(Action onComplete)
    {
        SetupLottieInUI();
        splashOffloadAnimationSkottie.PlayAnimation();

        // A single handler stays subscribed and invokes only the latest onComplete once.
        _offloadOnComplete = onComplete;
        splashOffloadAnimationSkottie.OnAnimationComplete -= OnOffloadAnimationComplete;
        splashOffloadAnimationSkottie.OnAnimationComplete += OnOffloadAnimationComplete;

        // Waits one frame before activating the player object and queueing the delayed sound.
        yield return null;
        splashOffloadAnimationSkottie.gameObject.SetActive(true);
        Scoped.Get<SoundComponent>().PlayAudioClipWithDelay(SoundType.UserRewardAchievementSound, 1f);
    }

    #endregion PUBLIC_METHODS

    #region PRIVATE_VARIABLES
    
    /// <summary>
    /// Anchored start and end positions of the popup; it rises 219 − 168.3 = 50.7 units, with x
    /// unchanged.
    /// </summary>
    private Vector2 winningPointsInitialPos = new Vector2(-3.3f, 168.3f);
    private Vector2 winningPointsFinalPos = new Vector2(-3.3f, 219f);

    #endregion 
}
