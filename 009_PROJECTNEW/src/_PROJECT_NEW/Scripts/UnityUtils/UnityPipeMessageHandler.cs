/*
 * Receives named-pipe messages and routes them by event name, on Unity's main thread, to the
 * extension, window focus, bridge or lobby handlers. On connection it announces the table to the
 * bridge. It then asks the lobby for theme, settings, static config, init data and language
 * config, and finally sends a tile table request with force off. The handler is a lazily created
 * singleton.
 */
using global::ElveFen.Contracts;
using global::ElveFen.DependencyInjection;
using _PROJECT_NEW.Scripts.BridgeUtils;
using _PROJECT_NEW.Scripts.LobbyUtils;
using PBClient;
using NorneVel.Utils;
using PBNamedPipe;
using PBNamedPipe.Model;
using PimDeWitte.UnityMainThreadDispatcher;
using System.Collections.Generic;

namespace _PROJECT_NEW.Scripts.UnityUtils
{
    public class UnityPipeMessageHandler : IPipeMessageHandler
    {
        #region SINGLETON
        private static UnityPipeMessageHandler _instance = null;
        private UnityPipeMessageHandler() { }
        public static UnityPipeMessageHandler Instance
        {
            get
            {
                _instance ??= new UnityPipeMessageHandler();
                return _instance;
            }
        }
        #endregion

        #region MESSAGE HANDLER

        public void ProcessMessage(PipeMessage pipeMessage)
        {
            // A message without an event name is logged and dropped before anything is queued.
            if (pipeMessage.EventName == null)
            {
                PipeLogger.Instance.Log("Invalid message: EventName is null", true);
                return;
            }

            // Route is handed to the main thread dispatcher rather than run here, since Unity
            // objects may be touched only from the main thread.
            UnityMainThreadDispatcher.Dispatch(() => Route(pipeMessage));
        }

        private static void Route(PipeMessage pipeMessage)
        {
            switch (pipeMessage.EventName)
            {
                case "extension_event":
                    // Data is cast to a dictionary in the three forwarding cases; a null Data
                    // passes through as null, while any other type makes the cast throw.
                    ClientEventTransformer.HandlePipeMessage((Dictionary<string, object>)pipeMessage.Data);
                    break;
                case "focus_table":
                    IWindowFocus iWindowFocus = AppDI.Resolve<IWindowFocus>();
                    // If AppDI resolves no IWindowFocus, the focus request is ignored.
                    if (iWindowFocus == null)
                        return;
                    iWindowFocus.Focus();
                    break;
                case "received_from_bridge":
                    BridgeEventManager.OnEventReceivedFromBridge((Dictionary<string, object>)pipeMessage.Data);
                    break;
                case "receive_from_lobby":
                    LobbyEventReceiver.OnEventReceived((Dictionary<string, object>)pipeMessage.Data);
                    break;
                default:
                    PipeLogger.Instance.Log("Unknown event received at unity side", true);
                    break;
            }
        }
        #endregion

        public void OnConnected()
        {
            BridgeEventManager.SendTableInitializedEvent();
            LobbyApiRequestManager.FetchTableThemeData();
            LobbyApiRequestManager.FetchTableSettings();
            LobbyApiRequestManager.FetchAppStaticConfig();
            LobbyApiRequestManager.FetchTableInitData();
            LobbyApiRequestManager.FetchAppLanguageConfig();
            
            TableLayoutsController.SendTileTableRequest(force: false);
        }

        public void OnDisconnected()
        {
            
        }
    }
}
