/*
 * Extension method that toggles a UI GameObject's active state and, when turning it on, first
 * slides it horizontally to the mouse cursor, keeping its current y and z.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public static class UIHelper
    {
        private static Vector3 _tempPosition;
        
        public static void ToggleElementAtCursor(this GameObject uiElement, bool isActive) {
            // Null elements and requests that match the current state do nothing, so the cursor
            // move happens only on a real inactive-to-active change.
            if (uiElement == null || uiElement.activeSelf == isActive) {
                return;
            }
            
            // Get the RectTransform of the UI element
            if (isActive) {
                RectTransform rectTransform = uiElement.GetComponent<RectTransform>();

                if (rectTransform != null) {
                    Vector3 oldPosition = rectTransform.position;
                    _tempPosition.y = oldPosition.y;
                    _tempPosition.z = oldPosition.z;

                    Canvas parentCanvas = uiElement.GetComponentInParent<Canvas>();
                    
                    // In overlay mode world position equals screen pixels, so the mouse x needs no
                    // conversion.
                    if (parentCanvas != null && parentCanvas.renderMode == RenderMode.ScreenSpaceOverlay) {
                        _tempPosition.x = Input.mousePosition.x;
                        rectTransform.position = _tempPosition;
                    }
                    else {
                        // If there is no parent canvas or the cursor point misses the canvas
                        // plane, the position is left as is, but the element is still activated.
                        if (parentCanvas != null && RectTransformUtility.ScreenPointToWorldPointInRectangle(
                                parentCanvas.GetComponent<RectTransform>(),
                                Input.mousePosition,
                                parentCanvas.worldCamera,
                                out Vector3 worldPoint)) {
                            _tempPosition.x = worldPoint.x;
                            rectTransform.position = _tempPosition;
                        }
                    }
                }
            }
            
            
            // Set the UI element's active state
            uiElement.SetActive(isActive);
        }
    }
}
