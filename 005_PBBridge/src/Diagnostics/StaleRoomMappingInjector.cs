using System;
using NorneVel.Utils;
using PelleMex;

namespace PBBridge.Diagnostics
{
    // E2E test support for the dead-connector callback fix:
    // a stale cached ws:// address blocks AddRoom() (TryAdd), so the new table's
    // callback delegate is never registered, SendMessage() throws with no caller catch,
    // the bridge goes silent, and the client falls back only after a full 15s → Exit.
    //
    // When CP_E2E_STALE_ROOM_ADDRESS is set (requires diagnostic_alerts=true), the given
    // roomName is bound to the named server address BEFORE the first GetConnector —
    // reproducing the production mapping that survived its dead box. The mapping is
    // only added when the room has no address yet.
    public static class StaleRoomMappingInjector
    {
        public const string AddressEnv = "CP_E2E_STALE_ROOM_ADDRESS";

        public static void InjectIfEnabled(string roomName)
        {
            var address = Environment.GetEnvironmentVariable(AddressEnv);
            // Nothing happens unless an address is set, and that check comes before the
            // diagnostic_alerts gate.
            if (string.IsNullOrWhiteSpace(address)) return;

            if (Environment.GetEnvironmentVariable("diagnostic_alerts") != "true")
            {
                return;
            }

            // An existing mapping is never replaced; only a room with no address gets the injected
            // one.
            if (WSConnectionManager.Instance.GetAddressUsingRoomName(roomName) != null)
                return;

            // Must run before the first GetConnector for this room, or the real mapping already
            // exists and the check above skips it.
            WSConnectionManager.Instance.AddRoom(roomName, address);
            SeldeFen.Instance.LogWithFunctionName(
                $"E2E injected stale mapping {roomName} -> {address}");
        }
    }
}
