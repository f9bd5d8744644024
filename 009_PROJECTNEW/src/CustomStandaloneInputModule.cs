using System.Collections;
using _PROJECT_NEW.Scripts.UnityUtils;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Replays a press, drag and release through the UI when the app regains focus on a left mouse
/// down, using the native macOS button state to track the gesture.
/// </summary>
public class CustomStandaloneInputModule : StandaloneInputModule
{
    private bool isSimulatingInteraction = false;
    /// <summary>
    /// Key for the pointer data created by SimulatePress: its default Touch has fingerId 0, so drag
    /// and release look up the same entry.
    /// </summary>
    private const int TouchFingerId = 0;

    #region Objective-C Interop

    /// <summary>
    /// These bind to the Objective-C runtime by absolute path, so they resolve only on macOS;
    /// elsewhere the first call throws DllNotFoundException.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("/usr/lib/libobjc.A.dylib", EntryPoint = "sel_registerName")]
    private static extern System.IntPtr sel_registerName(string name);

    [System.Runtime.InteropServices.DllImport("/usr/lib/libobjc.A.dylib", EntryPoint = "objc_getClass")]
    private static extern System.IntPtr objc_getClass(string name);

    /// <summary>
    /// Declared with receiver and selector only, so it fits zero-argument messages whose result
    /// fits in a pointer-sized integer.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("/usr/lib/libobjc.A.dylib", EntryPoint = "objc_msgSend")]
    private static extern System.IntPtr objc_msgSend(System.IntPtr receiver, System.IntPtr selector);

    #endregion

