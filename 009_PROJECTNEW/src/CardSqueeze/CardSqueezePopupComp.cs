/*
 * Slides a popup panel in from below and back out with DOTween, sets its title text, and manages a
 * header hint and an automatic card-reveal sequence. Show stores the hide callback, rewires the
 * close button, decides whether the hint stays, then tweens mainHolder up to y = -4 before fading
 * in the open button and invoking the visible callback. The open button's event starts a coroutine
 * that blocks dragging, waits for the drag component to report the reveal, holds, then calls the
 * stored hide callback. Hide stops that sequence, re-enables dragging and slides the panel back
 * out.
 */
using System;
using System.Collections;
using DG.Tweening;
using SyteNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using _PROJECT_NEW.Scripts.UI_Components;

namespace CardSqueeze
{
    public class CardSqueezePopupComp : MonoBehaviour
    {
        [SerializeField] private RectTransform mainHolder;
        [SerializeField] private RawImage outputRawImage;
        [SerializeField] private Image headerBGImage;
        [SerializeField] private Button closeButton;
        [SerializeField] private TextMeshProUGUI titleText;
        [SerializeField] private TextAsset gestureLottie;
        [SerializeField, Range(0.1f, 2f)] private float bringInDuration = 0.5f;
        [SerializeField, Range(0f, 2f)] private float bringOutDuration = 0.15f;

        [Header("Header Hint")]
        [Tooltip("Show the drag hint every time, ignoring hintDisplayMaxCounter and the player's seen count. For the prefab and play mode testing, where there are no user prefs to read.")]
        [SerializeField] private bool ignoreHintDisplayConfig = true;

        [Header("Auto Card Squeeze")]
        [SerializeField] private CardSqueezeOpenBtnComp openBtnComp;
        [SerializeField] private UICardDrag3D cardDragComp;
        [Tooltip("How long the stack takes to fan itself fully open after Open is pressed.")]
        [SerializeField, Range(0.1f, 3f)] private float autoSqueezeDuration = 0.7f;
        [Tooltip("How long the fanned cards stay on screen once the reveal has finished, before the popup closes itself.")]
        [SerializeField, Range(0f, 5f)] private float autoSqueezeHoldDuration = 1f;
        [SerializeField] private Ease autoSqueezeEase = Ease.InOutSine;

        /// <summary>
        /// Static, so every popup instance shares one limiter; the lambdas point it at
        /// cardSqueezeHintDisplayCount, and the cap comes through a null-conditional chain, so a
        /// missing config yields null.
        /// </summary>
        private static readonly ShowCountLimiter hintDisplayLimiter = new ShowCountLimiter(
            static p => p.cardSqueezeHintDisplayCount,
            static (p, v) => p.cardSqueezeHintDisplayCount = v,
            static () => TableDataManager.AppStaticConfig?.CardSqueezeConfig?.HintDisplayMaxCounter
        );

        private Action onHideCallback;
        /// <summary>
        /// Non-null only while an auto reveal runs, and serves as the guard against starting a
        /// second one.
        /// </summary>
        private Coroutine autoSqueezeRoutine;

        public Transform MainHolderTransfomr => mainHolder.transform;
        public RawImage OutputRawImage => outputRawImage;

        /// <summary>
        /// Subscribing here and unsubscribing in OnDestroy ties the handler to this object's
        /// lifetime.
        /// </summary>
        private void Awake()
        {
            if (openBtnComp != null)
            {
                openBtnComp.OnAutoCardSqueezeAnimation += HandleAutoCardSqueezeAnimation;
            }
        }

        private void OnDestroy()
        {
            closeButton.onClick.RemoveAllListeners();
            if (openBtnComp != null)
            {
                openBtnComp.OnAutoCardSqueezeAnimation -= HandleAutoCardSqueezeAnimation;
            }
            StopAutoSqueeze();
            onHideCallback = null;
        }

