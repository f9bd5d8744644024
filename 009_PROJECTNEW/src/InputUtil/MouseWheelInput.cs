/*
 * Turns the mouse scroll delta into inspector-assigned events each frame, raising nothing while
 * RaiseScrollGuard is blocked.
 */
using UnityEngine;
using UnityEngine.Events;

namespace InputUtil
{
    public class MouseWheelInput : MonoBehaviour
    {
        [SerializeField]
        private UnityEvent OnMouseWheelUp;
        [SerializeField]
        private UnityEvent OnMouseWheelDown;
        [SerializeField]
        private UnityEvent OnMouseWheelLeft;
        [SerializeField]
        private UnityEvent OnMouseWheelRight;
        
        private const float coolOffPeriod = 1f; 
        
        private void OnDestroy()
        {
            // Tear down all listeners when the wheel input is destroyed.
            OnMouseWheelUp.RemoveAllListeners();
            OnMouseWheelDown.RemoveAllListeners();
            OnMouseWheelLeft.RemoveAllListeners();
            OnMouseWheelRight.RemoveAllListeners();
        }

        private void Update()
        {
            // Whenever a Raise panel is visible we block wheel events here.
            if (RaiseScrollGuard.IsBlocked)
            {
                return;
            }

            Vector2 scrollDelta = Input.mouseScrollDelta; 

            // Frames without scrolling end here with no event.
            if (scrollDelta == Vector2.zero)
            {
                return; 
            }

            // Only the sign is used, so one event fires per frame however far the wheel turned.
            if (scrollDelta.y > 0)
            {
                OnMouseWheelUp?.Invoke(); 
            }
            else if (scrollDelta.y < 0)
            {
                 
                OnMouseWheelDown?.Invoke();
            }

            // Checked apart from the vertical axis, so a diagonal scroll raises one vertical and
            // one horizontal event in the same frame.
            if (scrollDelta.x > 0)
            { 
                OnMouseWheelRight?.Invoke();
            }
            else if (scrollDelta.x < 0)
            { 
                OnMouseWheelLeft?.Invoke();
            }
        }
    }
}