    #region Unity Lifecycle

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Ends a running SimulateInteraction; isSimulatingInteraction is left as it was.
        StopAllCoroutines();
    }

    #endregion

    #region Interaction Simulation

    /// <summary>
    /// Simulates a press event at the specified screen position using Unity's touch input system.
    /// This is necessary for macOS where calling MonoBehaviour.SendMouseEvents works sporadically,
    /// and so we rely on "CalculateMouseMoveDelta" which calls "ProcessDrag"/"OnDrag"
    /// </summary>
    /// <param name="pos">Screen position of the interaction</param>
    /// <param name="pressed">True to simulate press down, false to simulate release</param>
    private void SimulatePress(Vector2 pos, bool pressed)
    {
        // Nothing here resets this, so it stays on for the rest of the session once the first
        // simulation runs.
        Input.simulateMouseWithTouches = true;

        // The press and release flags it returns are discarded because the caller passes them in
        // explicitly.
        PointerEventData data = GetTouchPointerEventData(
            new UnityEngine.Touch
            {
                position = pos
            },
            out _,
            out _
        );

        if (data == null)
        {
            UnityLogger.Instance.Log("Warning -> Pointer data for the requested position is null", false);
            return;
        }

        // A call is either a press or a release, never both.
        ProcessTouchPress(data, pressed, !pressed);
    }

    private void SimulateDragMove(Vector2 currentPos, Vector2 lastPos)
    {
        // create is false: a drag only moves a pointer that a press already registered, otherwise
        // nothing happens.
        GetPointerData(TouchFingerId, out PointerEventData pointerData, false);

        if (pointerData == null)
        {
            return;
        }

        // Delta is measured from the last sampled position, e.g. last (100,100) and current
        // (110,95) gives (10,-5); ProcessDrag reads both delta and position.
        pointerData.delta = currentPos - lastPos;
        pointerData.position = currentPos;
        ProcessDrag(pointerData);
    }

    /// <summary>
    /// Simulates a release event at the specified screen position using Unity's touch input system.
    /// We directly invoke the pointerUp event rather than relying on SendMouseEvents which works sporadically on macOS
    /// </summary>
    /// <param name="pos">Screen position of the interaction</param>
    private void SimulateRelease(Vector2 pos)
    {
        // If no press was registered, the release falls back to SimulatePress, which builds fresh
        // pointer data at pos.
        GetPointerData(TouchFingerId, out PointerEventData pointerData, false);

        if (pointerData == null)
        {
            SimulatePress(pos, false);
            return;
        }

        // update position and perform raycast at final position
        pointerData.position = pos;
        // Zero delta so the release is not read as further movement.
        pointerData.delta = Vector2.zero;
        // Re-raycast so pointer-up and click go to whatever is under the final position, not the
        // one under the press.
        UpdatePointerRaycast(pointerData);

        ProcessTouchPress(pointerData, false, true);
    }

    /// <summary>
    /// We do not directly call "BaseInputModule.Raycast" as this method only performs
    /// a raycast against the last cached hit from a previous frame - it does not perform an actual raycast
    /// </summary>
    private void UpdatePointerRaycast(PointerEventData pointerData)
    {
        // The cache is shared with the base module, so it is emptied before use and again after,
        // leaving no results behind.
        m_RaycastResultCache.Clear();
        eventSystem.RaycastAll(pointerData, m_RaycastResultCache);
        // With no hits this yields an empty result, so the release has no target.
        pointerData.pointerCurrentRaycast = FindFirstRaycast(m_RaycastResultCache);
        m_RaycastResultCache.Clear();
    }

    /// <summary>
    /// Handles the complete press-drag-release cycle using Unity's touch system
    /// Polls the native mouse state every frame since focus has changed
    /// </summary>
    private IEnumerator SimulateInteraction(Vector2 startPos)
    {
        // Initial press at original tap position
        SimulatePress(startPos, true);

        // Wait one frame to allow Unity's UI system to process the initial press
        // This ensures proper event sequence and visual state transitions
        yield return null;

        Vector2 lastPos = startPos;

        // Runs once per frame and ends only when the native state reports the left button
        // released.
        while (IsLeftMouseButtonHeld())
        {
            Vector2 currentPos = Input.mousePosition;

            if (currentPos != lastPos)
            {
                SimulateDragMove(currentPos, lastPos);
                lastPos = currentPos;
            }

            yield return null;
        }

        // The flag is cleared only after the release, so focus changes during the gesture cannot
        // start a second one.
        SimulateRelease(Input.mousePosition);
        isSimulatingInteraction = false;
    }

    /// <summary>
    /// Queries the native macOS system API (via Objective-C runtime) to determine if the left
    /// mouse button is currently held down. This is necessary when Unity app is not focused,
    /// as Unity's Input system does not receive mouse events in that state.
    /// </summary>
    /// <returns>True if left mouse button is pressed, false otherwise</returns>
    private bool IsLeftMouseButtonHeld()
    {
        var nsEventClass = objc_getClass("NSEvent");
        var pressedMouseButtonsSel = sel_registerName("pressedMouseButtons");
        // pressedMouseButtons is sent to the class object itself, with the result read as a
        // bitmask.
        var currentButtonsPointer = objc_msgSend(nsEventClass, pressedMouseButtonsSel);

        var currentButtons = currentButtonsPointer.ToInt64();
    
        // Bit 0 is the left button: 0b11 gives true, 0b10 gives false.
        return (currentButtons & 1L) != 0;
    }

    #endregion

    #region Focus Event Handling

    /// <summary>
    /// Called when application gains or loses focus. Used to detect focus changes caused by touches outside the Unity window.
    /// When focus changes occur, we simulate a press-drag-release cycle to prevent
    /// the "sticky button" state that can occur with native macOS popup notifications
    /// </summary>
    /// <param name="focusStatus">True when gaining focus, false when losing focus</param>
    private void OnApplicationFocus(bool focusStatus)
    {
        // Only gaining focus can start a simulation.
        if (!focusStatus)
        {
            return;
        }

        // if we're already simulating an interaction through a previous focus change, don't start another one
        if (isSimulatingInteraction)
        {
            return;
        }

        if (!IsFocusChangeDueToTap())
        {
            return;
        }

        // flag as true to ensure any bursts of focus changes don't trigger multiple simulations
        isSimulatingInteraction = true;
        // The start position is the mouse position at the moment focus returns.
        StartCoroutine(SimulateInteraction(Input.mousePosition));
    }

    /// <summary>
    /// Detects whether the focus change was caused by a native touch rather than window switching
    /// This prevents intercepting legitimate window focus switches by filtering based on current event type
    /// </summary>
    /// <returns>True if focus change resulted from interacting with a native overlay</returns>
    private bool IsFocusChangeDueToTap()
    {
        return CheckMouseStateOnMacOS();
    }

    /// <summary>
    /// Uses the macOS Objective-C runtime to check the current application event type
    /// Returns true for left mouse button press events (NSEventTypeLeftMouseDown)
    /// </summary>
    /// <returns>True if current application event is a left mouse down event</returns>
    private bool CheckMouseStateOnMacOS()
    {
        var nsAppClass = objc_getClass("NSApplication");
        var sharedAppSel = sel_registerName("sharedApplication");
        var sharedAppPtr = objc_msgSend(nsAppClass, sharedAppSel);

        var currentEventSel = sel_registerName("currentEvent");
        var currentEventPtr = objc_msgSend(sharedAppPtr, currentEventSel);

        // No event is being dispatched, so this is not treated as a tap.
        if (currentEventPtr == System.IntPtr.Zero)
        {
            return false;
        }

        var eventTypeSel = sel_registerName("type");
        // The event type comes back in the integer return value and is compared as a number.
        var eventTypePtr = objc_msgSend(currentEventPtr, eventTypeSel);
        var eventType = eventTypePtr.ToInt64();

        // Native Touch -> Left mouse down event type
        return eventType == 1;
    }

    #endregion
}
