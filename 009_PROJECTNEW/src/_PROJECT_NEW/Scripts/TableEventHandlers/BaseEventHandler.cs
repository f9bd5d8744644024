/*
 * Supplies the shared Send helper, which passes the event name and payload (null for
 * Send<string>(name)) to the pipe manager for TableDataManager.RoomName.
 */
using Newtonsoft.Json;
using PBClient;
using UnityEngine;

namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class BaseEventHandler
    {
        protected static void Send<T>(string eventName, T data = default)
        {
            UnityPipeManager.Instance.SendSfsMessageViaPipe<object>(TableDataManager.RoomName, eventName, data);
        }
    }
}
