// Stand-in for the engine UI package's event data (UnityEngine.EventSystems): BaseEventData, PointerEventData, RaycastResult.
namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left,
            Right
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        // No cameras render here: every press is in screen space, so no press camera.
        public Camera pressEventCamera => null;
        public InputButton button { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 position { get; set; }
        public Vector2 scrollDelta { get; set; }
        public bool fullyExited { get; set; }

        // Kept by the input module between a press and its release.
        internal GameObject pointerPress { get; set; }
        internal GameObject pointerDrag { get; set; }
        internal bool dragging { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
