/*
 * Runs the tournament start countdown popup. ShowPopup fades and scales the popup in, then a
 * coroutine lowers the seconds once per second and redraws the number until it reaches zero and
 * hides the popup. Each redraw pops the number panel in again. At five seconds or less, each
 * redraw also wiggles the number and slides a stroke. The first such redraw, while the Lottie
 * object is inactive, swaps the header for a looping dimmer, particles, the Lottie animation and a
 * sound. Calling ShowPopup while the popup is visible only restarts the timer, reusing the tweens
 * and Lottie player built by the full show.
 */
using _PROJECT_NEW.Scripts;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using DG.Tweening;
using DTT.Utils;
using SkiaSharp.Unity;
using System.Collections;
using TMPro;
using UnityEngine;
using Utils;

namespace TournamentComponents
{
    public class TournamentCountDown : MonoBehaviour
    {
        [SerializeField] private Transform popup;
        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private Transform header;
        [SerializeField] private TextMeshProUGUI timeValue;
        [SerializeField] private Transform timePanel;
        [SerializeField] private Transform stroke;
        [SerializeField] private Transform particle;
        [SerializeField] private GameObject lottiePrefab;
        [SerializeField] private CanvasGroup dimmer;
        private readonly Vector3 initialScale = new Vector3(0.5f, 0.5f, 0.5f);
        private float duration = 0.4f;
        private float strokePosY = 45f;
        private Coroutine timerCoroutine;
        private Sequence rotationSequence;
        private Sequence dimmerSequence;
        private SkottiePlayerV2 skottiePlayer;
        private readonly WaitForSeconds _waitOneSecond = new WaitForSeconds(1f);
        private const string countDownLottiePath = "Lottie/TournamentCountDown/CountDown";
        /// <summary>
        /// Destroys the Lottie instance made by LottieSetup. The null check covers hiding before
        /// any full show has created one.
        /// </summary>
        void OnAnimationFinished()
        {
            if (skottiePlayer != null)
            {
                Destroy(skottiePlayer.gameObject);
            }
        }

        public void ShowPopup(int timeInSeconds)
        {
            // Zero or negative times are ignored, so no popup or timer starts.
            if (timeInSeconds <= 0) return;

            // When the popup is already visible, setup is skipped so no second Lottie instance or
            // fresh sequences are created. Only the number and the timer restart.
            if (popup.gameObject.activeInHierarchy)
            {
                UpdateTimerUI(timeInSeconds);

                if (timerCoroutine != null)
                {
                    StopCoroutine(timerCoroutine);
                }

                timerCoroutine = StartCoroutine(TimerCoroutine(timeInSeconds));
                return;
            }

            // Each full show instantiates a new Lottie object, which HidePopup destroys when the
            // countdown ends.
            LottieSetup();
            SetRotationSeuence();
            SetScreenFadeSequence();

            LobbyTrackEventManager.TournamentDetailsTableShown();

            header.gameObject.SetActive(true);
            popup.gameObject.SetActive(true);
            particle.gameObject.SetActive(false);
            // The dimmer and particles stay hidden until the countdown reaches five seconds.
            dimmer.gameObject.SetActive(false);
            canvasGroup.alpha = 0f;
            header.localScale = initialScale;
            timePanel.localScale = Vector3.zero;
            timeValue.transform.rotation = Quaternion.Euler(Vector3.zero);

            canvasGroup.DOFade(1, duration);
            header.DOScale(1, duration).SetEase(Ease.InCubic);
            timePanel.transform.DOScale(1, duration).SetEase(Ease.InCubic);

            UpdateTimerUI(timeInSeconds);

            // Stopping the previous coroutine keeps two timers from counting down and hiding the
            // popup independently.
            if (timerCoroutine != null)
            {
                StopCoroutine(timerCoroutine);
            }

            timerCoroutine = StartCoroutine(TimerCoroutine(timeInSeconds));
        }

