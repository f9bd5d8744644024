/*
 * Abstract base for a connector whose client, listener, outgoing request and last-joined-room
 * types are supplied as T1 to T4. Subclasses implement the transport work: adding and removing
 * listeners, sending requests, joining, leaving and looking up rooms, and disconnecting. This base
 * only keeps connection, login, reconnect and ping flags behind accessors that subclasses set.
 * Outside code can read only whether a login or a connection is in progress.
 */
using System.Collections.Concurrent;
using NorneVel;
using NorneVel.Models;
using PelleMex.EventService;
using PelleMex.Model;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sentry;

namespace PelleMex
{
    public abstract class CoreConnector<T1, T2, T3, T4>
    {
        /// <summary>
        /// Attempt counters for subclasses; nothing in this base reads, increments or resets them.
        /// </summary>
        protected int ReconnectAttemptCount;
        protected int LoginAttemptCount;
        private bool _isConnected;
        private bool _isLoginInProgress;
        private bool _isConnectionInProgress;
        private bool _willReconnect;
        private bool _isReconnectedAfterJoiningTable;
        /// <summary>
        /// Starts true, so IsPingReceived reports true until a subclass clears it.
        /// </summary>
        private bool _pingReceived = true;

        public abstract T1 GetConnectorClient();

        protected abstract void AddConnectorListener(string eventName, T2 listener);

        protected abstract bool IsClientNull();

        protected abstract void RemoveConnectorListener(string eventName, T2 listener);

        //to destroy all events on connector in order to avoid memory leaks
        protected abstract void RemoveAllConnectorListener(string message);

        public abstract bool SendConnectorEvent(T3 request);

        public abstract bool IsConnectorConnected();


        /// <summary>
        /// The callback defaults to null, so callers may omit it.
        /// </summary>
        public abstract void JoinRoom(ConnectionParams connectionParams,
            CallbackDelegate.RoomJoinCallback roomJoinCallback = null);

        public abstract void LeaveRoom(string roomName);

        public abstract Room GetRoomByName(string roomName);

        protected abstract T4 GetLastJoinedRoom();


        // this method is used to  disconnect with connector
        public abstract void DisconnectConnector(bool willReconnect = false, string errorMessage = null);

        /// <summary>
        /// Only subclasses can read or change the connected flag; outside callers go through
        /// IsConnectorConnected instead.
        /// </summary>
        protected bool IsConnected()
        {
            return _isConnected;
        }

        protected void SetIsConnected(bool connected)
        {
            _isConnected = connected;
        }

        public bool IsLoginInProgress()
        {
            return _isLoginInProgress;
        }

        protected void SetLoginInProgress(bool loginInProgress)
        {
            _isLoginInProgress = loginInProgress;
        }

        public bool IsConnectionInProgress()
        {
            return _isConnectionInProgress;
        }

        protected void SetConnectionInProgress(bool connectionInProgress)
        {
            _isConnectionInProgress = connectionInProgress;
        }

        protected bool IsPingReceived()
        {
            return _pingReceived;
        }

        protected void SetPingReceived(bool pingReceived)
        {
            _pingReceived = pingReceived;
        }

        /// <summary>
        /// The reconnect flag is stored here but only read or written by subclasses.
        /// </summary>
        protected bool GetWillReconnect()
        {
            return _willReconnect;
        }

        protected void SetWillReconnect(bool willReconnect)
        {
            _willReconnect = willReconnect;
        }
    }
}
