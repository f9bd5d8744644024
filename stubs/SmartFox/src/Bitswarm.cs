// Stand-in for the SmartFox client library (Sfs2X): Sfs2X.Bitswarm (the socket engine). Wire format to
// the server stand-in: one JSON object per line (UTF-8, '\n'-terminated), kind in "t".
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;
using Sfs2X.Core;
using Sfs2X.Core.Sockets;
using Sfs2X.Util;

namespace Sfs2X.Bitswarm
{
    public interface ISocketClient
    {
        ISocketLayer Socket { get; }
    }

    public class BitSwarmClient : ISocketClient
    {
        // Every connect, write and disconnect goes through whatever layer is in this field.
        private ISocketLayer socket;
        private readonly SmartFox sfs;
        private readonly ThreadManager threadManager;
        private readonly List<byte> pending = new List<byte>();
        private readonly object stateLock = new object();
        private bool connected;
        private bool manualDisconnect;
        private string serverReason;

        internal BitSwarmClient(SmartFox sfs)
        {
            this.sfs = sfs;
            threadManager = new ThreadManager(data => socket.Write(data));
            socket = new TcpSocketLayer
            {
                OnConnect = OnSocketConnect,
                OnDisconnect = OnSocketDisconnect,
                OnData = OnSocketData,
                OnError = OnSocketError
            };
        }

        public ISocketLayer Socket => socket;

        public ThreadManager ThreadManager => threadManager;

        internal bool Connected
        {
            get { lock (stateLock) return connected; }
        }

        internal void Connect(string host, int port)
        {
            lock (stateLock)
            {
                manualDisconnect = false;
                serverReason = null;
                pending.Clear();
            }
            socket.Connect(host, port);
        }

        internal void Send(JObject message)
        {
            threadManager.EnqueueOut(Encoding.UTF8.GetBytes(message.ToString(Newtonsoft.Json.Formatting.None) + "\n"));
        }

        internal void Disconnect()
        {
            lock (stateLock) manualDisconnect = true;
            socket.Disconnect();
        }

        /// <summary>Drops the socket as if the network failed: listeners get CONNECTION_LOST (unknown).</summary>
        internal void Kill()
        {
            socket.Kill();
            OnSocketDisconnect(null);
        }

        private void OnSocketConnect()
        {
            lock (stateLock) connected = true;
            threadManager.Start();
            threadManager.EnqueueIn(() => sfs.HandleConnection(true, null));
        }

        private void OnSocketError(string message, SocketError error)
        {
            if (!Connected)
            {
                sfs.HandleConnection(false, message);
                return;
            }
            RunIn(() => sfs.Dispatch(SFSEvent.SOCKET_ERROR, new Dictionary<string, object> { { "errorMessage", message } }));
        }

        private void OnSocketDisconnect(string reason)
        {
            string lostReason;
            lock (stateLock)
            {
                if (!connected) return;
                connected = false;
                lostReason = manualDisconnect ? ClientDisconnectionReason.MANUAL : serverReason ?? ClientDisconnectionReason.UNKNOWN;
            }
            RunIn(() =>
            {
                threadManager.Stop();
                sfs.HandleConnectionLost(lostReason);
            });
        }

        private void OnSocketData(byte[] data)
        {
            var lines = new List<string>();
            lock (stateLock)
            {
                foreach (var b in data)
                {
                    if (b != (byte)'\n')
                    {
                        pending.Add(b);
                        continue;
                    }
                    lines.Add(Encoding.UTF8.GetString(pending.ToArray()));
                    pending.Clear();
                }
            }

            foreach (var line in lines)
            {
                if (string.IsNullOrWhiteSpace(line)) continue;
                JObject message;
                try
                {
                    message = JObject.Parse(line);
                }
                catch (Exception ex)
                {
                    sfs.Logger.Log(Logging.LogLevel.WARN, "Bad message from server: " + ex.Message);
                    continue;
                }

                // The server names the reason (by id) just before it closes the connection.
                if ((string)message["t"] == "dc")
                {
                    lock (stateLock) serverReason = ClientDisconnectionReason.GetReason((int?)message["reason"] ?? -1);
                    continue;
                }
                threadManager.EnqueueIn(() => sfs.HandleMessage(message));
            }
        }

        // On the in thread while it runs (keeps order with received messages), else on the caller.
        private void RunIn(Action action)
        {
            if (threadManager.IsRunning) threadManager.EnqueueIn(action);
            else action();
        }
    }
}
