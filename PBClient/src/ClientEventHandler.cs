using NorneVel.Utils;

namespace PBClient
{
    /// <summary>
    /// Holds the current UI sink and delivers decoded events to it; events arriving while there is
    /// none are dropped.
    /// </summary>
    public static class ClientEventHandler
    {
        private static volatile IUiEventHandler _uiEventHandler;

        public static void SetUiEventHandler(IUiEventHandler uiEventHandler)
        {
            _uiEventHandler = uiEventHandler;
        }

        public static void HandleEvent(IBaseUpdateEvent updateEvent)
        {
            var handler = _uiEventHandler;
            if (handler == null)
            {
                PipeLogger.Instance.Log($"No UI handler, dropped {updateEvent.EventName}");
                return;
            }
            handler.HandleEvent(updateEvent);
        }
    }
}
