using System.Collections.Generic;
using NorneVel.Diagnostics;
using NorneVel.Models;
using NorneVel.Utils;
using PelleMex;

namespace PBBridge.Diagnostics
{
    /// <summary>
    /// Reports a tournament-lobby request about to go out for a room the client has not joined:
    /// logged and sent to the lobby app as diagnostic_null_room {room_name, request_id}.
    /// </summary>
    public static class TourneyNullRoomAlert
    {
        public static void CheckAndEmit(string roomName, string requestId)
        {
            var hasRoom = !string.IsNullOrEmpty(roomName) && WSConnectionManager.Instance.GetSfsRoom(roomName) != null;
            if (!NullRoomTournamentAlert.ShouldAlert(requestId, hasRoom))
            {
                return;
            }
            SeldeFen.Instance.Error($"Tournament request {requestId} has no joined room {roomName}");
            LobbyPipeManager.Instance.SendMessageToPipe(IPCLobbyEvents.DiagnosticNullRoom, new Dictionary<string, object>
            {
                { "room_name", roomName },
                { LobbyPipeConstants.RequestId, requestId },
            });
        }
    }
}
