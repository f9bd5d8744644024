using NorneVel.Models;
using Sfs2X.Core;

namespace PelleMex
{
    /// <summary>
    /// Callback shapes a connector reports through: connection events per room, and room join results.
    /// </summary>
    public static class CallbackDelegate
    {
        public delegate void ConnectorCallback(ConnectionParams connectionParams, string messageType, BaseEvent evt,
            string extraMessage = null, int? errorCode = null);

        public delegate void RoomJoinCallback(ConnectionParams connectionParams, string messageType, string errorMessage,
            int? errorCode);
    }
}
