using _PROJECT_NEW.Scripts.Composition;
using SyteNia;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Shows the shared tooltip while the pointer is over this element. The text is either set as is
/// or given as a key, which is translated each time the tooltip opens so it follows the language.
/// </summary>
public class ToolTipListener : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private ToolTipType toolTipType = ToolTipType.MIDDLE;
    [SerializeField] private Vector2 positionOffset;
    [SerializeField] private Vector2 tipPositionOffset;

    private string _message;
    private AppStringKey? _localizedKey;
    private bool _isShowing;

    public void SetMessageText(string message)
    {
        _message = message;
        _localizedKey = null;
    }

    public void SetLocalizedKey(AppStringKey key)
    {
        _localizedKey = key;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        string message = _localizedKey.HasValue ? LanguageModule.GetTranslatedValue(_localizedKey.Value) : _message;
        if (string.IsNullOrEmpty(message)) return;

        var notification = Scoped.Get<GenericNotificationComponent>();
        if (notification == null) return;

        notification.OnShowToolTip?.Invoke(message, transform, toolTipType);
        notification.AdjustPositionByGivenFactor(positionOffset);
        notification.AdjustTipPositionByGivenFactor(tipPositionOffset);
        _isShowing = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Hide();
    }

    /// <summary>
    /// An element hidden under the pointer gets no exit event, so its tooltip is closed here.
    /// </summary>
    private void OnDisable()
    {
        Hide();
    }

    private void Hide()
    {
        if (!_isShowing) return;
        _isShowing = false;
        Scoped.Get<GenericNotificationComponent>()?.OnHideToolTip?.Invoke();
    }
}
