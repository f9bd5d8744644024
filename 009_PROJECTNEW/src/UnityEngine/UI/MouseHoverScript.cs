/*
 * Tweens the transform's scale up to HoverScale when the pointer enters and back to 1 when it
 * leaves, with one shared ease and duration.
 */
using DG.Tweening;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class MouseHoverScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private Ease easing = Ease.OutBounce;
        [SerializeField]
        private float HoverScale = 1.3f;
        [SerializeField]
        private float HoverScaleDuration = 0.5f;
        
        public void OnPointerEnter(PointerEventData eventData)
        {
            transform.DOScale(HoverScale, HoverScaleDuration).SetEase(easing);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Returns to scale 1 rather than to any scale set before hovering.
            transform.DOScale(1.0f, HoverScaleDuration).SetEase(easing);
        }
    }
}
