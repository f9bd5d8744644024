/*
 * Plays a one-off bubble Lottie animation with sound, optionally offering a skip button.
 * ShowLottie first tears down any earlier run through StopLottie. It then instantiates a fresh
 * player from the prefab, hands it the animation text from the resource loader callback, and
 * starts playback. The player is destroyed either when it reports the animation finished or when
 * skip is pressed, and both paths clear and hide the skip button.
 */
using Sentry;
using SkiaSharp.Unity;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.UnityUtils;

namespace TournamentComponents
{
    public class BubbleLottieComponent : MonoBehaviour
    {
        private SkottiePlayerV2 skottiePlayer;
        [SerializeField] private GameObject lottiePrefab;
        [SerializeField] private Button skipButton;
        [SerializeField] private Image blackOutImage;
        private const string bubbleLottiePath = "Lottie/TournamentBubble/Bubble";

        public void ShowLottie(bool showSkipButton)
        {
            if (string.IsNullOrEmpty(bubbleLottiePath))
                return;

            // Tearing down first means a repeated call destroys the previous player, unhooks its
            // finish handler and clears old skip listeners, so one tap cannot run
            // OnSkipButtonClick twice.
            StopLottie();
            LottieSetup();
            PlayLottie();
            skipButton.gameObject.SetActive(showSkipButton);
            if (showSkipButton)
            {
                // The listener is added only when the button is shown; both teardown paths remove
                // all listeners, so each show starts with at most one.
                skipButton.onClick.AddListener(OnSkipButtonClick);
            }
        }

        private void LottieSetup()
        {
            var lottieObj = Instantiate(lottiePrefab, transform);
            skottiePlayer = lottieObj.GetComponent<SkottiePlayerV2>();

            ResourceLoader.LoadText(bubbleLottiePath, lottieText =>
            {
                // On a failed load the new player is shrunk to zero scale rather than destroyed,
                // so it stays invisible until StopLottie destroys it.
                if (lottieText == null)
                {
                    skottiePlayer.transform.localScale = Vector3.zero;
                    return;
                }


                skottiePlayer.SetLottieFile(lottieText);
                skottiePlayer.LoadAnimation(lottieText.text);
                // The finish handler is hooked only after a successful load, so after a failed
                // load only StopLottie cleans up.
                skottiePlayer.OnAnimationFinished += OnAnimationFinished;

            });
        }

        private void PlayLottie()
        {
            // The sound started here is stopped only in StopLottie, not when the animation ends on
            // its own.
            Scoped.Get<SoundComponent>()
                .PlayAudioClip(SoundType.BubbleLottieSound, true);

            skottiePlayer.gameObject.SetActive(true);
            skottiePlayer.PlayAnimation();
            UnityLogger.Instance.Log("BubbleLottieComponent: Bubble lottie playing");
        }

        public void StopLottie()
        {
            if (skottiePlayer != null)
            {
                Destroy(skottiePlayer.gameObject);
                skottiePlayer.OnAnimationFinished -= OnAnimationFinished;
                Scoped.Get<SoundComponent>()
                    .StopAudio();
            }

            skipButton.onClick.RemoveAllListeners();
            skipButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Natural-end path: it destroys the player and resets the skip button as StopLottie does,
        /// but calls no StopAudio; the argument is ignored.
        /// </summary>
        private void OnAnimationFinished(string arg0)
        {
            if (skottiePlayer != null)
            {
                Destroy(skottiePlayer.gameObject);
                skottiePlayer.OnAnimationFinished -= OnAnimationFinished;
            }

            skipButton.onClick.RemoveAllListeners();
            skipButton.gameObject.SetActive(false);
        }

        private void OnSkipButtonClick()
        {
            StopLottie();
        }
    }
}
