/*
 * Plays the bomb-pot intro inside a view spawned under a BombThePotComponent. It either runs a
 * Lottie animation or, when the parent says not to, hides the Lottie player and runs the same
 * timing on a DOTween sequence alone. A config flag picks one of two paths. The new one pops the
 * ante amount and a separate title up to 1.15 scale, settles them at 1, then scales both out. The
 * legacy one writes ante and title into one rich-text label and scales it to 1. Both paths finish
 * by asking the parent to close its current view, and stored sequences are killed in OnDestroy.
 */
using DG.Tweening;
using LottiePlayer_Animation;
using LottiePlayer_Animation.Bridge;
using SyteNia;
using TMPro;
using UnityEngine;
using VGExtension;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.UnityUtils;

public class BombThePotAnimComp : MonoBehaviour
{
    /// <summary>
    /// Timings for the new path, in seconds. The show and hide delays count from the Lottie start,
    /// or from the start of the fallback sequence, so the ante appears at 0.75 s and the scale-out
    /// begins at 2.3 s.
    /// </summary>
    private const float bombThePotAnteShowDelay = 0.75f;
    private const float bombThePotAnteScaleSpeed = 0.15f;
    private const float bombThePotAnteSettleSpeed = 0.1f;
    private const float bombThePotAntePopScale = 1.15f;
    private const float bombThePotTitleTextDelay = 0.1f;
    private const float bombThePotAnteHideDelay = 2.3f;
    private const float bombThePotAnteScaleOutSpeed = 0.15f;

    /// <summary>
    /// Legacy timings. legacyCloseDelay is handed to the Lottie completion callback, while
    /// legacyNoLottieCloseDelay is used only when no Lottie plays.
    /// </summary>
    private const float legacyAnteShowDelay = 1f;
    private const float legacyAnteScaleSpeed = 0.3f;
    private const float legacyCloseDelay = 0.8f;
    private const float legacyAnteScaleOutSpeed = 0.15f;
    /// <summary>
    /// Font sizes written into TMP size tags by ShowAnteInfoLegacy.
    /// </summary>
    private const float legacyBbTextDisplaySize = 34f;
    private const float legacyBombPotTextDisplaySize = 16f;
    private const float legacyNoLottieCloseDelay = 2.3f;

    [SerializeField]
    private TMP_Text anteAmountText;
    [SerializeField]
    private TMP_Text titleText;
    [SerializeField]
    private LottiePlayerBridge LottiePlayer;

    private BombThePotComponent bombThePotComponent;
    private Sequence playSequence;
    private Sequence revealSequence;

    /// <summary>
    /// Read from config on every access. A missing config or section counts as the legacy path.
    /// </summary>
    private bool UseNewAnimation => TableDataManager.AppStaticConfig?.BombThePotConfig?.useNewAnimation ?? false;

    private void Awake()
    {
        // The parent supplies the ante bean, the play-or-skip decision and CloseCurrentView, and
        // it is looked up here so Start can use it.
        bombThePotComponent = GetComponentInParent<BombThePotComponent>();
    }

    private void OnDestroy()
    {
        if (UseNewAnimation)
        {
            playSequence?.Kill();
            revealSequence?.Kill();
        }
        else
        {
            playSequence?.Kill();
            // Legacy scale tweens are started straight on the text transform rather than in a
            // sequence, so they are killed by target.
            anteAmountText.transform.DOKill();
        }
    }

    private void Start()
    {
        PlayLottie();
        AppLevelEvents.OnTableCenterActivity?.Invoke();
    }

    private void PlayLottie()
    {
        // The parent returns false only when the feature is enabled on a fixed bomb-pot table
        // whose settings turn the animation off.
        if (!bombThePotComponent.ShouldPlayBombThePotLottie())
        {
            ShowAnteInfoWithoutLottie();
            return;
        }

        // The sound choice follows the same flag as the animation path.
        Scoped.Get<SoundComponent>().PlayAudioClip(
            UseNewAnimation ? SoundType.BombThePotSound : SoundType.BombThePotSoundLegacy,
            true);

        if (!UseNewAnimation)
        {
            // Legacy timing is handed to the controller: the ante shows 1 s after start and the
            // close runs 0.8 s after the Lottie completes, so the close depends on the Lottie
            // length.
            Scoped.Get<LottieAnimationController>()
                .Play(LottiePlayer)
                .OnStarted(legacyAnteShowDelay, ShowAnteInfoLegacy)
                .OnComplete(legacyCloseDelay, OnAnimationFinishedLegacy);
        }
        else
        {
            // The new path drives its whole timeline from its own sequence, started when the
            // Lottie starts, so the hide at 2.3 s does not depend on the Lottie length.
            Scoped.Get<LottieAnimationController>()
                .Play(LottiePlayer)
                .OnStarted(() =>
                {
                    playSequence = DOTween.Sequence();
                    playSequence.InsertCallback(bombThePotAnteShowDelay, ShowAnteInfo);
                    playSequence.InsertCallback(bombThePotAnteHideDelay, OnAnimationFinished);
                    // Clearing the field on completion means OnDestroy has nothing to kill once
                    // the sequence has finished.
                    playSequence.OnComplete(() => playSequence = null);
                });
        }
    }

