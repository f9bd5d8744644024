/*
 * Static entry point that wires the bridge together. It stores the host's callbacks, starts the
 * lobby pipe client, gives PelleMex a hook for requesting a Firebase token and sets NorneVel's
 * domain and TLS configuration. Then it sets up the main-lobby and tourney-lobby connectors. The
 * callbacks are static fields invoked later by LobbyPipeMessageHandler, so token and session
 * messages handled before Init assigns them reach no callback.
 */
using System;
using System.Collections.Generic;
using NorneVel;
using PelleMex;
using PBBridge.MainLobby;
using PBBridge.TourneyLobby;
using NorneVel.Models;

namespace PBBridge
{
    public abstract class PBBridgeApplication
    {
        /// <summary>
        /// Invoked with ?.Invoke, so a null callback is simply skipped.
        /// </summary>
        public static Action<string> OnFirebaseTokenReceived;
        public static Action<string> CheckFraudActivity;
        public static Action<string, string> OnSessionKeyReceived;

        public static void Init(
            string username ,
            string fbToken,
            string sessionId,
            string lobbyPipeName,
            string mainLobbyServerIp,
            string mainTourneyServers = null,
            string workingDomain = "", string urlsToReplace = "", IEnumerable<string> tlsDomains = null,
            Action<string> onFirebaseTokenReceived = null, Action<string> checkFraudActivity = null,
            bool skipMainLobbyConnectOnLaunch = false, Action<string, string> onSessionKeyReceived = null)
        {
            // Each call overwrites all three, so a second Init without callbacks clears them.
            OnFirebaseTokenReceived = onFirebaseTokenReceived;
            CheckFraudActivity = checkFraudActivity;
            OnSessionKeyReceived = onSessionKeyReceived;
            // The pipe has no server address; the pipe name is passed both in the params and as
            // the pipe to open.
            LobbyPipeManager.Instance.StartLobbyPipeClient(new ConnectionParams("", lobbyPipeName), lobbyPipeName);
            PelleMexApplication.Instance.Init(RequestFirebaseToken);
            NorneVelApplication.Instance.SetDomainConfig(workingDomain, urlsToReplace);
            NorneVelApplication.Instance.SetTlsDomains(tlsDomains ?? Array.Empty<string>());

            // With a null or empty IP, MainLobbyManager is not initialized at all.
            if (!string.IsNullOrEmpty(mainLobbyServerIp))
            {
                MainLobbyManager.Instance.Init(username, fbToken, sessionId, new ConnectionParams(mainLobbyServerIp, "Lobby"), skipMainLobbyConnectOnLaunch);
            }
            if (mainTourneyServers != null)
            {
                // Only null skips this: an empty string still splits into one empty entry and
                // makes one connector.
                var mainTourneyServerList = mainTourneyServers.Split(','); // comma separated tourney servers IPs
                foreach (var serverIp in mainTourneyServerList)
                {
                    TourneyLobbyManager.Instance.CreateConnector(username, fbToken, sessionId, new ConnectionParams(serverIp, "Lobby"));
                }
            }
        }

        public static void SendMessageToLobby(string eventName, Dictionary<string, object> data = null)
        {
            LobbyPipeManager.Instance.SendMessageToPipe(eventName, data);
        }

        /// <summary>
        /// Handed to PelleMex as the hook it calls for a token; the lobby answers with a
        /// FirebaseTokenResponse message on the pipe.
        /// </summary>
        private static void RequestFirebaseToken()
        {
            SendMessageToLobby("firebase_token_request");
        }
    }
}
