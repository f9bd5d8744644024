using UnityEngine;
using UnityEngine.UI;

namespace _ElveFen.FrameworkRefactor
{
    /// <summary>
    /// Coloured outline drawn around a UI element. A clear colour hides it.
    /// </summary>
    public class UIOutline : MonoBehaviour
    {
        [SerializeField] private Graphic outlineGraphic;

        public Color color
        {
            get => outlineGraphic.color;
            set
            {
                outlineGraphic.color = value;
                outlineGraphic.enabled = value.a > 0f;
            }
        }
    }
}
