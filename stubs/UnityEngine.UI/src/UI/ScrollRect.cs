// Stand-in for the engine UI package's ScrollRect (UnityEngine.UI): keeps its normalized position and moves it on scroll.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike the engine ScrollRect, the content is never moved and dragging is not handled:
    /// scrolling changes only the normalized position, vertically only, with no elasticity or
    /// inertia, and the scrollbar value and the event follow that position.
    /// </summary>
    public class ScrollRect : UIBehaviour, IScrollHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private Scrollbar m_VerticalScrollbar;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private float m_ScrollSensitivity = 1f;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        // (0,0) is the bottom-left end of the content, (1,1) the top-right.
        private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        public RectTransform content
        {
            get => m_Content;
            set => m_Content = value;
        }

        public RectTransform viewport
        {
            get => m_Viewport;
            set => m_Viewport = value;
        }

        public Scrollbar verticalScrollbar
        {
            get => m_VerticalScrollbar;
            set => m_VerticalScrollbar = value;
        }

        public bool vertical
        {
            get => m_Vertical;
            set => m_Vertical = value;
        }

        public float scrollSensitivity
        {
            get => m_ScrollSensitivity;
            set => m_ScrollSensitivity = value;
        }

        public ScrollRectEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public Vector2 normalizedPosition
        {
            get => m_NormalizedPosition;
            set => SetNormalizedPosition(value);
        }

        public float horizontalNormalizedPosition
        {
            get => m_NormalizedPosition.x;
            set => SetNormalizedPosition(new Vector2(value, m_NormalizedPosition.y));
        }

        public float verticalNormalizedPosition
        {
            get => m_NormalizedPosition.y;
            set => SetNormalizedPosition(new Vector2(m_NormalizedPosition.x, value));
        }

        private void SetNormalizedPosition(Vector2 position)
        {
            position = new Vector2(Mathf.Clamp01(position.x), Mathf.Clamp01(position.y));
            if (position.Equals(m_NormalizedPosition))
            {
                return;
            }

            m_NormalizedPosition = position;
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.value = position.y;
            }

            m_OnValueChanged.Invoke(position);
        }

        /// <summary>
        /// Moves the view by the wheel delta times the sensitivity, as a share of the content that does not
        /// fit the viewport; content that fits does not scroll.
        /// </summary>
        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || !m_Vertical || m_Content == null)
            {
                return;
            }

            var view = m_Viewport != null ? m_Viewport : transform as RectTransform;
            var hidden = m_Content.rect.height - (view != null ? view.rect.height : 0f);
            if (hidden <= 0f)
            {
                return;
            }

            verticalNormalizedPosition += data.scrollDelta.y * m_ScrollSensitivity / hidden;
        }
    }
}
