/*
 * Moves a pair of UI rects vertically as the pointer drags and raises the events that the squeeze
 * config subscribes to. Drag start records the first rect's y. Each drag step moves both rects by
 * the scale-corrected delta and measures how far the first rect has risen from that start. Rising
 * past 8% of the canvas height fires the in-between event once, and dropping back to 95% of that
 * height fires the outside event, so the two events alternate. Drag and end-drag do nothing while
 * focus is off, but begin-drag runs regardless.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CardSqueeze
{
    public class UICardDrag2D : CardDragComp
    {
        private const float triggerPercent = 0.08f;
        [SerializeField] private RectTransform[] rectTransform;
        private bool isInFocus=false;
        private Canvas canvas;
        private bool inBetweenDragReach;
        private float startY;
        private void Awake()
        {
            canvas = GetComponentInParent<Canvas>();
        }
        protected override void HandleBeginDrag(PointerEventData eventData)
        {
            if (canvas == null)
                return;
            startY = rectTransform[0].anchoredPosition.y;
            onDragStart?.Invoke();
        }
        protected override void HandleDrag(PointerEventData eventData)
        {
            if (canvas == null || !isInFocus)
                return;
            // Dividing by the scale factor turns screen pixels into canvas units, and the clamp
            // limits each event to 120 units either way.
            var deltaY = eventData.delta.y / canvas.scaleFactor;
            deltaY = Mathf.Clamp(deltaY, -120f, 120f);
            var dragVector = new Vector2(0, deltaY);
            rectTransform[0].anchoredPosition += dragVector;
            rectTransform[1].anchoredPosition += dragVector;
            onDragging?.Invoke(deltaY);
            var triggerHeight =
                (canvas.transform as RectTransform).rect.height * triggerPercent;
            var dragHeight = rectTransform[0].anchoredPosition.y - startY;
            // Example: a canvas 1000 high gives a trigger of 80, and the state only flips back out
            // at 76 or below, so small movements near 80 do not toggle it.
            if (!inBetweenDragReach && dragHeight >= triggerHeight)
            {
                inBetweenDragReach = true;
                onInBetweenDragReach?.Invoke();
            }
            else if (inBetweenDragReach && dragHeight <= triggerHeight*0.95f)
            {
                inBetweenDragReach = false;
                onOutsideBetweenDragReach?.Invoke();
            }
        }
        protected override void HandleEndDrag(PointerEventData eventData)
        {
            if (!isInFocus)
                return;
            onCardUp?.Invoke();
        }
        public override void ToggleIsInFocus(bool focusValue)
        {
            isInFocus = focusValue;
        }
        public override void ResetComp()
        {
            inBetweenDragReach = false;
            onOutsideBetweenDragReach = null;
            onInBetweenDragReach = null;
            onDragging = null;
            onDragStart = null;
            onCardUp = null;
        }
    }
}
