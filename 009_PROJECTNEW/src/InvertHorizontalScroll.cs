/*
 * Turns vertical mouse-wheel input into reversed horizontal scrolling of a ScrollRect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class InvertHorizontalScroll : MonoBehaviour, IScrollHandler
{
    [SerializeField]
    private ScrollRect scrollRect;
    
    public float ScrollSensitivity = 0.1f;

    public void OnScroll(PointerEventData eventData)
    {
        // With a wheel delta y = 1 and sensitivity 0.1, the normalized position moves by -0.1.
        float scroll = -eventData.scrollDelta.y * ScrollSensitivity;
        scrollRect.horizontalNormalizedPosition += scroll;
    }
}
