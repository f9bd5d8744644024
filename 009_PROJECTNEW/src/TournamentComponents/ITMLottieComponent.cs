/*
 * Plays the in-the-money Lottie with a dimming overlay, sound and an optional skip button, then
 * starts a chip animation at each player's seat. ShowLottie tears down any earlier run,
 * instantiates the player and loads the animation text asynchronously. The load callback starts
 * the overlay fade, the sound and playback, and schedules PlayCoinAnimation 3.5 seconds in. A
 * natural finish, StopLottie and the skip button each cancel that schedule, destroy the player,
 * kill the fade and clear IsPlaying.
 */
using _PROJECT_NEW.Scripts;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Prefabs.Components;
using DG.Tweening;
using NorneVel.TableEvents.Model;
using SkiaSharp.Unity;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TournamentComponents
{
    public class ITMLottieComponent : MonoBehaviour
    {
        public bool IsPlaying { get; private set; }
        private SkottiePlayerV2 skottiePlayer;
        [SerializeField]
        private GameObject lottiePrefab;
        [SerializeField]
        private Image blackOutImage;
        private const string iTMLottiePath = "Lottie/TournamentITM/ITMLottie";
        private Sequence blackoutSequence;

        private Button SkipButton
        {
            get
            {
                // HideSkipButton looks the button up with GetOrNull instead, so teardown tolerates
                // its absence.
                var lottieSkipButton = TableScope.Require<LottieSkipButton>();
                return lottieSkipButton != null ? lottieSkipButton.Button : null;
            }
        }

        public void ShowLottie(bool showSkipButton)
        {
            if (string.IsNullOrEmpty(iTMLottiePath)) return;
            StopLottie();
            LottieSetup();
            Button skipButton = SkipButton;
            // Setup has already started, so without a skip button the animation still plays, just
            // unskippable.
            if (skipButton == null) return;
            skipButton.gameObject.SetActive(showSkipButton);
            if (showSkipButton)
            {
                // StopLottie above removes all listeners through HideSkipButton, so repeated shows
                // do not stack this handler.
                skipButton.onClick.AddListener(OnSkipButtonClick);
            }
        }

        private void HideSkipButton()
        {
            LottieSkipButton button = TableScope.GetOrNull<LottieSkipButton>();
            if (button == null) return;
            button.Button.onClick.RemoveAllListeners();
            button.Button.gameObject.SetActive(false);
        }
        void LottieSetup()
        {
            var lottieObj = Instantiate(lottiePrefab, transform);
            skottiePlayer = lottieObj.GetComponent<SkottiePlayerV2>();
            ResourceLoader.LoadText(iTMLottiePath, (lottieText) => {
                // Once destroyed, a player compares equal to null in Unity, so a load finishing
                // after StopLottie does nothing.
                if (skottiePlayer == null) return;
                if (lottieText == null)
                {
                    // Without text the player is hidden by zero scale and nothing else starts: no
                    // overlay, sound or chip animation, and IsPlaying stays false.
                    skottiePlayer.transform.localScale = Vector3.zero;
                    return;
                }
                skottiePlayer.SetLottieFile(lottieText);
                skottiePlayer.LoadAnimation(lottieText.text);
                skottiePlayer.OnAnimationFinished += OnAnimationFinished;
                blackoutSequence = DOTween.Sequence();
                blackOutImage.color = new Color(blackOutImage.color.r, blackOutImage.color.g, blackOutImage.color.b, 0);
                blackOutImage.gameObject.SetActive(true);
                // Fades the overlay to 25% alpha over 0.5 s, holds 4 s, then fades out over 0.5 s,
                // about 5 s in all.
                blackoutSequence.Append(blackOutImage.DOFade(0.25f, 0.5f)).AppendInterval(4f).Append(blackOutImage.DOFade(0, 0.5f));
                PlayLottie();
            }, true);
        }

        private void PlayLottie()
        {
            IsPlaying = true;
            blackoutSequence.Play();
            Scoped.Get<SoundComponent>().PlayAudioClip(SoundType.ITMLottieSound, true);
            skottiePlayer.gameObject.SetActive(true);
            skottiePlayer.PlayAnimation();
            // Invoke finds the method by its name string, so renaming PlayCoinAnimation stops the
            // chips silently; 3.5 s lands inside the overlay hold.
            Invoke("PlayCoinAnimation", 3.5f);
        }
        public void StopLottie()
        {
            CancelInvoke();
            if (skottiePlayer != null)
            {
                Destroy(skottiePlayer.gameObject);
                skottiePlayer.OnAnimationFinished -= OnAnimationFinished;
                // Sound is stopped only when a player existed; OnAnimationFinished does not stop
                // it.
                Scoped.Get<SoundComponent>().StopAudio();
            }
            HideSkipButton();
            blackoutSequence.Kill();
            blackOutImage.gameObject.SetActive(false);
            IsPlaying = false;
        }

        void PlayCoinAnimation()
        {
            var players = TableEventHandler.GameState.GetPlayerList();
            foreach (var player in players)
            {
                // Seat ids are shifted down by one for the component, so seat 1 maps to index 0.
                ScriptReferenceManager.Instance.ITMAnimComponent.PlayITMAnimation(player.seatId - 1);
            }
        }

        private void OnAnimationFinished(string arg0)
        {
            CancelInvoke();
            if (skottiePlayer != null)
            {
                Destroy(skottiePlayer.gameObject);
                skottiePlayer.OnAnimationFinished -= OnAnimationFinished;
            }
            HideSkipButton();
            blackoutSequence.Kill();
            blackOutImage.gameObject.SetActive(false);
            IsPlaying = false;
        }

        void OnSkipButtonClick()
        {
            StopLottie();
        }
    }
}
