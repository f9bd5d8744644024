/*
 * Abstract base that receives EventSystem begin-drag, drag and end-drag callbacks and forwards
 * each to an abstract handler. It also exposes public callback fields for listeners, and requires
 * subclasses to implement reset and focus toggling.
 */
using UnityEngine.EventSystems;

namespace CardSqueeze
{
    public abstract class CardDragComp : UnityEngine.MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public System.Action onCardUp;
        public System.Action onDragStart;
        public System.Action<float> onDragging;
        public System.Action onInBetweenDragReach;
        public System.Action onOutsideBetweenDragReach;

        protected abstract void HandleBeginDrag(PointerEventData eventData);
        protected abstract void HandleDrag(PointerEventData eventData);
        protected abstract void HandleEndDrag(PointerEventData eventData);
        public void OnBeginDrag(PointerEventData eventData) => HandleBeginDrag(eventData);
        public void OnDrag(PointerEventData eventData) => HandleDrag(eventData);
        public void OnEndDrag(PointerEventData eventData) => HandleEndDrag(eventData);
        public abstract void ResetComp();

        public abstract void ToggleIsInFocus(bool focus);
    }
}
