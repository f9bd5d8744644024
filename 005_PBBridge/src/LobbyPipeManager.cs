using NorneVel.Common;
using NorneVel.Models;
using NorneVel.Utils;
using PBNamedPipe;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO.Pipes;
using NorneVel;
using PBBridge.Diagnostics;

namespace PBBridge
{
    /// <summary>
    /// Process-wide singleton; Lazy makes the first access create exactly one instance, even from
    /// several threads.
    /// </summary>
    public class LobbyPipeManager : ClientPipeManager
    {
        private static readonly Lazy<LobbyPipeManager> SingleInstance = new(() => new LobbyPipeManager());
        
        private LobbyPipeManager()
        {
        }
        
        public static LobbyPipeManager Instance => SingleInstance.Value;

        public void StartLobbyPipeClient(ConnectionParams connectionParams, string pipeName)
        {
            StartPipeClient(connectionParams, new LobbyPipeMessageHandler(), pipeName);
        }

        protected override void OnConnectedToServer()
        {
        }

        protected override void OnClientDisconnected()
        {
        }
        
        public void StopPipeClient()
        {
            PipeLogger.Instance.LogWithFunctionName("Stopping bridge client");
            // Stops the inner pipe client directly; the empty connect and disconnect overrides
            // above do not react to it.
            _pipeManager.StopClient();
        }
    }

    /// <summary>
    /// Handles lobby-app messages on the bridge side of the pipe.
    /// </summary>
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

        private void UpdateFirebaseToken(string firebaseToken)
        {
            SeldeFen.Instance.Log($"New Firebase token received");

            // Serialize concurrent token messages and drop repeats of an unchanged token.
            lock (_podLockFbTokenUpdate)
            {
                // Checked inside the lock, so two threads delivering the same new token cannot
                // both run the failed-address retry.
                if (firebaseToken == WSConnectionManager.GetFirebaseToken())
                {
                    return;
                }

                WSConnectionManager.UpdateFirebaseToken(firebaseToken);

                // Retry the connections that failed, now with the token just received.
                WSConnectionManager.Instance.JoinAllFailedAddresses();
                // Runs while the lock is held, so a slow callback delays the next token update.
                PBBridgeApplication.OnFirebaseTokenReceived?.Invoke(firebaseToken);
            }
        }

        private void UpdateSessionKey(string sessionKey, string sessionKey2)
        {
            SeldeFen.Instance.Log($"Session key received");
            PBBridgeApplication.OnSessionKeyReceived?.Invoke(sessionKey, sessionKey2);
        }

    }
}
