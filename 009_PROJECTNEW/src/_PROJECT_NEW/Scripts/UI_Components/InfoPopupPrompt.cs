/*
 * Pairs a popup type with a ShowCountLimiter: ShowIfAllowed spends one show from the user's saved
 * count, then raises AppLevelEvents.ShowPopupType for that type.
 */
using System;
using _PROJECT_NEW.Scripts.UnityUtils;

namespace _PROJECT_NEW.Scripts.UI_Components
{
    public class InfoPopupPrompt
    {
        private readonly PopupHandlerType _popupType;
        private readonly ShowCountLimiter _showCountLimiter;

        public InfoPopupPrompt(
            PopupHandlerType popupType,
            Func<UserPrefs.UserPrefData, int> readShownCount,
            Action<UserPrefs.UserPrefData, int> writeShownCount,
            Func<int?> readMaxShowCount)
        {
            _popupType = popupType;
            _showCountLimiter = new ShowCountLimiter(readShownCount, writeShownCount, readMaxShowCount);
        }

        public bool ShowIfAllowed()
        {
            // The count is saved before the event fires, and it is spent even if no listener is
            // subscribed.
            if (!_showCountLimiter.TryConsumeShow()) return false;

            AppLevelEvents.ShowPopupType?.Invoke(_popupType);
            return true;
        }
    }
}
