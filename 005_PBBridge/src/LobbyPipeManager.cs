/*
 * Connects the bridge to the lobby process as a named-pipe client and sends each lobby message on
 * to the table, main-lobby, tourney-lobby or table-layout code. LobbyPipeManager is a lazily
 * created singleton that gives each started client a new LobbyPipeMessageHandler. ProcessMessage
 * switches on the event name and reads typed values from the message's Data dictionary. Username,
 * token and session id fall back to WSConnectionManager's current values when absent. A new
 * Firebase token is applied under a lock, which skips repeats, retries the failed connections and
 * then tells the application callback.
 */
using NorneVel.Models;
using NorneVel.Utils;
using PBNamedPipe;
using PBNamedPipe.Model;
using PelleMex;
using PBBridge.MainLobby;
using PBBridge.TourneyLobby;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO.Pipes;
using NorneVel;
using PBBridge.Diagnostics;
using PBBridge.TableLayout;

namespace PBBridge
{
    public class LobbyPipeManager : ClientPipeManager
    {
        /// <summary>
        /// Lazy builds the single instance on first access to Instance; the private constructor
        /// keeps any other code from making more.
        /// </summary>
        private static readonly Lazy<LobbyPipeManager> SingleInstance = new(() => new LobbyPipeManager());
        
        private LobbyPipeManager()
        {
        }
        
        public static LobbyPipeManager Instance => SingleInstance.Value;

        /// <summary>
        /// A fresh handler is made per start, so the handler's token lock belongs to that pipe
        /// client.
        /// </summary>
        public void StartLobbyPipeClient(ConnectionParams connectionParams, string pipeName)
        {
            StartPipeClient(connectionParams, new LobbyPipeMessageHandler(), pipeName);
        }

        /// <summary>
        /// Nothing to do here; the handler's OnConnected and OnDisconnected write the connect and
        /// disconnect log lines.
        /// </summary>
        protected override void OnConnectedToServer()
        {
        }

        protected override void OnClientDisconnected()
        {
        }
        
        public void StopPipeClient()
        {
            PipeLogger.Instance.LogWithFunctionName("Stopping bridge client");
            _pipeClient.StopClient();
        }
    }

    public class LobbyPipeMessageHandler : IPipeMessageHandler
    {
        private readonly object _podLockFbTokenUpdate = new object();

        public void OnConnected()
        {
            PipeLogger.Instance.Log("Connected to lobby");
        }

        public void OnDisconnected()
        {
            PipeLogger.Instance.Log("Disconnected from lobby");
        }

