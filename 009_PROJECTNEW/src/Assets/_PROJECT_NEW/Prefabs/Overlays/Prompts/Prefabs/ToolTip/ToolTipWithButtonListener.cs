using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets._PROJECT_NEW.Prefabs.Overlays.Prompts.Prefabs.ToolTip
{
    /// <summary>
    /// Shows the shared tooltip with a button while the pointer is over this element. The pointer
    /// may move onto the tooltip to press its button: GenericToolTip hides it only once the pointer
    /// is over neither.
    /// </summary>
    public class ToolTipWithButtonListener : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private string _message;
        private string _buttonText;
        private Action _onClickAction;
        private ToolTipType _toolTipType = ToolTipType.MIDDLE;
        private bool _useOffset;
        private Vector2 _positionOffset;
        private Vector2 _tipPositionOffset;

        public void SetMessageText(string message) => _message = message;

        public void SetButtonText(string text) => _buttonText = text;

        public void SetButtonOnClickAction(Action action) => _onClickAction = action;

        public void SetToolTypePlace(ToolTipType type) => _toolTipType = type;

        /// <summary>
        /// With useOffset false the tooltip opens at the element itself and the offsets are kept
        /// for a later call.
        /// </summary>
        public void SetPositionOffset(bool useOffset, Vector2 positionOffset, Vector2 tipPositionOffset)
        {
            _useOffset = useOffset;
            _positionOffset = positionOffset;
            _tipPositionOffset = tipPositionOffset;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            var toolTip = GenericToolTip.Instance;
            if (toolTip == null || string.IsNullOrEmpty(_message)) return;

            toolTip.OnIconPointerEnter();
            toolTip.onClickAction = _onClickAction;
            toolTip.OnShowToolTip?.Invoke(_message, transform, _toolTipType);
            if (_buttonText != null) toolTip.SetButtonText(_buttonText);
            if (_useOffset)
            {
                toolTip.AdjustPositionByGivenFactor(_positionOffset);
                toolTip.AdjustTipPositionByGivenFactor(_tipPositionOffset);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            GenericToolTip.Instance?.OnIconPointerExit();
        }

        public void HideToolTip()
        {
            GenericToolTip.Instance?.HideToolTip();
        }
    }
}
