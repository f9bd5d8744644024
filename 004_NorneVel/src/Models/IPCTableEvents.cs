/*
 * Six string names, each its member name in snake_case; two sit close to IPCLobbyEvents values,
 * one equal and one differing by a letter.
 */
namespace NorneVel.Models
{
    public static class IPCTableEvents
    {
        public const string ExtensionEvent = "extension_event";
        public const string FocusTable = "focus_table";
        public const string SendToLobby = "send_to_lobby";
        public const string ReceiveFromLobby = "receive_from_lobby";
        public const string ReceivedFromBridge = "received_from_bridge";
        public const string SendToBridge = "send_to_bridge";
        
    }
}
