using System;
using DG.Tweening;
using LottiePlayer_Animation.Bridge;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using _PROJECT_NEW.Scripts.UnityUtils;

namespace _PROJECT_NEW.Scripts.SpecialPlayerTag
{
    // A panel shown when a special-tag player takes their seat: a box holding the player's cached
    // shop badge icon and badge name, playing a lottie animation and then fading away.
    //
    // This component only keeps the one-shot playback state of that reveal.
    public class SpecialPlayerTagIntro : MonoBehaviour
    {
        // Timings below are staggered so the reveal reads as one sequence rather than everything
        // landing at once: the lottie starts, the badge icon scales up from nothing, then the name
        // rises into place. Once that is done and the lottie has finished, the panel fades out.

        [Header("Panel")]
        [SerializeField] private GameObject animationObj;
        [SerializeField] private CanvasGroup animCanvasGroup;
        [SerializeField] private LottiePlayerBridge lottie;

        [Header("Timings")]
        [Tooltip("Pause between the player taking their seat and the panel appearing, so the reveal does not land while the seat is still being drawn. 0 shows it immediately.")]
        float joinStartDelay = 1f;
        [Tooltip("Pause between the lottie starting and the badge icon beginning to scale up. Anything under one frame (~0.016s at 60fps) lands on the next frame either way.")]
        [SerializeField] private float iconScaleStartDelay = 0.02f;
        [SerializeField] private GameObject boxBG;
        [Tooltip("Seconds the badge icon takes to scale up from nothing, once the lottie has started.")]
        [SerializeField] private float iconScaleDuration = 0.4f;
        [Tooltip("Seconds the name takes to rise into place, once the icon has finished scaling.")]
        [SerializeField] private float nameRiseDuration = 0.3f;
        [Tooltip("How far below its authored position the name starts.")]
        [SerializeField] private float nameRiseDistance = 40f;
        [Tooltip("Pause between the lottie finishing and the panel starting to fade.")]
        [SerializeField] private float fadeDelay = 0.02f;
        [Tooltip("Seconds the panel takes to fade away.")]
        [SerializeField] private float fadeDuration = 0.2f;
        [Tooltip("Safety net: if the lottie never reports finishing, carry on anyway after this long.")]
        [SerializeField] private float lottieTimeout = 5f;

        [SerializeField] private Image iconImage;
        [SerializeField] private TextMeshProUGUI tagNameText;

        private Tween _startDelay;
        private Sequence _introSequence;
        private Sequence _fadeSequence;
        private Tween _watchdog;
        private bool _isFinishing;
        private bool _isFadeRequested;
        private Action _onPanelFinished;
        private Vector2 _nameRestPosition;
        private bool _hasNameRestPosition;

        public bool IsPlaying { get; private set; }

        // Shows the reveal for the given player, using their cached shop badge image.
        // onPanelFinished fires after the fade completes, or after the watchdog timeout if the lottie
        // never finishes.
        // Returns true only if the reveal actually started, i.e. the owner must wait on onPanelFinished.
        // False means there is nothing it can safely show for this player right now - the handler must
        // not hold anything behind a signal that will never fire.
        public bool Play(int userId, Action onPanelFinished)
        {
            Sprite badgeSprite = SpecialPlayerTagManager.GetBadgeSprite(userId);
            // Returns false before anything is touched, so a reveal that is already playing keeps
            // running and keeps its callback.
            if (badgeSprite == null || animationObj == null)
            {
                UnityLogger.Instance.LogWithFunctionName(
                    badgeSprite == null
                        ? $"Special Player Tag: no reveal for {userId} - no badge image cached for them yet"
                        : $"Special Player Tag: no reveal for {userId} - the panel object is not assigned on {name}",
                    nameof(Play), false);
                return false;
            }

            // Stop drops the previous callback without calling it, so an owner waiting on an
            // earlier reveal never hears back from it.
            Stop();
            IsPlaying = true;
            _isFinishing = false;
            _isFadeRequested = false;
            _onPanelFinished = onPanelFinished;

            if (joinStartDelay > 0f)
            {
                _startDelay = DOVirtual.DelayedCall(joinStartDelay, () =>
                {
                    _startDelay = null;
                    BeginReveal(badgeSprite, userId);
                }).SetTarget(this);
                return true;
            }

            BeginReveal(badgeSprite, userId);
            return true;
        }

