/*
 * Unpacks a lobby message and dispatches it by its "event_type" to the API, action or centrifuge
 * handler. Each handler receives the name its type carries under its own key ("api", "action" or
 * "event_name").
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using NorneVel.Utils;

namespace _PROJECT_NEW.Scripts.UnityUtils
{
    public static class LobbyEventReceiver
    {
        public static void OnEventReceived(Dictionary<string, object> data)
        {
            if (!data.TryGetValue("event_type", out object rawEventType) || rawEventType is not string eventType)
            {
                UnityLogger.Instance.Log("Invalid or missing event type");
                return;
            }
            // The "data" entry is optional. It becomes a dictionary only when it arrived as a
            // JObject, so any other shape, or no entry, hands the handlers null.
            data.TryGetValue("data", out object rawData);

            Dictionary<string, object> dict = null;
            if (rawData is JObject jObject)
                dict = jObject.ToObject<Dictionary<string, object>>();

            // A known type whose name key is missing or not a string breaks out of the switch and
            // is logged as unhandled, the same as an unknown type.
            switch (eventType)
            {
                case "api":
                    if (data.TryGetValue("api", out object rawApiName) && rawApiName is string api)
                    {
                        LobbyApiResponseHandler.Handle(api, dict);
                        return;
                    }
                    break;
                case "action":
                    if (data.TryGetValue("action", out object rawAction) && rawAction is string actionName)
                    {
                        LobbyActionHandler.Handle(actionName, dict);
                        return;
                    }
                    break;
                case "centrifuge":
                    if (data.TryGetValue("event_name", out object rawCentrifugeEvent) && rawCentrifugeEvent is string centrifugeEvent)
                    {
                        LobbyCentrifugeEventHandler.Handle(centrifugeEvent, dict);
                        return;
                    }
                    break;
            }
            UnityLogger.Instance.Log($"Event type - {eventType} not handled");
        }
    }
}
