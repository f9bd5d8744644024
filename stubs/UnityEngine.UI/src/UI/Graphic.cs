// Stand-in for the engine UI package's graphics (UnityEngine.UI): Graphic, MaskableGraphic, Image, RawImage, Text,
// the raycaster and mesh effects. Nothing is drawn: graphics keep what is set on them.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Graphics keep what is set on them and only flag themselves dirty; unlike the engine UI
    /// package they register with no canvas or graphic registry, so no rebuild follows.
    /// </summary>
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        internal bool verticesDirty { get; private set; }

        public Canvas canvas => GetComponentInParent<Canvas>();

        public RectTransform rectTransform => transform as RectTransform ?? GetComponent<RectTransform>();

        public virtual Color color
        {
            get => m_Color;
            set
            {
                if (m_Color.Equals(value))
                {
                    return;
                }

                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get => m_RaycastTarget;
            set => m_RaycastTarget = value;
        }

        /// <summary>Marks the mesh for a rebuild; with no renderer the flag is all that changes.</summary>
        public virtual void SetVerticesDirty()
        {
            verticesDirty = true;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set
            {
                m_Sprite = value;
                SetVerticesDirty();
            }
        }

        public float fillAmount
        {
            get => m_FillAmount;
            set
            {
                m_FillAmount = Mathf.Clamp01(value);
                SetVerticesDirty();
            }
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        [SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get => m_Texture;
            set
            {
                m_Texture = value;
                SetVerticesDirty();
            }
        }

        public Rect uvRect
        {
            get => m_UVRect;
            set
            {
                m_UVRect = value;
                SetVerticesDirty();
            }
        }
    }

    public class Text : MaskableGraphic
    {
    }

    /// <summary>Finds the raycast-target graphics under its object whose rectangle holds the pointer.</summary>
    public class GraphicRaycaster : BaseRaycaster
    {
        /// <summary>
        /// Hits come from this object's children in reverse hierarchy order, with no camera; the
        /// engine GraphicRaycaster also weighs canvas depth, sort order, raycast filters and
        /// blocking objects.
        /// </summary>
        internal override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var graphics = GetComponentsInChildren<Graphic>();
            // Later siblings are drawn over earlier ones, so the last graphic in hierarchy order is topmost.
            for (var i = graphics.Length - 1; i >= 0; i--)
            {
                var graphic = graphics[i];
                if (graphic.raycastTarget && graphic.IsActive() && graphic.rectTransform != null
                    && RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, eventData.position, null))
                {
                    resultAppendList.Add(new RaycastResult { gameObject = graphic.gameObject });
                }
            }
        }
    }

    /// <summary>Collects vertices for one graphic's mesh.</summary>
    public class VertexHelper
    {
        private readonly List<UIVertex> m_Vertices = new List<UIVertex>();

        public void Clear()
        {
            m_Vertices.Clear();
        }

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            stream.AddRange(m_Vertices);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            m_Vertices.AddRange(verts);
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public Graphic graphic => GetComponent<Graphic>();

        public abstract void ModifyMesh(VertexHelper vh);
    }

    /// <summary>Draws a copy of the mesh under it, offset one unit right and down.</summary>
    public class Shadow : BaseMeshEffect
    {
        private static readonly Vector3 Offset = new Vector3(1f, -1f, 0f);

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
            {
                return;
            }

            var vertices = new List<UIVertex>();
            vh.GetUIVertexStream(vertices);
            var withShadow = new List<UIVertex>(vertices.Count * 2);
            foreach (var vertex in vertices)
            {
                // Shadow vertices keep their own colour and a fixed offset, whereas the engine
                // Shadow tints them with its effect colour and lets the distance be set.
                var shadow = vertex;
                shadow.position = vertex.position + Offset;
                withShadow.Add(shadow);
            }

            withShadow.AddRange(vertices);
            vh.Clear();
            vh.AddUIVertexTriangleStream(withShadow);
        }
    }
}
