using UnityEngine;

public class PredefinedMsgVerticalPanel : MonoBehaviour
{
    [SerializeField] private PredefinedMsgComponent predefinedMsgComponent;

    [SerializeField] private RectTransform panelRectTransform;

    /// <summary>
    /// A mouse-up outside the vertical list closes it and asks for the button row to show again.
    /// </summary>
    private void Update()
    {
        // Check if the mouse button is released
        if (Input.GetMouseButtonUp(0))
        {
            Vector2 mousePosition = Input.mousePosition;

            // Check if the click occurred outside the panel's RectTransform
            if (!RectTransformUtility.RectangleContainsScreenPoint(panelRectTransform, mousePosition))
            {
                predefinedMsgComponent.ToggleButtonPanel(true);
                predefinedMsgComponent.HidePanel();
            }
        }
    }
}
