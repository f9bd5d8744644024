/*
 * Lets the base content size fitter size the rect to its preferred size on each axis, then clamps
 * that size to the bounds container's size minus padding on the same axis.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElveFen.UI
{
    public class BoundedContentSizeFitter : ContentSizeFitter
    {
        [SerializeField] private RectTransform m_BoundsContainer;
        [SerializeField] private Vector2 m_BoundaryPadding;

        private RectTransform m_RectTransform;

        private RectTransform rectTransform => m_RectTransform ??= GetComponent<RectTransform>();

        /// <inheritdoc />
        public override void SetLayoutHorizontal()
        {
            base.SetLayoutHorizontal();
            // Without a container, or when this axis is unconstrained, the base result stays
            // unchanged.
            if (m_BoundsContainer == null
                || horizontalFit == FitMode.Unconstrained
                || rectTransform == null)
                return;

            float width = rectTransform.rect.width;
            // Example: a container width of 400 with padding x of 20 gives a limit of 380. A width
            // of 450 shrinks to 380, and a width of 300 is kept.
            float containerWidth = m_BoundsContainer.rect.width - m_BoundaryPadding.x;
            if (width > containerWidth)
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, containerWidth);
        }

        /// <inheritdoc />
        public override void SetLayoutVertical()
        {
            base.SetLayoutVertical();
            if (m_BoundsContainer == null
                || verticalFit == FitMode.Unconstrained
                || rectTransform == null)
                return;

            float height = rectTransform.rect.height;
            // The vertical clamp works the same way, using padding y.
            float containerHeight = m_BoundsContainer.rect.height - m_BoundaryPadding.y;
            if (height > containerHeight)
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, containerHeight);
        }
    }
}
