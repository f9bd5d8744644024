// Stand-in for the engine UI package's input modules (UnityEngine.EventSystems): BaseInputModule,
// PointerInputModule and StandaloneInputModule, turning pointer data into handler calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Pointer handling with Unity's event rules pared down: handlers are found by walking up from
    /// the hit object, one touch is tracked at a time, and no drop, enter or exit events are sent.
    /// </summary>
    public abstract class BaseInputModule : UIBehaviour
    {
        protected List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();

        protected EventSystem eventSystem => GetComponent<EventSystem>() ?? EventSystem.current;

        protected static RaycastResult FindFirstRaycast(List<RaycastResult> candidates)
        {
            foreach (var candidate in candidates)
            {
                if (candidate.gameObject != null)
                {
                    return candidate;
                }
            }

            return new RaycastResult();
        }

        /// <summary>The components on the object itself.</summary>
        internal static IEnumerable<Component> ComponentsOf(GameObject go)
        {
            foreach (var component in go.transform.GetComponentsInChildren<Component>(true))
            {
                if (component.gameObject == go)
                {
                    yield return component;
                }
            }
        }

        /// <summary>
        /// Calls the handler on the first object, from the target up through its parents, that has one;
        /// returns that object or null.
        /// </summary>
        internal static GameObject ExecuteHierarchy<T>(GameObject target, Action<T> call) where T : class
        {
            for (var t = target != null ? target.transform : null; t != null; t = t.parent)
            {
                var handled = false;
                foreach (var component in ComponentsOf(t.gameObject))
                {
                    if (component is T handler && (!(component is Behaviour b) || b.isActiveAndEnabled))
                    {
                        call(handler);
                        handled = true;
                    }
                }

                if (handled)
                {
                    return t.gameObject;
                }
            }

            return null;
        }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        private readonly Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

        // The stand-in's touches carry only a position, so every touch is the first finger.
        internal const int TouchId = 0;

        protected bool GetPointerData(int id, out PointerEventData data, bool create)
        {
            if (!m_PointerData.TryGetValue(id, out data) && create)
            {
                data = new PointerEventData(eventSystem);
                m_PointerData.Add(id, data);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Pointer data for the touch with its raycast refreshed; a touch with no data yet is a press.
        /// </summary>
        protected PointerEventData GetTouchPointerEventData(Touch input, out bool pressed, out bool released)
        {
            var created = GetPointerData(TouchId, out var data, true);
            data.delta = created ? Vector2.zero : input.position - data.position;
            data.position = input.position;
            data.button = PointerEventData.InputButton.Left;
            m_RaycastResultCache.Clear();
            eventSystem?.RaycastAll(data, m_RaycastResultCache);
            data.pointerCurrentRaycast = FindFirstRaycast(m_RaycastResultCache);
            m_RaycastResultCache.Clear();
            pressed = created;
            // Never true here; Unity's module reports a touch as released when its phase is Ended
            // or Canceled.
            released = false;
            return data;
        }

        protected virtual void ProcessDrag(PointerEventData pointerEvent)
        {
            if (pointerEvent.pointerDrag == null)
            {
                return;
            }

            // Begins the drag on the first call, with none of the movement check or drag threshold
            // that Unity's module applies.
            if (!pointerEvent.dragging)
            {
                pointerEvent.dragging = true;
                ExecuteHierarchy<IBeginDragHandler>(pointerEvent.pointerDrag, h => h.OnBeginDrag(pointerEvent));
            }

            ExecuteHierarchy<IDragHandler>(pointerEvent.pointerDrag, h => h.OnDrag(pointerEvent));
        }

        internal void RemovePointerData(int id)
        {
            m_PointerData.Remove(id);
        }
    }

    public class StandaloneInputModule : PointerInputModule
    {
        /// <summary>
        /// A press sends pointer-down to the object under the pointer and arms a drag there; a release
        /// sends pointer-up to the pressed object and a click when it is still under the pointer.
        /// </summary>
        protected void ProcessTouchPress(PointerEventData pointerEvent, bool pressed, bool released)
        {
            var current = pointerEvent.pointerCurrentRaycast.gameObject;

            if (pressed)
            {
                pointerEvent.delta = Vector2.zero;
                // Falls back to the hit object itself, where Unity's module falls back to the
                // nearest click handler.
                pointerEvent.pointerPress = ExecuteHierarchy<IPointerDownHandler>(current, h => h.OnPointerDown(pointerEvent)) ?? current;
                pointerEvent.pointerDrag = FindHandler<IDragHandler>(current);
                pointerEvent.dragging = false;
            }

            if (released)
            {
                var press = pointerEvent.pointerPress;
                ExecuteHierarchy<IPointerUpHandler>(press, h => h.OnPointerUp(pointerEvent));
                if (press != null && FindHandler<IPointerClickHandler>(current) == press)
                {
                    ExecuteHierarchy<IPointerClickHandler>(press, h => h.OnPointerClick(pointerEvent));
                }

                if (pointerEvent.pointerDrag != null && pointerEvent.dragging)
                {
                    ExecuteHierarchy<IEndDragHandler>(pointerEvent.pointerDrag, h => h.OnEndDrag(pointerEvent));
                }

                pointerEvent.pointerPress = null;
                pointerEvent.pointerDrag = null;
                pointerEvent.dragging = false;
                RemovePointerData(TouchId);
            }
        }

        private static GameObject FindHandler<T>(GameObject target) where T : class
        {
            for (var t = target != null ? target.transform : null; t != null; t = t.parent)
            {
                foreach (var component in ComponentsOf(t.gameObject))
                {
                    // Takes disabled components too, unlike Unity's handler lookup, which skips
                    // behaviours that are not active and enabled.
                    if (component is T)
                    {
                        return t.gameObject;
                    }
                }
            }

            return null;
        }
    }
}