    private void ShowAnteInfoWithoutLottie()
    {
        LottiePlayer.gameObject.SetActive(false);

        // Uses the same show delays as the Lottie paths, counted from now. The legacy close runs
        // at a fixed 2.3 s because there is no Lottie completion to wait for.
        playSequence = DOTween.Sequence();

        if (UseNewAnimation)
        {
            playSequence.InsertCallback(bombThePotAnteShowDelay, ShowAnteInfo);
            playSequence.InsertCallback(bombThePotAnteHideDelay, OnAnimationFinished);
        }
        else
        {
            playSequence.InsertCallback(legacyAnteShowDelay, ShowAnteInfoLegacy);
            playSequence.InsertCallback(legacyNoLottieCloseDelay, OnAnimationFinishedLegacy);
        }

        playSequence.OnComplete(() => playSequence = null);
    }

    private void OnAnimationFinished()
    {
        // Each text's scale-out calls CloseCurrentView when it completes. If anteAmountText is
        // missing, only the title tween closes the view, and if both texts are missing the view is
        // never closed here.
        if (anteAmountText != null)
        {
            anteAmountText.transform
                .DOScale(Vector3.zero, bombThePotAnteScaleOutSpeed)
                .SetEase(Ease.OutSine)
                .OnComplete(() => bombThePotComponent?.CloseCurrentView());
        }
        else
        {
            UnityLogger.Instance.Log($"{nameof(anteAmountText)} is null");
        }

        if (titleText != null)
        {
            titleText.transform
                .DOScale(Vector3.zero, bombThePotAnteScaleOutSpeed)
                .SetEase(Ease.OutSine)
                .OnComplete(() => bombThePotComponent?.CloseCurrentView());
        }
    }

    private void ShowAnteInfo()
    {
        anteAmountText.text = $"{bombThePotComponent.bombThePotBean.ante}BB";
        titleText.text = "BOMB POT";

        // Both texts start at zero so the pop grows from nothing.
        anteAmountText.transform.localScale = Vector3.zero;
        titleText.transform.localScale = Vector3.zero;

        // The ante scales 0 to 1.15 in 0.15 s, then back to 1 in 0.1 s, ending at 0.25 s. The
        // title is inserted at absolute times 0.1 and 0.25, so it trails the ante by 0.1 s and the
        // sequence ends at 0.35 s.
        revealSequence = DOTween.Sequence();
        revealSequence.Append(
            anteAmountText.transform
                .DOScale(bombThePotAntePopScale, bombThePotAnteScaleSpeed)
                .SetEase(Ease.OutQuad));
        revealSequence.Append(
            anteAmountText.transform
                .DOScale(Vector3.one, bombThePotAnteSettleSpeed)
                .SetEase(Ease.InOutSine));

        revealSequence.Insert(
            bombThePotTitleTextDelay,
            titleText.transform
                .DOScale(bombThePotAntePopScale, bombThePotAnteScaleSpeed)
                .SetEase(Ease.OutQuad));
        revealSequence.Insert(
            bombThePotTitleTextDelay + bombThePotAnteScaleSpeed,
            titleText.transform
                .DOScale(Vector3.one, bombThePotAnteSettleSpeed)
                .SetEase(Ease.InOutSine));

        revealSequence.OnComplete(() => revealSequence = null);
    }

    /// <summary>
    /// Only the ante label exists on this path, so when it is missing this method never closes the
    /// view.
    /// </summary>
    private void OnAnimationFinishedLegacy()
    {
        if (anteAmountText != null)
        {
            anteAmountText.transform
                .DOScale(Vector3.zero, legacyAnteScaleOutSpeed)
                .SetEase(Ease.OutSine)
                .OnComplete(() => bombThePotComponent?.CloseCurrentView());

            return;
        }

        UnityLogger.Instance.Log($"{nameof(anteAmountText)} is null");
    }

    private void ShowAnteInfoLegacy()
    {
        // For example, an ante of 2 produces "2<size=34>BB\n<size=16>BOMB POT".
        anteAmountText.text = $"{bombThePotComponent.bombThePotBean.ante}<size={legacyBbTextDisplaySize}>BB\n<size={legacyBombPotTextDisplaySize}>BOMB POT";

        // This tween is not stored, and OnDestroy kills it by its target.
        anteAmountText.transform
            .DOScale(Vector3.one, legacyAnteScaleSpeed)
            .SetEase(Ease.OutSine);
    }
}
