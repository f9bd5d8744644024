/*
 * Bends a card corner as its front piece is dragged and places a fold mesh and a gradient between
 * the card's pivot and the front. Awake and focus-on move the parent to a fixed anchored position
 * and then snapshot the start poses. Once unblocked, each LateUpdate pins the card at
 * currentStartPosition, reads the angle of the front, and derives the front, fold and gradient
 * rotations from it. The drag thresholds tween currentStartPosition sideways and back, and
 * ResetCard snaps the position and the front back to the snapshot.
 */
using DG.Tweening;
using UnityEngine;

namespace CardSqueeze
{
    public class UICardSqueeze2DCoreLogic : MonoBehaviour
    {
        private const float shiftMove = -120f;
        private const float onScreenAnchorPosX = -159;
        private const float onScreenAnchorPosY = -269;
        [SerializeField] private Transform frontTransform;
        [SerializeField] private Transform mashTransform;
        [SerializeField] private Transform gradientOuterTransform;
        private bool isInFocus=false;
        private bool positionCorrected;
        private Vector3 myPosition;
        private Vector3 frontStartPosition;
        private Vector3 frontStartRotation;
        private Vector3 currentStartPosition;
        private Canvas canvas;
        /// <summary>
        /// Starts blocked, so LateUpdate does nothing until UnBlock is called.
        /// </summary>
        private bool isBlock=true;
        private Tween shiftTweener;

        private void Awake()
        {
            canvas = GetComponentInParent<Canvas>();
            SetPositions();
        }

        private void LateUpdate()
        {
            if (isBlock)
                return;
            // After the first correction, updates stop while focus is off; before it, they run
            // even without focus.
            if (positionCorrected&&!isInFocus)
                return;
            // A front dragged below its start is put back, and that frame skips the fold.
            if (frontTransform.position.y<frontStartPosition.y)
            {
                frontTransform.position = frontStartPosition;
                return;
            }
            transform.position = currentStartPosition;
            transform.eulerAngles = Vector3.zero;
            var frontLocalPosition = frontTransform.localPosition;
            var frontAngle = Mathf.Atan2(frontLocalPosition.y, frontLocalPosition.x) * Mathf.Rad2Deg;
            // Only an angle of the front's local position strictly between 0 and 90 degrees
            // produces a fold; any other angle leaves the last pose in place.
            if (frontAngle <= 0 || frontAngle >= 90)
                return;
            // Example: an angle of 60 gives -(90-60)*2 = -60; the fold takes half of that, -30,
            // and the gradient adds 90 to lie across it.
            var rotVal = -(90 - frontAngle) * 2;
            frontTransform.eulerAngles = new Vector3(0,0,rotVal);
            mashTransform.position = (transform.position + frontTransform.position) * 0.5f;
            mashTransform.eulerAngles = new Vector3(0,0,rotVal*0.5f);
            gradientOuterTransform.position = mashTransform.position;
            gradientOuterTransform.eulerAngles  = new Vector3(0,0,rotVal*0.5f+90f);
            transform.position = currentStartPosition;
            transform.eulerAngles = Vector3.zero;
            positionCorrected = true;
        }
        
        private void SetPositions()
        {
            (transform.parent as RectTransform).anchoredPosition =
                new Vector2(onScreenAnchorPosX, onScreenAnchorPosY);
            myPosition = transform.position;
            frontStartPosition = frontTransform.position;
            frontStartRotation = frontTransform.eulerAngles;
            currentStartPosition = myPosition;
        }
        public void ToggleIsInFocus(bool focusValue)
        {
            if (focusValue)
            {
                SetPositions();
            }
            isInFocus = focusValue;
        }
        public void PivotToInBetweenShift()
        {
            ResetShiftTweener();
            // Tweens the pivot that LateUpdate applies 120 canvas pixels left of myPosition over
            // 0.5 s, converted to world units.
            shiftTweener = DOTween.To(() => currentStartPosition,
                x => currentStartPosition = x,
                new Vector3(myPosition.x + shiftMove.PixelToWorld(canvas.transform as RectTransform), myPosition.y,
                    myPosition.z), 0.5f);
        }
        /// <summary>
        /// With snap the tween has zero duration, and ResetCard also assigns the position directly
        /// right after calling this.
        /// </summary>
        public void PivotBackToStart(bool snap=false)
        {
            ResetShiftTweener();
            shiftTweener = DOTween.To(() => currentStartPosition,
                x => currentStartPosition = x,
                myPosition, snap ? 0 : 0.2f);
        }

        public void AdjustPositionPostParent()
        {
            (transform.parent as RectTransform).anchoredPosition =
                new Vector2(onScreenAnchorPosX, onScreenAnchorPosY);
        }
        public void UnBlock()
        {
            isBlock = false;
        }

        public void ResetCard()
        {
            PivotBackToStart(true);
            currentStartPosition = myPosition;
            frontTransform.position = frontStartPosition;
            frontTransform.eulerAngles = frontStartRotation;
        }
        private void ResetShiftTweener()
        {
            // Killing a running tween first stops two tweens from writing currentStartPosition at
            // once.
            if (shiftTweener==null)
                return;
            shiftTweener.Kill();
            shiftTweener = null;
        }
    }
}
