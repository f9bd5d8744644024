/*
 * Process-wide mutable connection settings, including the room-join timeout in milliseconds.
 */
namespace PelleMex
{
    public static class ConnectionConfig
    {
        public static long RoomJoinTimeoutMs = 2000;

        public static int? PartnerId = null;

    }
}
