/*
 * Plays the final-table Lottie with sound over a black overlay that fades in and out on a DOTween
 * sequence. ShowFTLottie kills any running fade, hides the overlay and destroys the previous
 * player, then builds a new one in LottieSetup and starts it in PlayLottie. The fade sequence is
 * created inside the loader callback, and PlayLottie plays whatever sequence the field holds at
 * that moment. When the animation finishes, the handler kills the fade, hides the overlay and
 * destroys the player.
 */
using DG.Tweening;
using Sentry;
using SkiaSharp.Unity;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.UnityUtils;

namespace TournamentComponents
{
    public class FTLottieComponent : MonoBehaviour
    {
        private SkottiePlayerV2 skottiePlayer;
        [SerializeField] private GameObject lottiePrefab;
        [SerializeField] private Image blackOutImage;
        private const string ftLottiePath = "Lottie/TournamentFinalTable/FinalTable";
        private Sequence blackoutSequence;

        public void ShowFTLottie()
        {
            // Stopping the earlier fade before hiding the overlay keeps an old sequence from
            // continuing to change the overlay's alpha during the new run.
            blackoutSequence.Kill();
            blackOutImage.gameObject.SetActive(false);
            if (skottiePlayer != null)
            {
                Destroy(skottiePlayer.gameObject);
                skottiePlayer.OnAnimationFinished -= OnAnimationFinished;
            }
            LottieSetup();
            PlayLottie();
        }

        private void LottieSetup()
        {
            var lottieObj = Instantiate(lottiePrefab, transform);
            skottiePlayer = lottieObj.GetComponent<SkottiePlayerV2>();

            ResourceLoader.LoadText(ftLottiePath, lottieText =>
            {
                if (lottieText == null)
                {
                    // A failed load also skips building a new blackout sequence, so no overlay
                    // fade is set up for this run.
                    skottiePlayer.transform.localScale = Vector3.zero;
                    return;
                }

                skottiePlayer.SetLottieFile(lottieText);
                skottiePlayer.LoadAnimation(lottieText.text);
                skottiePlayer.OnAnimationFinished += OnAnimationFinished;

                // Create a sequence for the blackout animation
                blackoutSequence = DOTween.Sequence();

                // Initialize black image with 0 opacity
                blackOutImage.color = new Color(0, 0, 0, 0);
                // The chained steps last 0.5 + 1 + 2 + 0.5 = 4 seconds, with the overlay fully
                // opaque from 1.5 s to 3.5 s; alpha is zeroed just before so it starts clear.
                blackOutImage.gameObject.SetActive(true); // Ensure it's active
                // Chain animations: fade in to 75%, then to 100%, wait 2 seconds, then fade out
                blackoutSequence
                    .Append(blackOutImage.DOFade(0.75f, 0.5f)) // Fade in to 75% over 0.5s
                    .Append(blackOutImage.DOFade(1f, 1f)) // Continue to 100% over 1s
                    .AppendInterval(2f) // Wait 2 seconds
                    .Append(blackOutImage.DOFade(0f, 0.5f)); // Fade out to 0% over 0.5s               
            });
        }

        private void PlayLottie()
        {
            // blackoutSequence holds whatever the load callback last assigned; a failed load
            // leaves it unchanged.
            blackoutSequence.Play();
            Scoped.Get<SoundComponent>()
                .PlayAudioClip(SoundType.FTLottieSound, true);

            skottiePlayer.gameObject.SetActive(true);
            skottiePlayer.PlayAnimation();
        }

        /// <summary>
        /// The fade is killed even partway through, so an animation shorter than 4 seconds cuts the
        /// blackout short; the sound is not stopped here.
        /// </summary>
        private void OnAnimationFinished(string arg0)
        {
            blackoutSequence.Kill();
            blackOutImage.gameObject.SetActive(false);
            if (skottiePlayer != null)
            {
                Destroy(skottiePlayer.gameObject);
                skottiePlayer.OnAnimationFinished -= OnAnimationFinished;
            }
        }
    }
}
