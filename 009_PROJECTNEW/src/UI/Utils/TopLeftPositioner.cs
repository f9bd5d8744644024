using DTT.Utils.Extensions;
using UnityEngine;

namespace UI.Utils
{
    /// <summary>
    /// Keeps this element's top-left corner at the top-left of _canvas plus offset. It reapplies
    /// whenever the canvas rect changes size.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class TopLeftPositioner : MonoBehaviour
    {
        [Tooltip("Offset from the screen top-left corner (x = right, y = down)")] [SerializeField]
        private Vector2 offset = Vector2.zero;

        /// <summary>
        /// Read only in Awake, so assigning it later has no effect. Without it, nothing is
        /// positioned.
        /// </summary>
        public Canvas _canvas;
        private RectTransform _canvasRect;

        private RectTransform _rect;

        private Vector2 _lastCanvasSize;

        private void Awake()
        {
            _rect = transform.GetRectTransform();
            if (_canvas != null)
                _canvasRect = _canvas.GetRectTransform();
            Apply();
        }

        private void Update()
        {
            if (_canvasRect == null) return;

            // Only update if canvas size changed at runtime
            if (_canvasRect.rect.size != _lastCanvasSize)
                Apply();
        }

        private void Apply()
        {
            if (_canvasRect == null) return;

            // Store last size
            _lastCanvasSize = _canvasRect.rect.size;

            // Get the top-left corner in canvas space (xMin, yMax)
            var topLeftLocal = new Vector2(
                _canvasRect.rect.xMin,
                _canvasRect.rect.yMax
            );

            // Convert from local to world space
            var worldPos = _canvasRect.TransformPoint(topLeftLocal);

            // Set this RectTransform’s top-left corner there
            _rect.pivot = new Vector2(0f, 1f); // Top-left pivot
            // The offset is added after the world-space conversion, so it is in world units. y is
            // negated so that positive values move down.
            _rect.position = worldPos + new Vector3(offset.x, -offset.y, 0f);
        }
    }
}