        /// <summary>
        /// Routes one lobby message to the bridge's entry point for it. Values are read from Data
        /// under the LobbyPipeConstants keys; credentials left out fall back to the ones in use.
        /// Runs on the pipe's read thread; a failing message is logged and the next one is read.
        /// </summary>
        public void ProcessMessage(PipeMessage pipeMessage)
        {
            // A null message, or Data that is not a Dictionary<string, object>, becomes an empty
            // dictionary, so the getters below give null, 0 or false instead of throwing; a null
            // event name falls to the default case.
            var data = pipeMessage?.Data as Dictionary<string, object> ?? new Dictionary<string, object>();
            PipeLogger.Instance.LogWithFunctionName($"Lobby message - {pipeMessage?.EventName}");
            try
            {
                switch (pipeMessage?.EventName)
                {
                    case IPCLobbyEvents.OpenTable:
                        // A missing number becomes 0 and a missing flag false, so a message
                        // without TableSize opens the table with size 0.
                        TableManager.Instance.OpenTable(GetUsername(data), GetFbToken(data), GetSessionId(data),
                            GetString(data, LobbyPipeConstants.ServerIp), GetString(data, LobbyPipeConstants.RoomName),
                            GetBool(data, LobbyPipeConstants.IsSuspectedFraud), GetInt(data, LobbyPipeConstants.TableSize),
                            GetString(data, LobbyPipeConstants.Theme), GetInt(data, LobbyPipeConstants.LobbyId),
                            GetBool(data, LobbyPipeConstants.IsStateBanned), GetInt(data, LobbyPipeConstants.StartTime),
                            GetInt(data, LobbyPipeConstants.EndTime));
                        break;
                    case IPCLobbyEvents.SendToMainLobby:
                        MainLobbyManager.RouteEventFromLobby(data);
                        break;
                    case IPCLobbyEvents.SendToTournamentLobby:
                        TourneyLobbyManager.Instance.OnExtensionRequestReceivedFromLobby(data);
                        break;
                    case IPCLobbyEvents.SendExtensionRequest:
                        TableManager.Instance.OnExtensionRequestReceivedFromLobby(data);
                        break;
                    case IPCLobbyEvents.ConnectToMainLobby:
                        MainLobbyManager.ConnectLobby(GetString(data, LobbyPipeConstants.LobbyType), GetUsername(data),
                            GetFbToken(data), GetSessionId(data), GetString(data, LobbyPipeConstants.ServerIp));
                        break;
                    case IPCLobbyEvents.DisconnectMainLobby:
                        MainLobbyManager.DisconnectLobby(GetString(data, LobbyPipeConstants.ServerIp));
                        break;
                    case IPCLobbyEvents.FirebaseTokenResponse:
                        UpdateFirebaseToken(GetString(data, LobbyPipeConstants.FBToken));
                        break;
                    case IPCLobbyEvents.SessionKey:
                        UpdateSessionKey(GetString(data, "sessionKey"), GetString(data, "sessionKey2"));
                        break;
                    case IPCLobbyEvents.UpdateTournamentServer:
                        // Comma separated, as the tourney server list given at start.
                        foreach (var serverIp in GetString(data, LobbyPipeConstants.TourneyServerIp)?.Split(',') ?? new string[0])
                        {
                            // Each listed server gets its own connector on the room "Lobby".
                            TourneyLobbyManager.Instance.CreateConnector(GetUsername(data), GetFbToken(data), GetSessionId(data), new ConnectionParams(serverIp, "Lobby"));
                        }
                        break;
                    case IPCLobbyEvents.UpdatedTlsServers:
                        // A JSON array or a comma separated string.
                        data.TryGetValue(LobbyPipeConstants.TlsDomains, out var tlsDomains);
                        // Array items are cast to string. A string is split with empty entries
                        // dropped, so "a,,b" gives two domains. Any other value gives an empty
                        // list.
                        NorneVelApplication.Instance.SetTlsDomains(tlsDomains is JArray array
                            ? array.Select(domain => (string)domain)
                            : (tlsDomains as string)?.Split(',', StringSplitOptions.RemoveEmptyEntries) ?? new string[0]);
                        break;
                    case IPCLobbyEvents.ReplaceTable:
                        TableManager.Instance.ReplaceTable(GetString(data, LobbyPipeConstants.PreviousRoom),
                            GetString(data, LobbyPipeConstants.NewRoom), GetString(data, LobbyPipeConstants.ServerAddress));
                        break;
                    // Tables are quit first, then this handler stops the pipe client it is running
                    // under.
                    case IPCLobbyEvents.Stop:
                        TableManager.Instance.QuitAllTables();
                        LobbyPipeManager.Instance.StopPipeClient();
                        break;
                    case IPCLobbyEvents.GetConnectionStatus:
                        // Answers on the same event name, with the network stats serialized to a
                        // string under data.
                        LobbyPipeManager.Instance.SendMessageToPipe(IPCLobbyEvents.GetConnectionStatus, new Dictionary<string, object>
                        {
                            { LobbyPipeConstants.Data, BaseUtils.ConvertToString(WSConnectionManager.Instance.GetCurrentNetworkStats()) }
                        });
                        break;
                    // The whole message goes to the table, which reads event_type and data from it.
                    case IPCLobbyEvents.SendToTable:
                        // RoomName selects the table; the unchanged lobby dictionary goes as the
                        // payload.
                        TableManager.Instance.SendMessageToPipe(IPCTableEvents.ReceiveFromLobby, GetString(data, LobbyPipeConstants.RoomName), data);
                        break;
                    case IPCLobbyEvents.SendToAllTables:
                        TableManager.Instance.SendMessageToAllTablePipes(IPCTableEvents.ReceiveFromLobby, data);
                        break;
                    case IPCLobbyEvents.FocusTable:
                        // No payload: the event name alone tells the table to take focus.
                        TableManager.Instance.SendMessageToPipe(IPCTableEvents.FocusTable, GetString(data, LobbyPipeConstants.RoomName), null);
                        break;
                    case IPCLobbyEvents.OgeTableLayoutRequestReceived:
                        TableLayoutManager.OgeTableLayoutRequest(data);
                        break;
                    case IPCLobbyEvents.OgeTablePositionsReceived:
                        TableLayoutManager.OgeTablePositionReceived(data);
                        break;
                    // The lobby's message is the table's FraudMessage {action, action_details}; each
                    // open table shows it as a detected fraud.
                    case IPCLobbyEvents.FraudMessage:
                        // The whole lobby dictionary is serialized into one string under the data
                        // parameter and sent to every open table.
                        TableManager.Instance.SendMessageToAllTablePipes("received_from_bridge", new Dictionary<string, object>
                        {
                            { IPCBridgeEvents.Params.EventType, IPCBridgeEvents.Events.FraudDetected },
                            { IPCBridgeEvents.Params.Data, BaseUtils.ConvertToString(data) }
                        });
                        break;
                    default:
                        // An unknown event is only logged, not treated as an error.
                        PipeLogger.Instance.Log($"Unknown lobby event - {pipeMessage?.EventName}");
                        break;
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a conversion error in GetInt or GetBool, is logged and that
                // message is skipped; it is not rethrown.
                PipeLogger.Instance.ErrorWithFunctionName(e);
            }
        }

        private static string GetString(Dictionary<string, object> data, string key)
        {
            // A present key with a null value gives null; anything else is converted with
            // ToString, so 5 becomes "5".
            return data.TryGetValue(key, out var value) ? value?.ToString() : null;
        }

        private static int GetInt(Dictionary<string, object> data, string key)
        {
            // Convert.ToInt32 takes numbers and numeric strings: "12" gives 12 and 3.6 gives 4;
            // "abc" throws FormatException, which ProcessMessage catches.
            return data.TryGetValue(key, out var value) && value != null ? Convert.ToInt32(value) : 0;
        }

        private static bool GetBool(Dictionary<string, object> data, string key)
        {
            // Convert.ToBoolean accepts a bool, "true" or "false" in any case, or a number where
            // nonzero is true; other strings throw.
            return data.TryGetValue(key, out var value) && value != null && Convert.ToBoolean(value);
        }

        /// <summary>
        /// Only null triggers the fallback, so an empty string sent by the lobby is used as given.
        /// </summary>
        private static string GetUsername(Dictionary<string, object> data) => GetString(data, LobbyPipeConstants.Username) ?? WSConnectionManager.GetUserName();
        private static string GetFbToken(Dictionary<string, object> data) => GetString(data, LobbyPipeConstants.FBToken) ?? WSConnectionManager.GetFirebaseToken();
        private static string GetSessionId(Dictionary<string, object> data) => GetString(data, LobbyPipeConstants.SessionId) ?? WSConnectionManager.GetSessionId();

        private void UpdateFirebaseToken(string firebaseToken)
        {
            SeldeFen.Instance.Log($"New Firebase token received");

            // Serialize concurrent token messages and drop repeats of an unchanged token.
            lock (_podLockFbTokenUpdate)
            {
                // An unchanged token returns here, so a repeated message causes no reconnect.
                if (firebaseToken == WSConnectionManager.GetFirebaseToken())
                {
                    return;
                }

                WSConnectionManager.UpdateFirebaseToken(firebaseToken);

                // Retry the connections that failed, now with the token just received.
                WSConnectionManager.Instance.JoinAllFailedAddresses();
                // The callback runs while the lock is held, so a second token message waits until
                // it returns.
                PBBridgeApplication.OnFirebaseTokenReceived?.Invoke(firebaseToken);
            }
        }

        private void UpdateSessionKey(string sessionKey, string sessionKey2)
        {
            SeldeFen.Instance.Log($"Session key received");
            // Nothing is compared or locked here; both keys go to the callback on every message,
            // as null when missing.
            PBBridgeApplication.OnSessionKeyReceived?.Invoke(sessionKey, sessionKey2);
        }

    }
}
