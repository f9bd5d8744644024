/*
 * Shows and hides a card peek panel. Each show tears down the previous instance, finishing any
 * animated hide, then instantiates a config prefab and fills its sprites and background. In mesh
 * mode this is the 3D config under the root canvas, otherwise the 2D config under the holder. In
 * mesh mode the popup component on that config is shown, and unblocking and focus wait until it
 * reports visible. Hiding calls the caller's callback once. In mesh mode it plays the popup's hide
 * animation, kept in pending fields so a new show or destruction can finish it at once. The file
 * also declares the abstract config base, which tracks theme changes.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CardSqueeze
{
    public class CardSqueezeComp : MonoBehaviour
    {
        [SerializeField] private GameObject holderObject;
        [SerializeField] private GameObject toastHolderObject;
        [SerializeField] private CanvasGroup holderCG;
        [HeaderAttribute("Config")]
        [SerializeField] private bool useMeshCompToShow = true; // use the popup comp for card reveal
        [HeaderAttribute("UI 3D Cards Config")]
        [SerializeField] private CardSqueezeConfigComp root3DConfig;
        [HeaderAttribute("UI 2D Cards Config")]
        [SerializeField] private CardSqueezeConfigComp holdemConfig;
        public static Func<Sprite> GetCardBackSprite;
        public static Func<string, Sprite> GetCardFrontSprite;
        private int cardsCount;
        private Sprite currentTableBGSprite;
        private CardSqueezeConfigComp currentCardPeekConfig;
        private CardSqueezePopupComp currentCardSqueezePopupComp;
        private CardSqueezeConfigComp pendingHideConfig;
        private CardSqueezePopupComp pendingHidePopup;
        private Canvas mainCanvas;
        private Action onHideCallback;
        private Action onCardSqueezePopupVisible;
        private Coroutine _autoHideCoroutine;
        private bool isDestroying;

        public bool IsCardPanelVisible { get; private set; } = false;

        private void Awake()
        {
            mainCanvas = GetComponentInParent<Canvas>();
        }

        private void OnDestroy()
        {
            // Set before hiding so ToggleVisibility destroys the popup immediately instead of
            // starting a hide animation on an object being torn down.
            isDestroying = true;
            CancelAutoHide();
            onHideCallback = null;
            onCardSqueezePopupVisible = null;
            FinishPendingHideImmediately();
            HideCardSqueezeComp();
        }

        public void ShowCardSqueeze(string[] cardValues, bool isInFocus, Action onHideCallback, Sprite tableBGSPrite = null)
        {
            CancelAutoHide();
            // Kept for the popup's Show call in ToggleVisibility.
            cardsCount = cardValues.Length;
            IsCardPanelVisible = true;
            currentTableBGSprite = tableBGSPrite;
            this.onHideCallback = onHideCallback;
            // The pending hide is finished first, then the current config and popup are destroyed,
            // so no earlier instance survives the new show.
            FinishPendingHideImmediately();
            DisableCurrentConfig();
            DeleteCurrentPopupComp();
            currentCardPeekConfig = GetCardPeekConfig(cardValues.Length);
            // The popup component must sit on the same GameObject as the instantiated config;
            // otherwise the field is left null.
            currentCardPeekConfig.TryGetComponent(out currentCardSqueezePopupComp);
            // The base implementation resets the drag component and re-subscribes to theme events.
            currentCardPeekConfig.SetCardHideCallBack(() => HideCardSqueezeComp());
            currentCardPeekConfig.SetTableBackground(currentTableBGSprite);
            currentCardPeekConfig.UpdateCardSprite(cardValues);
            if (!useMeshCompToShow)
            {
                currentCardPeekConfig.UnBlock();
                currentCardPeekConfig.ToggleIsInFocus(isInFocus);
            }
            else
            {
                // Deferred until the popup reports it is visible. When not in focus, the config
                // gets true with reSetToFalse set rather than false.
                onCardSqueezePopupVisible = () =>
                {
                    currentCardPeekConfig.UnBlock();
                    if (isInFocus)
                    {
                        currentCardPeekConfig.ToggleIsInFocus(isInFocus);
                    }
                    else
                    {
                        currentCardPeekConfig.ToggleIsInFocus(true, true);
                    }
                };
            }
            ToggleVisibility();
        }

        public void ToggleIsInFocus(bool toggleValue)
        {
            if (currentCardPeekConfig == null || !IsCardPanelVisible)
            {
                return;
            }
            currentCardPeekConfig.ToggleIsInFocus(toggleValue);
        }

        /// <summary>
        /// Example: a totalDuration of 10 hides the panel after 5 seconds. The call is ignored
        /// while hidden, and calling again restarts the wait.
        /// </summary>
        public void StartAutoHideAfterHalfTimer(float totalDuration)
        {
            if (!IsCardPanelVisible) { return; }
            CancelAutoHide();
            _autoHideCoroutine = StartCoroutine(AutoHideAfterDelay(totalDuration / 2f));
        }

        private System.Collections.IEnumerator AutoHideAfterDelay(float delay)
        {
            yield return new WaitForSeconds(delay);
            // Cleared before hiding so CancelAutoHide inside HideCardSqueezeComp does not try to
            // stop this already-finishing coroutine.
            _autoHideCoroutine = null;
            if (IsCardPanelVisible)
            {
                HideCardSqueezeComp();
            }
        }

        private void CancelAutoHide()
        {
            if (_autoHideCoroutine == null) { return; }
            StopCoroutine(_autoHideCoroutine);
            _autoHideCoroutine = null;
        }

        /// <summary>
        /// The callback is invoked and cleared before anything else, so it fires at most once per
        /// show.
        /// </summary>
        public void HideCardSqueezeComp()
        {
            CancelAutoHide();
            onHideCallback?.Invoke();
            onHideCallback = null;
            onCardSqueezePopupVisible = null;
            IsCardPanelVisible = false;
            ToggleVisibility(false);
        }

        /// <summary>
        /// The count argument does not affect the choice; only useMeshCompToShow decides which
        /// prefab is instantiated and where.
        /// </summary>
        private CardSqueezeConfigComp GetCardPeekConfig(int count)
        {
            return useMeshCompToShow ?
                Instantiate(root3DConfig, mainCanvas.rootCanvas.transform) :
                Instantiate(holdemConfig, holderObject.transform);
        }

        private void DisableCurrentConfig()
        {
            if (currentCardPeekConfig == null) { return; }
            // Destroy takes effect later in the frame, so ResetState runs first while the config
            // is still live.
            currentCardPeekConfig.ResetState();
            Destroy(currentCardPeekConfig.gameObject);
            currentCardPeekConfig = null;
        }

        private void DeleteCurrentPopupComp()
        {
            if (currentCardSqueezePopupComp == null) { return; }
            Destroy(currentCardSqueezePopupComp.gameObject);
            currentCardSqueezePopupComp = null;
        }

        /// <summary>
        /// Completes an interrupted animated hide at once: kills the popup's holder tweens, resets
        /// the config and destroys the popup object.
        /// </summary>
        private void FinishPendingHideImmediately()
        {
            if (pendingHidePopup == null) { return; }

            pendingHidePopup.MainHolderTransfomr.DOKill();
            pendingHideConfig.ResetState();
            Destroy(pendingHidePopup.gameObject);
            pendingHideConfig = null;
            pendingHidePopup = null;
        }

        private void ToggleVisibility(bool visible = true)
        {
            if (visible)
            {
                holderObject.SetActive(visible);
                // The holder fades in over 0.25 seconds. Both the popup's visible and close
                // callbacks route back into this component.
                holderCG.DOFade(1f, 0.25f);
                holderCG.interactable = holderCG.blocksRaycasts = true;
                if (useMeshCompToShow)
                {
                    currentCardSqueezePopupComp.Show(
                        onCardSqueezePopupVisible,
                        () => HideCardSqueezeComp(),
                        cardsCount);
                }
            }
            else
            {
                holderCG.interactable = holderCG.blocksRaycasts = false;
                if (useMeshCompToShow && currentCardSqueezePopupComp != null)
                {
                    // The references are detached before the animation, so a following show cannot
                    // destroy this pair through DisableCurrentConfig or DeleteCurrentPopupComp.
                    // The pending fields let it be finished early instead.
                    CardSqueezeConfigComp configToClose = currentCardPeekConfig;
                    CardSqueezePopupComp popupToClose = currentCardSqueezePopupComp;
                    currentCardPeekConfig = null;
                    currentCardSqueezePopupComp = null;

                    if (isDestroying)
                    {
                        configToClose.ResetState();
                        Destroy(popupToClose.gameObject);
                        return;
                    }

                    pendingHideConfig = configToClose;
                    pendingHidePopup = popupToClose;
                    popupToClose.Hide(() =>
                    {
                        // The holder is made transparent and inactive only after the popup's hide
                        // animation has finished.
                        holderCG.alpha = 0f;
                        holderObject.SetActive(visible);
                        configToClose.ResetState();
                        Destroy(popupToClose.gameObject);
                        // The pending fields are cleared only if they still point at this popup,
                        // so a later hide's pending pair is not lost.
                        if (pendingHidePopup == popupToClose)
                        {
                            pendingHideConfig = null;
                            pendingHidePopup = null;
                        }
                    });
                }
                else
                {
                    // Without the popup, hiding is immediate and destroys the config directly.
                    holderCG.alpha = 0f;
                    DisableCurrentConfig();
                    DeleteCurrentPopupComp();
                    holderObject.SetActive(visible);
                }
            }
        }
    }

    /// <summary>
    /// Base for peek configs. It handles drag reset, focus forwarding and theme subscriptions;
    /// subclasses supply sprites, unblocking and state reset.
    /// </summary>
    public abstract class CardSqueezeConfigComp : MonoBehaviour
    {
        [SerializeField] protected CardDragComp cardDragComp;

        public abstract void UpdateCardSprite(string[] cardValues);
        public abstract void UnBlock();
        public abstract void ResetState();

        protected abstract void OnCardBackThemeUpdated();
        protected abstract void OnCardFrontThemeUpdated();

        public virtual void SetCardHideCallBack(Action onHideCallback)
        {
            cardDragComp.ResetComp();
            SubscribeTheme();
        }

        /// <summary>
        /// Unsubscribing stops the static theme events from calling into a destroyed config.
        /// </summary>
        protected virtual void OnDestroy()
        {
            UnsubscribeTheme();
        }

        /// <summary>
        /// Unsubscribing first keeps handlers from being added twice when SetCardHideCallBack runs
        /// again on the same config.
        /// </summary>
        private void SubscribeTheme()
        {
            UnsubscribeTheme();
            ThemeComponent.OnCardBackThemeUpdate += OnCardBackThemeUpdated;
            ThemeComponent.OnCardFrontThemeUpdate += OnCardFrontThemeUpdated;
            ThemeComponent.OnTableThemeUpdate += OnTableThemeUpdated;
        }

        private void UnsubscribeTheme()
        {
            ThemeComponent.OnCardBackThemeUpdate -= OnCardBackThemeUpdated;
            ThemeComponent.OnCardFrontThemeUpdate -= OnCardFrontThemeUpdated;
            ThemeComponent.OnTableThemeUpdate -= OnTableThemeUpdated;
        }

        public virtual void SetTableBackground(Sprite tableSprite) { }
        /// <summary>
        /// Table theme changes are re-applied through SetTableBackground, which does nothing unless
        /// a subclass overrides it.
        /// </summary>
        protected virtual void OnTableThemeUpdated(Sprite tableSprite) { SetTableBackground(tableSprite); }

        /// <summary>
        /// The base forwards only focusValue; reSetToFalse is available to overrides.
        /// </summary>
        public virtual void ToggleIsInFocus(bool focusValue, bool reSetToFalse = false)
        {
            cardDragComp.ToggleIsInFocus(focusValue);
        }
    }
}
