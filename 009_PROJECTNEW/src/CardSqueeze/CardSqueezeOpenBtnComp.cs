using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CardSqueeze
{
    // Open button over the squeeze cards: fades in and out and reports taps.
    public class CardSqueezeOpenBtnComp : MonoBehaviour
    {
        [SerializeField] private UICardDrag3D cardDragComp;
        [SerializeField] private Button openBtn;
        [SerializeField] private CanvasGroup canvasGroup;


        [Tooltip("How long the button takes to fade in once the popup has finished sliding into place.")]
        [SerializeField, Range(0f, 1f)] private float fadeInDuration = 0.25f;

        [Tooltip("How long the button takes to fade away, whether it was pressed or made redundant by a drag.")]
        [SerializeField, Range(0f, 1f)] private float fadeOutDuration = 0.2f;

        // Raised on a tap, so the squeeze can be run without a drag.
        public event Action OnAutoCardSqueezeAnimation;

        private bool isFadedOut;

        private void Awake()
        {
            openBtn.onClick.AddListener(HandleOpenClicked);

            if (cardDragComp != null)
            {
                // Any drag start counts as taking over from the button, so it fades out for good
                // until the next PrepareForShow.
                cardDragComp.onDragStart += FadeOut;
            }
        }

        private void OnDestroy()
        {
            openBtn.onClick.RemoveAllListeners();

            if (cardDragComp != null)
            {
                cardDragComp.onDragStart -= FadeOut;
            }

            OnAutoCardSqueezeAnimation = null;

            if (canvasGroup != null)
            {
                canvasGroup.DOKill();
            }
        }

        private void HandleOpenClicked()
        {
            // Gone immediately, before the squeeze runs over the same space. FadeOut is idempotent.
            FadeOut();
            OnAutoCardSqueezeAnimation?.Invoke();
        }

        // Hides the button instantly and clears any fade a previous sequence left mid-flight,
        // so the new one always starts from a clean state.
        public void PrepareForShow()
        {
            // A fresh sequence has nothing to suppress yet.
            isFadedOut = false;

            openBtn.interactable = false;

            if (canvasGroup == null)
            {
                return;
            }

            canvasGroup.DOKill();
            canvasGroup.alpha = 0f;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

        public void FadeIn()
        {
            // A drag that has already started wins; the button stays hidden.
            if (isFadedOut)
            {
                return;
            }

            openBtn.interactable = true;

            if (canvasGroup == null)
            {
                return;
            }

            canvasGroup.DOKill();
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
            canvasGroup.DOFade(1f, fadeInDuration);
        }

        public void FadeOut()
        {
            if (isFadedOut)
            {
                return;
            }

            isFadedOut = true;

            if (canvasGroup != null)
            {
                // interactable off immediately, not left for DOTween to reach the end - a
                // mid-fade tap would otherwise still open the popup.
                canvasGroup.interactable = false;
                canvasGroup.blocksRaycasts = false;
                canvasGroup.DOFade(0f, fadeOutDuration);
            }

            // The button itself is disabled too, whether or not a canvas group is present.
            openBtn.interactable = false;
        }
    }
}