        private void LottieSetup()
        {
            GameObject go = Instantiate(lottiePrefab, transform);
            skottiePlayer = go.GetComponent<SkottiePlayerV2>();


            ResourceLoader.LoadText(countDownLottiePath, lottieText =>
            {
                if (lottieText == null)
                {
                    // On a null result, the player is scaled to zero rather than destroyed, so
                    // later calls on it still find an object.
                    skottiePlayer.transform.localScale = Vector3.zero;
                    return;
                }

                skottiePlayer.SetLottieFile(lottieText);
                skottiePlayer.LoadAnimation(lottieText.text);
            }, true);
        }

        private void SetRotationSeuence()
        {
            if (rotationSequence != null)
            {
                rotationSequence.Kill();
            }

            rotationSequence = DOTween.Sequence();
            // Rotates the number to +5 and then -5 degrees, 0.15 seconds each. Twenty yoyo loops
            // of this 0.3 second sequence last about 6 seconds. It stays paused until
            // PlayStrokeAnim plays it.
            rotationSequence.Append(timeValue.transform.DORotate(new Vector3(0f, 0f, 5f), 0.15f, RotateMode.FastBeyond360))
                            .Append(timeValue.transform.DORotate(new Vector3(0f, 0f, -5f), 0.15f, RotateMode.FastBeyond360))
                            .SetLoops(20, LoopType.Yoyo)
                            .SetEase(Ease.Linear);
            rotationSequence.Pause();
        }

        private void SetScreenFadeSequence()
        {
            if (dimmerSequence != null)
            {
                dimmerSequence.Kill();
            }

            // Alpha starts at 1, so the first step fades the dimmer out. Twenty restart loops of a
            // 0.5 second fade out and a 0.5 second fade in give about 20 seconds of blinking.
            dimmer.alpha = 1;
            dimmerSequence = DOTween.Sequence();
            dimmerSequence.Append(dimmer.DOFade(0, 0.5f))
                            .Append(dimmer.DOFade(1, 0.5f))
                            .SetLoops(20, LoopType.Restart)
                            .SetEase(Ease.Linear);
            dimmerSequence.Pause();
        }

        private IEnumerator TimerCoroutine(int timeInSeconds)
        {
            // Example: starting at 3, the loop waits and shows 2, 1 and 0, then hides after about
            // three seconds. The starting value is drawn by the caller.
            while (timeInSeconds > 0)
            {
                yield return _waitOneSecond;
                timeInSeconds--;
                UpdateTimerUI(timeInSeconds);
            }

            HidePopup();
        }

        private void UpdateTimerUI(int timeInSeconds)
        {
            // Pausing the wiggle and resetting rotation and scale gives each second's pop-in the
            // same starting state.
            rotationSequence?.Pause();

            timeValue.transform.rotation = Quaternion.Euler(Vector3.zero);
            timePanel.transform.localScale = Vector3.zero;
            timeValue.SetText("{0}", timeInSeconds);

            // The stroke and wiggle start only after the pop-in finishes, and only for values of
            // five or less.
            timePanel.transform.DOScale(1, duration)
                .OnComplete(() =>
                            {
                                PlayStrokeAnim(timeInSeconds <= 5);

                            });

            // Example: a countdown from 10 reaches this branch on the redraw that shows 5. Because
            // the Lottie object is then active, later redraws skip it.
            if (timeInSeconds <= 5 && !skottiePlayer.gameObject.activeInHierarchy)
            {
                dimmer.gameObject.SetActive(true);
                dimmerSequence.Play();
                particle.gameObject.SetActive(true);
                header.gameObject.SetActive(false);
                skottiePlayer.gameObject.SetActive(true);
                skottiePlayer.PlayAnimation();
                Scoped.Get<SoundComponent>().PlayAudioClip(SoundType.ShuffleUpAndDeal);
            }

        }

        private void PlayStrokeAnim(bool shpouldPlay)
        {
            if (!shpouldPlay) return;

            rotationSequence?.Play();
            // Slides the stroke on local Y from -45 to +45 over 0.8 seconds, which is twice the
            // pop-in duration.
            stroke.localPosition = new Vector3(0f, -strokePosY, 0f);
            stroke.DOLocalMoveY(strokePosY, duration * 2f);
        }

        private void HidePopup()
        {
            // Stops the sound started in the five-second branch before the popup closes.
            Scoped.Get<SoundComponent>().StopAudio();
            popup.gameObject.SetActive(false);
            OnAnimationFinished();
        }
    }
}
