using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;


/// <summary>
/// override the onScroll function for enabling the scroll when scroll rect has focus.
/// </summary>
public class ChildScrollRect : ScrollRect, IPointerEnterHandler, IPointerExitHandler
{
    // Define the name of the mouse scroll wheel axis as a constant.  
    static readonly string mouseScrollWheelAxis = "Mouse ScrollWheel";

    /// <summary>  
    /// Scroll speed multiplier for when the user scrolls using the scroll wheel.  
    /// </summary>  
    float scrollSpeed = 50f;

    /// <summary>  
    /// Boolean flag indicating whether the mouse is currently over this scroll rect.  
    /// </summary>  
    bool isMouseOver = false;

    /// <summary>  
    /// The last recorded position of the mouse. Used for calculating mouse drag displacement.  
    /// </summary>  
    Vector3 lastMousePosition;

    /// <summary>  
    /// Called when the mouse pointer enters the scroll rect area.  
    /// </summary>  
    /// <param name="eventData">Event data provided by the system (not used).</param>  
    public void OnPointerEnter(PointerEventData eventData)
    {
        isMouseOver = true;
    }

    /// <summary>  
    /// Called when the mouse pointer exits the scroll rect area.  
    /// Only sets isMouseOver to false if the pointer has fully exited (e.g., not just moving into a child area).  
    /// </summary>  
    /// <param name="eventData">Event data describing the exit state.</param>  
    public void OnPointerExit(PointerEventData eventData)
    {
        // fullyExited is false when the pointer only moves onto a child, so scrolling keeps
        // working over child rows.
        if (eventData.fullyExited)
            isMouseOver = false;
    }

    /// <summary>  
    /// Called once per frame. If the mouse is over the scroll rect, handles drag-based and wheel-based scrolling.  
    /// </summary>  
    void Update()
    {
        if (isMouseOver)
        {
            HandleMouseDrag();
            HandleMouseWheelScroll();
        }
    }

    /// <summary>  
    /// Detects mouse drag input (left mouse button held) and simulates a scroll by synthesizing a PointerEventData.  
    /// </summary>  
    void HandleMouseDrag()
    {
        // On initial mouse button press, store the current mouse position.  
        if (Input.GetMouseButtonDown(0))
        {
            lastMousePosition = Input.mousePosition;
        }

        // While the left mouse button is held down, compute the drag delta and simulate scroll.  
        if (Input.GetMouseButton(0))
        {
            // The delta is taken each frame from the last mouse position, which is set on press
            // and on enable so the first frame gives no jump.
            Vector2 dragDelta = GetMouseDragData();
            // Invert the Y delta so that dragging upward scrolls content upward.  
            TriggerScroll(-dragDelta.y);
        }
    }

    /// <summary>  
    /// Detects mouse scroll wheel input and simulates a scroll by synthesizing a PointerEventData with accumulated delta.  
    /// </summary>  
    void HandleMouseWheelScroll()
    {
        if (IsMouseWheelRolling())
        {
            float wheelDelta = Input.GetAxis(mouseScrollWheelAxis);
            // Only the sign of the value matters here: OnScroll turns every non-zero delta into
            // one step of scrollSensitivity.
            TriggerScroll(wheelDelta * scrollSpeed);
        }
    }

    /// <summary>  
    /// Helper method that creates a fake PointerEventData with the specified scroll delta (in the Y axis)  
    /// and invokes the base OnScroll handler if the delta is significant.  
    /// </summary>  
    /// <param name="deltaY">
    /// Scroll delta in the Y axis. A positive value indicates scrolling upward.  
    /// </param>  
    void TriggerScroll(float deltaY)
    {
        // Create a new PointerEventData tied to the current event system.  
        PointerEventData fakeData = new(EventSystem.current)
        {
            scrollDelta = new Vector2(0, deltaY)
        };

        // Forward this fake data to the base class scroll handler.  
        OnScroll(fakeData);
    }

    /// <summary>  
    /// Overrides the default OnScroll behavior to:
    ///  1. Ensure that scrolling only occurs on the Y axis.
    ///  2. Only forward the event if the absolute Y delta exceeds Mathf.Epsilon.  
    /// </summary>  
    /// <param name="data">Pointer event data containing scroll information.</param>  
    public override void OnScroll(PointerEventData data)
    {
        // Check whether the Y-component of the scrollDelta is non-zero beyond floating-point precision.  
        if (Mathf.Abs(data.scrollDelta.y) > Mathf.Epsilon)
        {
            // Clamp the scrollDelta to only vertical scrolling.  
            data.scrollDelta = new Vector2(0f, data.scrollDelta.y > 0f ?
                scrollSensitivity : -scrollSensitivity);

            // Delegate to the original ScrollRect logic so that bounds/inertia rules still apply.  
            base.OnScroll(data);
        }
    }

    /// <summary>  
    /// Computes a Vector2 representing how far the mouse has moved this frame for "drag-to-scroll" behavior.  
    /// </summary>  
    /// <returns>  
    /// A Vector2 delta of the current mouse position minus the last recorded mouse position.  
    /// </returns>  
    Vector2 GetMouseDragData()
    {
        // Capture the current mouse position.  
        Vector3 currentMousePosition = Input.mousePosition;

        // Compute the displacement since the last recorded position.  
        Vector2 deltaPosition = currentMousePosition - lastMousePosition;

        // Update for next frame.  
        lastMousePosition = currentMousePosition;

        return deltaPosition;
    }

    /// <summary>  
    /// Called when the component is enabled. Initializes lastMousePosition to avoid large initial delta.  
    /// </summary>  
    protected override void OnEnable()
    {
        base.OnEnable();
        // Without this, the first drag frame after enabling would measure from an old position and
        // jump.
        lastMousePosition = Input.mousePosition;
    }

    /// <summary>  
    /// Determines whether the mouse scroll wheel is currently being rolled by checking if its axis is non-zero.  
    /// </summary>  
    /// <returns>True if the mouse wheel is in motion; otherwise, false.</returns>  
    static bool IsMouseWheelRolling()
    {
        return Input.GetAxis(mouseScrollWheelAxis) != 0f;
    }
}
