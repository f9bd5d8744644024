/*
 * Tweens this transform's scale on pointer events. The scale grows to hoverScale on enter, returns
 * to the rest scale on exit, and on press shrinks to clickScale and then springs back. The rest
 * scale is captured in Start unless an override is set.
 */
using UnityEngine;
using DG.Tweening; // Make sure DOTween is imported in your project
using UnityEngine.EventSystems;



public class SimpleButtonAnimation : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    [SerializeField] private bool clickEffect = true;
    public float hoverScale = 1.1f;
    public float clickScale = 0.9f;
    public float animationDuration = 0.2f;
    [SerializeField] private Vector3 overrideOriginalScale;

    private Vector3 originalScale;

    void Start()
    {
        // A zero vector means no override, so an actual zero scale cannot be used as the override.
        if (overrideOriginalScale == Vector3.zero)
        {
            originalScale = transform.localScale;
        }
        else
        {
            originalScale = overrideOriginalScale;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        transform.DOScale(hoverScale, animationDuration).SetEase(Ease.OutBack);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        transform.DOScale(originalScale, animationDuration).SetEase(Ease.InOutBack);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (clickEffect)
        {
            // The press tween returns to the rest scale rather than hoverScale, even while the
            // pointer is still over the button.
            transform.DOScale(clickScale, animationDuration).SetEase(Ease.OutBack).OnComplete(() =>
            {
                transform.DOScale(originalScale, animationDuration).SetEase(Ease.InOutBack);
            });
        }
    }
}
