using DTT.Utils.Extensions;

namespace UnityEngine.UI.UnityEngine.UI
{
    using UnityEngine;
    using UnityEngine.UI;
    using DG.Tweening;

    /// <summary>
    /// Awake caches this RectTransform for the tween.
    /// </summary>
    [RequireComponent (typeof(RectTransform))]
    /// <summary>
    /// Continuously rotates its RectTransform while enabled, acting as a loading spinner.
    /// </summary>
    public class SpinnerUI : MonoBehaviour
    {
        private RectTransform circleProgressRectTransform;
        
        private void Awake()
        {
            circleProgressRectTransform = transform.GetRectTransform();
        }

        /// <summary>
        /// Each loop turns a full -360° on z, which is clockwise. FastBeyond360 makes it turn the
        /// whole way rather than taking the shortest path, which would be no rotation.
        /// </summary>
        private void OnEnable()
        {
            // Start the rotation tween
            circleProgressRectTransform.DORotate(new Vector3(0, 0, -360), AnimConstants.easeInSpeed, RotateMode.FastBeyond360)
                .SetEase(Ease.Linear)
                .SetLoops(-1); // Infinite loops
        }

        /// <summary>
        /// Killing the tween also keeps re-enabling from stacking a second endless rotation.
        /// </summary>
        private void OnDisable()
        {
            // Kill the tween to prevent memory leaks
            circleProgressRectTransform.DOKill();
        }

    }
}
