/*
 * Turns vertical pointer drags into a bend angle kept between maxBend and minBend, and reports
 * each new angle through the base class's onDragging event. Drag start and release raise
 * onDragStart and onCardUp. The angle persists in value. Each drag measures the pointer's offset
 * from where it began and adds that to the angle held at that moment, so a drag resumes from the
 * current bend, including one left by an interrupted tween. IgnoreDrag silences all three drag
 * handlers.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CardSqueeze
{
    // A vertical drag bends the card between minBend and maxBend.
    public class UICardDrag3D : CardDragComp
    {
        [Tooltip("Bend angle at rest, and the near end of the drag. The stack is flat and fully folded here.")]
        [SerializeField] private float minBend;

        [Tooltip("Bend angle at a full squeeze, and the far end of the drag. Negative bends the near edge up, towards the player. CardSqueeze3DMeshComp needs the same value in maxBendValue - that is what it divides by to turn this angle into squeeze progress, so the two disagreeing would leave the cards short of their fanned poses or already there before the drag ends.")]
        [SerializeField] private float maxBend = -29f;
        [SerializeField] private float sensitivity;

        /// <summary>
        /// Current bend. Only HandleDrag and the auto-squeeze tween write it, and ResetComp leaves
        /// it as it is.
        /// </summary>
        private float value;
        private float startValue;
        private Vector2 startPointerPos;
        private Tween autoSqueezeTween;

        public bool IgnoreDrag { get; set; }

        public override void ResetComp()
        {
            CancelAutoSqueeze();
        }

        public override void ToggleIsInFocus(bool focus)
        {

        }

        private void OnDestroy()
        {
            CancelAutoSqueeze();
        }

        // Tweens the bend to maxBend, reporting each step through onDragging as a drag does.
        // Starting a drag cancels it.
        public void PlayAutoSqueeze(float duration, Ease ease, System.Action onComplete)
        {
            CancelAutoSqueeze();

            // Kill in CancelAutoSqueeze stops the tween without running its OnComplete, so
            // onComplete runs only when the tween actually reaches maxBend.
            autoSqueezeTween = DOTween.To(() => value, v =>
            {
                value = v;
                onDragging?.Invoke(v);
            }, maxBend, duration).SetEase(ease).OnComplete(() =>
            {
                autoSqueezeTween = null;
                onComplete?.Invoke();
            });
        }

        public void CancelAutoSqueeze()
        {
            if (autoSqueezeTween == null) return;

            autoSqueezeTween.Kill();
            autoSqueezeTween = null;
        }

        protected override void HandleBeginDrag(PointerEventData eventData)
        {
            if (IgnoreDrag) return;

            CancelAutoSqueeze();

            onDragStart?.Invoke();
            startPointerPos = eventData.position;
            startValue = value;
        }

        protected override void HandleDrag(PointerEventData eventData)
        {
            if (IgnoreDrag) return;

            float deltaY = eventData.position.y - startPointerPos.y;
            // Upward pointer motion lowers the bend. With sensitivity 0.1 and startValue 0, a
            // 100-pixel rise gives delta -10; a 400-pixel rise gives -40, which the clamp below
            // holds at a maxBend of -29.
            float delta = deltaY * -1 * sensitivity;

            // Clamp takes maxBend as its lower bound, so this needs maxBend to be no greater than
            // minBend.
            value = Mathf.Clamp(startValue + delta, maxBend, minBend);

            onDragging?.Invoke(value);
        }

        protected override void HandleEndDrag(PointerEventData eventData)
        {
            // If IgnoreDrag turns true partway through a drag, onCardUp is skipped for that drag.
            if (IgnoreDrag) return;

            onCardUp?.Invoke();
        }
    }
}
