using Newtonsoft.Json;

namespace RNUnity
{
    /// <summary>
    /// Sends events to an embedding host app. This program runs on its own, with no embedding
    /// host, so each event is written to the log as one JSON line that a host reading the output
    /// can pick up.
    /// </summary>
    public static class RNBridge
    {
        public static void EmitEvent(string eventName, object data)
        {
            string json = JsonConvert.SerializeObject(new { eventName, data });
            _PROJECT_NEW.Scripts.UnityUtils.UnityLogger.Instance.Log("RNBridge: " + json, true);
        }
    }
}
