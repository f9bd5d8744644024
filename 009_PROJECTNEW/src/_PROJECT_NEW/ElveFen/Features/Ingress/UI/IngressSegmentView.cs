/*
 * A hoverable segment of the ingress bar. It reports pointer enter and exit to the bar controller
 * with itself as sender, holds the bound IngressSegment and its popup, and fades a caption in or
 * out. Bind shows the segment with the caption hidden. HideSegment clears Data and deactivates it,
 * and the controller opens no popup for a segment without Data.
 */
using System;
using _PROJECT_NEW.ElveFen.Features.Ingress.Data;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace _PROJECT_NEW.ElveFen.Features.Ingress.UI
{
    public sealed class IngressSegmentView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private const float CaptionFadeSeconds = 0.12f;

        [SerializeField] private string segmentId;
        [SerializeField] private TMP_Text caption;
        [SerializeField] private CanvasGroup captionGroup;
        [SerializeField] private IngressPopupView popup;

        public string SegmentId => segmentId;
        public IngressPopupView Popup => popup;

        /// <summary>
        /// The popup is placed above this rect's top edge.
        /// </summary>
        public RectTransform Anchor => (RectTransform)transform;

        public IngressSegment Data { get; private set; }
        private Tween _captionFade;

        public event Action<IngressSegmentView, bool> PointerOverChanged;

        public void Bind(IngressSegment data)
        {
            Data = data;
            gameObject.SetActive(true);
            SetCaptionVisible(false, instant: true);
        }

        public void SetCaptionVisible(bool visible, bool instant = false)
        {
            if (captionGroup == null) return;
            // Any running fade is killed first so an older tween cannot override this request.
            _captionFade?.Kill();
            if (instant)
            {
                captionGroup.alpha = visible ? 1f : 0f;
                _captionFade = null;
            }
            else
            {
                _captionFade = captionGroup.DOFade(visible ? 1f : 0f, CaptionFadeSeconds).SetLink(gameObject);
            }
        }

        public void HideSegment()
        {
            Data = null;
            SetCaptionVisible(false, instant: true);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Disabling kills the tween and zeroes alpha, so a re-enabled segment starts with its
        /// caption hidden.
        /// </summary>
        private void OnDisable()
        {
            _captionFade?.Kill();
            _captionFade = null;
            if (captionGroup != null) captionGroup.alpha = 0f;
        }

        public void OnPointerEnter(PointerEventData eventData) => PointerOverChanged?.Invoke(this, true);
        public void OnPointerExit(PointerEventData eventData) => PointerOverChanged?.Invoke(this, false);
    }
}