        private void BeginReveal(Sprite badgeSprite, int userId)
        {
            animationObj.SetActive(true);
            if (boxBG != null)
            {
                boxBG.SetActive(true);
            }
            if (animCanvasGroup != null)
            {
                animCanvasGroup.alpha = 1f;
            }
            // The badge icon starts at scale zero and grows into its place once the lottie begins - a
            // single stagger rather than everything appearing on one frame. The name does the same one
            // step later: it starts lower than its resting place and rises up into it, so the text
            // appears to settle in after the badge does.
            if (iconImage != null)
            {
                iconImage.sprite = badgeSprite;
                iconImage.transform.localScale = Vector3.zero;
            }
            RectTransform nameRect = tagNameText == null ? null : tagNameText.rectTransform;
            if (nameRect != null && !_hasNameRestPosition)
            {
                _nameRestPosition = nameRect.anchoredPosition;
                _hasNameRestPosition = true;
            }
            Vector2 nameRestPosition = _nameRestPosition;
            if (nameRect != null)
            {
                tagNameText.text = SpecialPlayerTagManager.GetBadgeName(userId);
                nameRect.anchoredPosition = nameRestPosition - new Vector2(0f, nameRiseDistance);
            }

            LottiePlayer_Animation.Handle handle = lottie == null ? null : lottie.Play();
            if (handle == null)
            {
                // Without a lottie handle the panel fades out at once, so onPanelFinished still
                // fires.
                RequestFadeOut();
                return;
            }

            handle.OnStarted(() =>
            {
                _introSequence = DOTween.Sequence().SetTarget(this);
                _introSequence.AppendInterval(Mathf.Max(0f, iconScaleStartDelay));
                if (iconImage != null)
                {
                    _introSequence.Append(iconImage.transform.DOScale(Vector3.one, Mathf.Max(0.01f, iconScaleDuration))
                        .SetEase(Ease.OutBack));
                }
                if (nameRect != null)
                {
                    _introSequence.Append(nameRect.DOAnchorPos(nameRestPosition, Mathf.Max(0.01f, nameRiseDuration))
                        .SetEase(Ease.OutCubic));
                }
                // If the lottie finished during the stagger, the fade waits until this sequence
                // completes. If it finishes later, RequestFadeOut starts the fade itself.
                _introSequence.OnComplete(() =>
                {
                    if (_isFadeRequested)
                    {
                        StartFadeOut();
                    }
                });
            });
            handle.OnComplete(RequestFadeOut);
            handle.OnFail(RequestFadeOut);

            // The watchdog is killed along with the other tweens once the fade starts, so it
            // cannot trigger a second fade. The floor keeps it at 0.1s or more.
            _watchdog = DOVirtual.DelayedCall(Mathf.Max(0.1f, lottieTimeout), RequestFadeOut).SetTarget(this);
        }

        private void RequestFadeOut()
        {
            if (_isFadeRequested)
            {
                return;
            }
            _isFadeRequested = true;
            // While the icon and name are still animating, the fade is only flagged, and the
            // intro's OnComplete starts it. A killed or finished intro lets it start now.
            if (_introSequence != null && _introSequence.IsActive() && !_introSequence.IsComplete())
            {
                return;
            }
            StartFadeOut();
        }

        private void StartFadeOut()
        {
            if (_isFinishing)
            {
                return;
            }
            _isFinishing = true;
            // Killing the tweens stops the watchdog, and a killed intro cannot fire its completion
            // a second time.
            KillTweens();

            _fadeSequence = DOTween.Sequence().SetTarget(this).AppendInterval(Mathf.Max(0f, fadeDelay));
            if (animCanvasGroup != null)
            {
                _fadeSequence.Append(animCanvasGroup.DOFade(0f, Mathf.Max(0.01f, fadeDuration))
                    .SetEase(Ease.Linear));
            }
            _fadeSequence.AppendCallback(() =>
            {
                // The callback is cleared before it is invoked, so a reentrant Play or Stop from
                // inside it cannot run it again.
                Action onFinished = _onPanelFinished;
                _onPanelFinished = null;
                HidePanel();
                IsPlaying = false;
                onFinished?.Invoke();
            });
        }

        public void Stop()
        {
            KillTweens();
            // Stop drops the callback without invoking it, unlike a normal fade, which invokes it.
            _onPanelFinished = null;
            _isFinishing = false;
            _isFadeRequested = false;
            IsPlaying = false;
            HidePanel();
        }

        private void HidePanel()
        {
            if (boxBG != null)
            {
                boxBG.SetActive(false);
            }
            if (animationObj != null)
            {
                animationObj.SetActive(false);
            }
            if (lottie != null)
            {
                lottie.Stop();
            }
        }

        private void KillTweens()
        {
            if (_startDelay != null)
            {
                _startDelay.Kill();
                _startDelay = null;
            }
            if (_introSequence != null)
            {
                _introSequence.Kill();
                _introSequence = null;
            }
            if (_fadeSequence != null)
            {
                _fadeSequence.Kill();
                _fadeSequence = null;
            }
            if (_watchdog != null)
            {
                _watchdog.Kill();
                _watchdog = null;
            }
        }

        /// <summary>
        /// Disabling cancels the reveal silently; onPanelFinished is not called.
        /// </summary>
        private void OnDisable()
        {
            Stop();
        }

        private void OnDestroy()
        {
            KillTweens();
            DOTween.Kill(this);
        }
    }
}
