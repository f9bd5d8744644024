// Stand-in for the engine UI package's layout components (UnityEngine.UI): layout groups, fitters, elements, the
// canvas scaler, the 2D mask and LayoutRebuilder. Settings are kept; rebuilds run the layout calls of the components.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// The grid group positions nothing and its constraint has no values, the fitter offers only
    /// Unconstrained, and the scaler offers only ScaleWithScreenSize without ever computing a
    /// scale, whereas the engine components arrange cells, resize to content and scale to the
    /// screen.
    /// </summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment;

        public RectOffset padding
        {
            get => m_Padding;
            set => m_Padding = value;
        }

        public TextAnchor childAlignment
        {
            get => m_ChildAlignment;
            set => m_ChildAlignment = value;
        }

        public virtual void SetLayoutHorizontal()
        {
        }

        public virtual void SetLayoutVertical()
        {
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;

        public float spacing
        {
            get => m_Spacing;
            set => m_Spacing = value;
        }

        /// <summary>
        /// Stacks the active children along one axis from the padded start, each after the previous one plus the
        /// spacing.
        /// </summary>
        protected void Stack(bool vertical)
        {
            // Children are only moved along the stacking axis from the padded start;
            // childAlignment, the cross-axis padding and child sizing are ignored, unlike the
            // engine groups, which also align, size and expand children.
            float offset = vertical ? m_Padding.top : m_Padding.left;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf || !(child is RectTransform rect))
                {
                    continue;
                }

                var position = rect.anchoredPosition;
                if (vertical)
                {
                    rect.anchoredPosition = new Vector2(position.x, -offset - rect.rect.height * (1f - rect.pivot.y));
                    offset += rect.rect.height + m_Spacing;
                }
                else
                {
                    rect.anchoredPosition = new Vector2(offset + rect.rect.width * rect.pivot.x, position.y);
                    offset += rect.rect.width + m_Spacing;
                }
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void SetLayoutHorizontal()
        {
            Stack(false);
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void SetLayoutVertical()
        {
            Stack(true);
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint
        {
        }

        [SerializeField] private Constraint m_Constraint;
        [SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_Spacing = Vector2.zero;
        [SerializeField] private int m_ConstraintCount = 2;

        public Constraint constraint
        {
            get => m_Constraint;
            set => m_Constraint = value;
        }

        public Vector2 cellSize
        {
            get => m_CellSize;
            set => m_CellSize = value;
        }

        public Vector2 spacing
        {
            get => m_Spacing;
            set => m_Spacing = value;
        }

        public int constraintCount
        {
            get => m_ConstraintCount;
            set => m_ConstraintCount = Mathf.Max(1, value);
        }
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode
        {
            Unconstrained
        }

        [SerializeField] protected FitMode m_HorizontalFit;
        [SerializeField] protected FitMode m_VerticalFit;

        public FitMode horizontalFit
        {
            get => m_HorizontalFit;
            set => m_HorizontalFit = value;
        }

        public FitMode verticalFit
        {
            get => m_VerticalFit;
            set => m_VerticalFit = value;
        }

        // Unconstrained leaves the size as it is.
        public virtual void SetLayoutHorizontal()
        {
        }

        public virtual void SetLayoutVertical()
        {
        }
    }

    public class LayoutElement : UIBehaviour
    {
        [SerializeField] private float m_PreferredWidth = -1f;

        public virtual float preferredWidth
        {
            get => m_PreferredWidth;
            set => m_PreferredWidth = value;
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ScaleWithScreenSize
        }

        [SerializeField] private ScaleMode m_UiScaleMode;
        [SerializeField] private Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] private float m_ScaleFactor = 1f;

        public ScaleMode uiScaleMode
        {
            get => m_UiScaleMode;
            set => m_UiScaleMode = value;
        }

        public Vector2 referenceResolution
        {
            get => m_ReferenceResolution;
            set => m_ReferenceResolution = value;
        }

        public float scaleFactor
        {
            get => m_ScaleFactor;
            set => m_ScaleFactor = Mathf.Max(0.01f, value);
        }
    }

    public class RectMask2D : UIBehaviour
    {
        [SerializeField] private Vector4 m_Padding;

        public Vector4 padding
        {
            get => m_Padding;
            set => m_Padding = value;
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Runs the horizontal then the vertical layout calls of the fitters and groups under the root, children
        /// before their parents.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null)
            {
                return;
            }

            var order = new List<Component>();
            Collect(layoutRoot, order);
            foreach (var component in order)
            {
                if (component is ContentSizeFitter fitter)
                {
                    fitter.SetLayoutHorizontal();
                }
                else if (component is LayoutGroup group)
                {
                    group.SetLayoutHorizontal();
                }
            }

            foreach (var component in order)
            {
                if (component is ContentSizeFitter fitter)
                {
                    fitter.SetLayoutVertical();
                }
                else if (component is LayoutGroup group)
                {
                    group.SetLayoutVertical();
                }
            }
        }

        /// <summary>With no frame-end layout pass to wait for, a marked layout is rebuilt at once.</summary>
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            ForceRebuildLayoutImmediate(rect);
        }

        private static void Collect(Transform node, List<Component> order)
        {
            if (!node.gameObject.activeInHierarchy)
            {
                return;
            }

            // Children are collected before their parent, so layout is set bottom-up; the engine
            // rebuilder computes sizes bottom-up but sets layout top-down, parents first, and no
            // sizes are computed here.
            foreach (Transform child in node)
            {
                Collect(child, order);
            }

            foreach (var component in BaseInputModule.ComponentsOf(node.gameObject))
            {
                if ((component is ContentSizeFitter || component is LayoutGroup) && ((Behaviour)component).enabled)
                {
                    order.Add(component);
                }
            }
        }
    }
}
