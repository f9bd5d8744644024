/*
 * Callback contract through which a connector reports connection, login, logout, socket,
 * extension-response and room-join events, keyed by server address or connection parameters.
 * Because T is contravariant, a listener for a base event type also accepts derived events.
 */
using NorneVel.Models;

namespace PelleMex
{
    public interface IConnectionListener<in T>
    {
        void OnConnection(string address, T evt);

        void OnConnectionLost(string address, T evt);

        void OnHandleExtensionResponse(string address, T evt);

        void OnLogin(string address, T evt);

        void OnLoginError(string address, T evt);

        void OnLogout(string address, T evt);

        void OnReconnect(string address);

        void OnSocketError(string address, T evt);

        void OnRoomJoinSuccess(ConnectionParams connectionParams, string messageType);

        void OnRoomJoinFailed(ConnectionParams connectionParams, string messageType, string errorMessage,
            int? errorCode);

        /// <summary>
        /// Default interface method, so implementers get a no-op and need not handle ping-pong.
        /// </summary>
        public void OnPingPong(string address, T evt)
        {
        }
    }
}
