/*
 * Base for screen entities that place and reveal an icon RectTransform. Show can reparent the icon
 * under a reference element, at the back of its siblings. It then sets the anchored position and
 * either runs a scale-up tween or simply activates the icon. Hide mirrors this with a scale-down
 * tween that deactivates the icon when it completes. Both tweens follow the global animation flag
 * in Data.Instance and first kill any earlier tween on the icon.
 */
using DG.Tweening;
using UnityEngine;

public abstract class ScreenEntityComponent : MonoBehaviour
{

    [SerializeField] protected RectTransform entityIconRectTransform;
    /// <summary>
    /// When true, SpawnEntity returns the icon itself instead of a newly instantiated copy.
    /// </summary>
    [SerializeField] protected bool isRecyclable = false;

    public virtual RectTransform Show(Vector2 position, RectTransform referenceElement = null, bool isDefaultAnimation = true)
    {

        if (referenceElement != null)
        {
            // Parenting always the same to all icon, this will prevent extra height for dynamic height resizing of parent
            entityIconRectTransform.SetParent(referenceElement);
            // Reset after reparenting, because SetParent keeps the world scale and can leave a
            // non-unit local scale under the new parent.
            entityIconRectTransform.localScale = Vector3.one;
            entityIconRectTransform.anchoredPosition = position;

            // Brings the entity to the back i.e sibling index 0
            entityIconRectTransform.SetAsFirstSibling();
        }
        else
        {
            entityIconRectTransform.anchoredPosition = position;
        }

        EnableEntity(isDefaultAnimation);

        return entityIconRectTransform;

    }

    public virtual void Hide(bool isDefaultAnimation = true)
    {

        if (isDefaultAnimation)
        {
            HideAnimation();
            return;
        }
        entityIconRectTransform.gameObject.SetActive(false);
    }

    private void EnableEntity(bool isDefaultAnimation = true)
    {

        if (isDefaultAnimation)
        {
            ShowAnimation();
            return;
        }
        entityIconRectTransform.gameObject.SetActive(true);

    }

    private void ShowAnimation()
    {

        if (entityIconRectTransform == null)
        {
            return;
        }

        // Stops any running show or hide tween, so that a pending hide's OnComplete cannot
        // deactivate the icon that was just shown.
        entityIconRectTransform.DOKill();

        if (Data.Instance.enableAnimations)
        {
            entityIconRectTransform.gameObject.SetActive(true);
            entityIconRectTransform.localScale = Vector3.zero;
            entityIconRectTransform.DOScale(1f, 0.2f).SetEase(Ease.OutQuad);
        }
        else
        {
            entityIconRectTransform.gameObject.SetActive(true);
            entityIconRectTransform.localScale = Vector3.one;
        }

    }

    private void HideAnimation()
    {

        entityIconRectTransform.DOKill();

        if (Data.Instance.enableAnimations)
        {
            entityIconRectTransform.DOScale(0f, 0.2f).SetEase(Ease.InQuad).OnComplete(() =>
            {
                entityIconRectTransform.gameObject.SetActive(false);
            });
        }
        else
        {
            entityIconRectTransform.gameObject.SetActive(false);
        }

    }

    public void UnparentEntity()
    {
        // Moves the icon back under this component's own transform while keeping its world
        // position.
        entityIconRectTransform.SetParent(transform);
    }

    private RectTransform SpawnEntity()
    {

        if (isRecyclable)
        {
            return entityIconRectTransform;
        }

        return Instantiate(entityIconRectTransform);
    }

}
