/*
 * Lists tables by server address, room name and seat count.
 */
using System.Collections.Generic;
using NorneVel.TableEvents.Model;

namespace NorneVel.TourneyLobbyEvents.Model
{
    public class TourneyTableInfo
    {
        public string serverAddress { get; set; }
        public string roomName { get; set; }
        public int tableSize { get; set; }

        /// <summary>
        /// This is the only constructor and it takes all three values, so there is no parameterless
        /// way to build a TourneyTableInfo. Any code that creates one, including a deserializer,
        /// must supply all three.
        /// </summary>
        public TourneyTableInfo(string serverAddress, string roomName, int tableSize)
        {
            this.serverAddress = serverAddress;
            this.roomName = roomName;
            this.tableSize = tableSize;
        }
    }

    public class TourneyAutoOpenTablesBean : BaseBean
    {
        public List<TourneyTableInfo> tableList { get; set; }
    }
}