        public void Show(Action onVisibleCallback, Action onHideCallback, int cardsCount)
        {
            this.onHideCallback = onHideCallback;

            LanguageModule.ClearFromLanguageMap(titleText);
            LanguageModule.Translate(titleText,AppStringKey.CardSqueeze_HintMessage, FontStyleKey.TEXT_PRIMARY_DYNAMIC, false, cardsCount);
            
            // The lambda captures the parameter, not the field, so the close button keeps calling
            // the callback passed to this Show call. Earlier listeners are removed first, so
            // only the latest Show's callback runs.
            closeButton.onClick.RemoveAllListeners();
            closeButton.onClick.AddListener(() => onHideCallback?.Invoke());

            // The hint is only ever deactivated in this class, so once hidden it stays hidden on
            // later Show calls of the same instance.
            if (!ShouldShowHeaderHint())
            {
                HideHeaderHint();
            }

            if (openBtnComp != null)
            {
                openBtnComp.PrepareForShow();
            }

            // Forces layout first so rect.height is current before the off-screen start is
            // computed.
            Canvas.ForceUpdateCanvases();

            // Places the panel one full height below its resting y of -4, e.g. height 600 starts
            // at -604.
            var startPosY = -4f - mainHolder.rect.height;
            mainHolder.anchoredPosition = new Vector2(mainHolder.anchoredPosition.x, startPosY);
            mainHolder.DOAnchorPosY(-4f, bringInDuration).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                if (openBtnComp != null)
                {
                    openBtnComp.FadeIn();
                }

                onVisibleCallback?.Invoke();
            });
        }

        public void Hide(Action onHiddenCallback)
        {
            StopAutoSqueeze();

            // Kills any bring-in tween still running so it does not fight the slide-out.
            mainHolder.DOKill();
            Canvas.ForceUpdateCanvases();

            // Same off-screen position that Show starts from, so the panel leaves the way it came.
            var endPosY = -4f - mainHolder.rect.height;
            mainHolder.DOAnchorPosY(endPosY, bringOutDuration).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                onHiddenCallback?.Invoke();
            });
        }

        public void OnDrag()
        {
            HideHeaderHint();
        }

        private bool ShouldShowHeaderHint()
        {
            // Short-circuits: with the flag set, the limiter is not consulted and no show is
            // counted.
            return ignoreHintDisplayConfig || hintDisplayLimiter.TryConsumeShow();
        }

        private void HideHeaderHint()
        {
            headerBGImage.gameObject.SetActive(false);
        }

        private void HandleAutoCardSqueezeAnimation()
        {
            // Repeated presses while a reveal is running are ignored.
            if (autoSqueezeRoutine != null)
            {
                return;
            }

            HideHeaderHint();

            if (cardDragComp != null)
            {
                // Blocks manual dragging while the cards animate; StopAutoSqueeze turns it back
                // on.
                cardDragComp.IgnoreDrag = true;
            }

            autoSqueezeRoutine = StartCoroutine(AutoCardSqueezeRoutine());
        }

        private IEnumerator AutoCardSqueezeRoutine()
        {
            // The completion callback sets this captured local, and the loop below polls it once
            // per frame.
            var revealed = false;
            if (cardDragComp != null)
            {
                cardDragComp.PlayAutoSqueeze(autoSqueezeDuration, autoSqueezeEase, () => revealed = true);
            }
            else
            {
                // Without a drag component there is nothing to animate, so it goes straight to the
                // hold.
                revealed = true;
            }

            while (!revealed)
            {
                yield return null;
            }

            yield return new WaitForSeconds(autoSqueezeHoldDuration);

            // Cleared before the callback, so if the callback ends up calling Hide,
            // StopAutoSqueeze does not stop the coroutine that is still executing.
            autoSqueezeRoutine = null;
            onHideCallback?.Invoke();
        }

        /// <summary>
        /// Does nothing when no routine is running, but still cancels any squeeze on the drag
        /// component and re-enables dragging.
        /// </summary>
        private void StopAutoSqueeze()
        {
            if (autoSqueezeRoutine != null)
            {
                StopCoroutine(autoSqueezeRoutine);
                autoSqueezeRoutine = null;
            }

            if (cardDragComp != null)
            {
                cardDragComp.CancelAutoSqueeze();
                cardDragComp.IgnoreDrag = false;
            }
        }
    }
}
