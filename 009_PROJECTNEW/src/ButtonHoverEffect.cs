/*
 * Shows a hover highlight object while the pointer is over this element, and hides it on exit or
 * click. Every pointer event goes through one toggle helper, which hides the highlight instead
 * whenever the linked button is not interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonHoverEffect : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [SerializeField] GameObject hoverEffectObject;
    [SerializeField] Button hoverButton;

    void ToggleHoverEffectObject(bool toggleValue = true)
    {
        if (hoverEffectObject == null)
            return;

        // A disabled button never shows the highlight, even on pointer enter.
        if (hoverButton != null && hoverButton.interactable == false)
        {
            if (hoverEffectObject.activeInHierarchy)
                hoverEffectObject.SetActive(false);

            return;
        }
        hoverEffectObject.SetActive(toggleValue);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        ToggleHoverEffectObject(false);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        ToggleHoverEffectObject();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        ToggleHoverEffectObject(false);
    }
}
