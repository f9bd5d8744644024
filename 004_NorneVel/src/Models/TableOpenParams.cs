/*
 * Extends ConnectionParams with table settings that Newtonsoft maps to camelCase JSON names; the
 * inherited Address and RoomName have no attribute, so they keep their C# names.
 */
using Newtonsoft.Json;

namespace NorneVel.Models
{
	public class TableOpenParams : ConnectionParams
	{
        [JsonProperty("isSuspectedFraud")]
        public bool IsSuspectedFraud;

        [JsonProperty("tableSize")]
        public int TableSize;

        [JsonProperty("theme")]
        public string Theme;

        /// <summary>
        /// A plain int, not the LobbyId enum, so any number is accepted.
        /// </summary>
        [JsonProperty("lobbyId")]
        public int LobbyId;

        [JsonProperty("isStateBanned")]
        public bool IsStateBanned;

        [JsonProperty("startTime")]
        public int StartTime;

        [JsonProperty("endTime")]
        public int EndTime;

        /// <summary>
        /// Not a constructor argument, so it stays null until set after construction.
        /// </summary>
        [JsonProperty("pipeName")]
        public string PipeName;

        public TableOpenParams(string address, string roomName, bool isSuspectedFraud, int tableSize, string theme, int lobbyId, bool isStateBanned, int startTime, int endTime) : base(address, roomName)
		{
            IsSuspectedFraud = isSuspectedFraud;
            TableSize = tableSize;
            Theme = theme;
            LobbyId = lobbyId;
            IsStateBanned = isStateBanned;
            StartTime = startTime;
            EndTime = endTime;
        }
	}
}
