/*
 * Runs a drag-to-reveal animation for one board card. The back card slides left while the front
 * card slides in from the left, driven by horizontal dragging on the leftEdge button.
 * InitializeBoardCardSqueeze sets the sprites, places the panel below a board row and resets the
 * cards. A press records the pointer position, and each drag maps the distance from it to a
 * progress from 0 to 1. Once the front card has covered the completion threshold of its path,
 * tweens finish the reveal, raise OnSqueezeCommitted and hide the panel after a delay. Releasing
 * earlier tweens both cards back to their start.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CardSqueeze
{
    public class BoardCardSqueezeComp : MonoBehaviour
    {
        [SerializeField] private RectTransform backCard;
        [SerializeField] private Image backCardImage;
        [SerializeField] private RectTransform frontCard;
        [SerializeField] private Image frontCardShadow;
        [SerializeField] private Image frontCardImage;
        [SerializeField] private RectTransform shadow;
        [SerializeField] private Image shadowImage;
        [SerializeField] private Button leftEdge;

        [Header("Placement")]
        [SerializeField, Range(0.2f, 1f)] private float panelScale = 0.5f;
        [SerializeField] private float gapBelowBoardRow = 24f;

        private Canvas _canvas;
        private bool   _isLeftEdgeHeld;
        private Vector2 _leftEdgePressPos;
        private const float DragSensitivity  = 1.0f;
        private const float BackCardStartX   = -2f;
        private const float BackCardEndX     = -615f;
        private const float FrontCardStartX  = -615f;
        private const float FrontCardEndX    = 5f;
        /// <summary>
        /// The back card covers 613 units (from -2 to -615) over the same progress, so the two
        /// cards slide nearly in step.
        /// </summary>
        private const float RevealTravelUnits = FrontCardEndX - FrontCardStartX; // 620
        private const float CardHeight = 900f;
        private float _boardRowBottomWorldY;
        private const float ShadowRevealScaleX = 0.95f;
        private const float FrontShadowFadeInFraction = 0.15f;
        private const float FrontShadowMaxAlpha = 0.5450981f;
        /// <summary>
        /// The reveal completes once the front card has covered 55% of its 620-unit path. The
        /// shadow width also reaches its full value exactly at this fraction.
        /// </summary>
        private const float FrontRevealCompleteThreshold = 0.55f;
        private const float AutoCompleteDuration = 0.4f;
        private const float CancelReturnDuration = 0.35f;
        private const float HideDelayAfterComplete = 3f;
        private bool     _revealCompleted;
        private Tween    _hideTween;

        public event System.Action OnSqueezeCommitted;

        private void Awake()
        {
            RegisterLeftEdgeDragEvents();
        }

        /// <summary>
        /// Caches the root canvas above this object. If none is found the field stays null, so the
        /// lookup is retried on the next call.
        /// </summary>
        private Canvas GetCanvas()
        {
            if (_canvas == null)
            {
                var c = GetComponentInParent<Canvas>();
                _canvas = c != null ? c.rootCanvas : null;
            }
            return _canvas;
        }

        /// <summary>
        /// Stores the row bottom before ApplyPlacement reads it. The front image and its shadow get
        /// the same sprite, so the shadow follows the card's outline.
        /// </summary>
        public void InitializeBoardCardSqueeze(string cardId, float boardRowBottomWorldY)
        {
            _boardRowBottomWorldY = boardRowBottomWorldY;
            leftEdge.gameObject.SetActive(true);
            frontCardImage.sprite = ThemeComponent.GetCurrentThemeCardFrontSprite(cardId);
            frontCardShadow.sprite = ThemeComponent.GetCurrentThemeCardFrontSprite(cardId);
            backCardImage.sprite  = ThemeComponent.CurrentThemeCardBackSprite;
            ApplyPlacement();
            InitializeLeftDrag();
        }

        /// <summary>
        /// Example: with panelScale 0.5, scaledHeight is 900 × 0.5 × 0.5 = 225. The panel's
        /// anchored Y becomes the row bottom minus 24 minus 225, half a scaled card height plus the
        /// gap below the row.
        /// </summary>
        private void ApplyPlacement()
        {
            var self = (RectTransform)transform;
            self.localScale = new Vector3(panelScale, panelScale, 1f);

            float scaledHeight = CardHeight * 0.5f * panelScale;
            var parentRT = (RectTransform)transform.parent;
            // bottom edge expressed in the parent's coordinate space, relative to its center
            float boardRowBottomY = parentRT.InverseTransformPoint(new Vector3(0f, _boardRowBottomWorldY, 0f)).y
                                  - parentRT.rect.center.y;
            self.anchoredPosition = new Vector2(0f, boardRowBottomY - gapBelowBoardRow - scaledHeight);
        }

        /// <summary>
        /// Kills any pending hide first, so a reveal restarted within the hide delay is not hidden
        /// by the earlier completion.
        /// </summary>
        private void InitializeLeftDrag()
        {
            _hideTween?.Kill();
            _revealCompleted = false;
            backCard.anchoredPosition  = new Vector2(BackCardStartX, 0f);
            backCard.gameObject.SetActive(true);
            frontCard.anchoredPosition = new Vector2(FrontCardStartX, 0f);
            frontCard.gameObject.SetActive(true);
            frontCardShadow.color      = new Color(0f, 0f, 0f, 0f);
            shadow.localScale          = new Vector3(0f, 1f, 1f);
            shadow.gameObject.SetActive(false);
            shadowImage.color          = new Color(1f, 1f, 1f, 1f);
            SetFrontShadowAlpha(0f);
        }

        /// <summary>
        /// Uses an EventTrigger on the leftEdge object, so only presses on that edge drive the
        /// squeeze.
        /// </summary>
        private void RegisterLeftEdgeDragEvents()
        {
            if (leftEdge == null) { return; }
            var trigger = leftEdge.gameObject.GetComponent<EventTrigger>();
            if (trigger == null)
            {
                trigger = leftEdge.gameObject.AddComponent<EventTrigger>();
            }
            // Clearing first ensures each callback is registered exactly once, even if the
            // component already carried entries.
            trigger.triggers.Clear();
            AddTrigger(trigger, EventTriggerType.PointerDown, OnLeftEdgePointerDown);
            AddTrigger(trigger, EventTriggerType.Drag,         OnLeftEdgeDrag);
            AddTrigger(trigger, EventTriggerType.PointerUp,    OnLeftEdgePointerUp);
        }

        private static void AddTrigger(EventTrigger trigger, EventTriggerType type,
            System.Action<PointerEventData> callback)
        {
            var entry = new EventTrigger.Entry { eventID = type };
            // Pointer-down, drag and pointer-up events deliver PointerEventData, so the cast from
            // BaseEventData holds for the three types registered here.
            entry.callback.AddListener(data => callback((PointerEventData)data));
            trigger.triggers.Add(entry);
        }

        /// <summary>
        /// Each press resets both cards to their start, so progress is always measured from the
        /// start layout.
        /// </summary>
        private void OnLeftEdgePointerDown(PointerEventData eventData)
        {
            _isLeftEdgeHeld = true;
            _leftEdgePressPos = eventData.position;
            InitializeLeftDrag();
            Debug.Log($"[BoardSqueeze] Left edge PRESSED at {eventData.position}");
        }

        /// <summary>
        /// Progress is absolute from the press point, not accumulated per frame. Example: at a
        /// panel-to-canvas scale of 0.5, travelPx is 310. A 170.5-unit drag gives progress 0.55 and
        /// front X -274, which is exactly the completion threshold.
        /// </summary>
        private void OnLeftEdgeDrag(PointerEventData eventData)
        {
            if (!_isLeftEdgeHeld || _revealCompleted) { return; }
            var canvas = GetCanvas();
            float uiScale = canvas != null ? canvas.scaleFactor : 1f;
            // Dividing by scaleFactor converts screen pixels into canvas units, matching the units
            // of travelPx.
            float deltaX = (eventData.position.x - _leftEdgePressPos.x) / uiScale;
            float travelPx = RevealTravelUnits * GetPanelToCanvasScale();
            // The clamp makes a leftward drag yield 0 and an overshoot yield 1.
            float deltaProgress = Mathf.Clamp01(deltaX * DragSensitivity / travelPx);
            MoveCardsForProgress(deltaProgress);
            if (GetFrontRevealFraction() >= FrontRevealCompleteThreshold)
            {
                CompleteCardReveal();
            }
        }

        /// <summary>
        /// Returns the panel's world scale relative to the root canvas, which converts panel units
        /// to canvas units. If the canvas is missing or its scale is zero, negative or NaN, it
        /// falls back to panelScale.
        /// </summary>
        private float GetPanelToCanvasScale()
        {
            var canvas = GetCanvas();
            float canvasScale = canvas != null ? canvas.transform.lossyScale.x : 0f;
            if (!(canvasScale > 0f))
            {
                return panelScale;
            }
            return transform.lossyScale.x / canvasScale;
        }

        private float GetFrontRevealFraction()
        {
            return Mathf.InverseLerp(FrontCardStartX, FrontCardEndX, frontCard.anchoredPosition.x);
        }

        /// <summary>
        /// Guarded so it runs once per reveal. Hiding leftEdge and clearing the held flag stop
        /// further drag and release handling.
        /// </summary>
        private void CompleteCardReveal()
        {
            if (_revealCompleted) { return; }
            _revealCompleted = true;
            _isLeftEdgeHeld = false;
            leftEdge.gameObject.SetActive(false);
            // DOKill(false) stops running tweens where they are, so the finishing tweens start
            // from the dragged positions.
            backCard.DOKill(false);
            frontCard.DOKill(false);
            backCard.DOAnchorPos(new Vector2(BackCardEndX, 0f), AutoCompleteDuration)
                    .SetEase(Ease.InOutCirc);
            frontCard.DOAnchorPos(new Vector2(FrontCardEndX, 0f), AutoCompleteDuration)
                     .SetEase(Ease.InOutCirc)
                     .OnComplete(() => OnSqueezeCommitted?.Invoke());
            shadow.DOKill(false);
            shadowImage.DOKill(false);
            shadowImage.DOFade(0f, AutoCompleteDuration).SetEase(Ease.InSine);
            shadow.DOScaleX(0f, 0.3f).SetEase(Ease.InQuart);
            _hideTween?.Kill();
            // The delayed hide ignores Time.timeScale. It is stored so InitializeLeftDrag or
            // HidePanel can cancel it.
            _hideTween = DOVirtual.DelayedCall(HideDelayAfterComplete,
                () => HidePanel(), true);
        }

        /// <summary>
        /// Clears both flags so the next initialization starts from a neutral state, then
        /// deactivates the whole panel.
        /// </summary>
        public void HidePanel()
        {
            KillRevealTweens();
            _isLeftEdgeHeld = false;
            _revealCompleted = false;
            gameObject.SetActive(false);
        }

        private void KillRevealTweens()
        {
            _hideTween?.Kill();
            _hideTween = null;
            backCard.DOKill(false);
            frontCard.DOKill(false);
            shadow.DOKill(false);
            shadowImage.DOKill(false);
            // The null check mirrors SetFrontShadowAlpha, which also allows frontCardShadow to be
            // unassigned.
            if (frontCardShadow != null)
            {
                frontCardShadow.DOKill(false);
            }
        }

        /// <summary>
        /// Stops every tween that targets this panel's parts before they are destroyed.
        /// </summary>
        private void OnDestroy()
        {
            KillRevealTweens();
        }

        /// <summary>
        /// Example: at progress 0.3, shadowProgress is 0.3 / 0.55 ≈ 0.545, giving a shadow X scale
        /// of about 0.52. The front shadow alpha is already at its maximum, because it saturates at
        /// progress 0.15.
        /// </summary>
        private void MoveCardsForProgress(float progress)
        {
            float backX  = Mathf.Lerp(BackCardStartX, BackCardEndX, progress);
            float frontX = Mathf.Lerp(FrontCardStartX, FrontCardEndX, progress);
            backCard.anchoredPosition  = new Vector2(backX, 0f);
            frontCard.anchoredPosition = new Vector2(frontX, 0f);
            float shadowProgress = Mathf.Clamp01(progress / FrontRevealCompleteThreshold);
            shadow.localScale = new Vector3(shadowProgress * ShadowRevealScaleX, 1f, 1f);
            SetFrontShadowAlpha(Mathf.Clamp01(progress / FrontShadowFadeInFraction) * FrontShadowMaxAlpha);
        }

        /// <summary>
        /// Only the alpha channel changes, so the shadow's RGB is kept.
        /// </summary>
        private void SetFrontShadowAlpha(float alpha)
        {
            if (frontCardShadow == null) { return; }
            Color color = frontCardShadow.color;
            color.a = alpha;
            frontCardShadow.color = color;
        }

        /// <summary>
        /// Releases without a prior press on the edge are ignored. A release after completion
        /// leaves the finishing tweens running.
        /// </summary>
        private void OnLeftEdgePointerUp(PointerEventData eventData)
        {
            if (!_isLeftEdgeHeld) { return; }
            _isLeftEdgeHeld = false;
            if (!_revealCompleted)
            {
                CancelCardReveal();
            }
        }

        /// <summary>
        /// Eases both cards back to their start and shrinks the shadow. The front shadow alpha is
        /// left as the drag last set it.
        /// </summary>
        private void CancelCardReveal()
        {
            backCard.DOKill(false);
            frontCard.DOKill(false);
            shadow.DOKill(false);
            backCard.DOAnchorPos(new Vector2(BackCardStartX, 0f), CancelReturnDuration)
                    .SetEase(Ease.OutCubic);
            frontCard.DOAnchorPos(new Vector2(FrontCardStartX, 0f), CancelReturnDuration)
                     .SetEase(Ease.OutCubic);
            shadow.DOScaleX(0f, CancelReturnDuration).SetEase(Ease.OutCubic);
        }
        /// <summary>
        /// A fixed, input-free timeline. The first 1.2 seconds slide both cards partway; the second
        /// phase starts at 1.3 seconds and completes the swap in 0.8 seconds.
        /// </summary>
        public void PlayCardSqueeze()
        {
            backCard.anchoredPosition = new Vector2(3.4f, 0f);
            backCard.gameObject.SetActive(true);
            frontCard.anchoredPosition = new Vector2(FrontCardStartX, 0f);
            frontCard.gameObject.SetActive(true);
            shadow.localScale = new Vector3(0f, 1f, 1f);
            shadow.gameObject.SetActive(true);
            shadowImage.color = new Color(1f, 1f, 1f, 1f);

            backCard.DOAnchorPos(new Vector2(-60f, 0f), 1.2f).SetEase(Ease.InOutSine);
            frontCard.DOAnchorPos(new Vector2(-550f, 0f), 1.2f).SetEase(Ease.InOutSine);
            shadow.DOScaleX(0.30f, 1.1f).SetDelay(0.1f);
            backCard.DOAnchorPos(new Vector2(BackCardEndX, 0f), 0.8f).SetEase(Ease.InOutCirc).SetDelay(1.3f);
            frontCard.DOAnchorPos(new Vector2(3.4f, 0f), 0.8f).SetEase(Ease.InOutCirc).SetDelay(1.3f);
            // When the shadow reaches full width, it fades out and collapses.
            shadow.DOScaleX(ShadowRevealScaleX, AutoCompleteDuration).SetEase(Ease.InOutCirc).SetDelay(1.3f).OnComplete(() =>
            {
                shadowImage.DOFade(0f, 0.3f).SetEase(Ease.InSine);
                shadow.DOScaleX(0f, 0.2f).SetEase(Ease.InQuart);
            });
        }
    }
}
