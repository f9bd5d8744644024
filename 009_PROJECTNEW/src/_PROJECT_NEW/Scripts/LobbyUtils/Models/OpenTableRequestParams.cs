/*
 * Holds the server address, room name, lobby id and table size for opening a table.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class OpenTableRequestParams : BaseParams
    {
        public string ServerAddress { get; set; }
        public string RoomName { get; set; }
        public int LobbyId { get; set; }
        public int TableSize { get; set; }

        /// <summary>
        /// In the argument order serverAddress comes before roomName, followed by lobbyId and then
        /// tableSize as adjacent ints.
        /// </summary>
        public OpenTableRequestParams(string serverAddress, string roomName, int lobbyId, int tableSize)
        {
            RoomName = roomName;
            ServerAddress = serverAddress;
            LobbyId = lobbyId;
            TableSize = tableSize;
        }
    }
}
