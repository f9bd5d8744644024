/*
 * Lists a tournament's tables as a string-keyed map of TableInfo. Each TableInfo holds stakes,
 * counts and a SeatInfoResponseData with one SeatResponseData per seat, and several of these
 * levels carry their own long initTimeStamp.
 */
using NorneVel.TableEvents.Model;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace NorneVel.TourneyLobbyEvents.Model
{
    public class TourneyTableListBean : BaseBean
    {
        public Dictionary<string, TableInfo> tableInfoMap { get; set; }
        /// <summary>
        /// Hides the string initTimeStamp inherited from BaseBean: a BaseBean reference sees the
        /// string property, and this type sees the long.
        /// </summary>
        public long initTimeStamp { get; set; }

    }

    public class TableMap
    {

    }

    public class TableInfo
    {
        public string tableName { get; set; }
        public string serverAddress { get; set; }
        public decimal maxStake { get; set; }
        public decimal minStake { get; set; }
        public int miniGameTypeId { get; set; }
        public int playerCount { get; set; }
        public int seatCount { get; set; }
        public SeatInfoResponseData seatInfoResponseData { get; set; }
        public long initTimeStamp { get; set; }

    }

    public class SeatInfoResponseData
    {
        public List<SeatResponseData> seatResponseDataList { get; set; }
        public bool isGameStarted { get; set; }
        public long initTimeStamp { get; set; }
    }

    public class SeatResponseData
    {
        public int seatId { get; set; }
        public string caption { get; set; }
        public string newCaption { get; set; }
        public decimal userChips { get; set; }
        /// <summary>
        /// Newtonsoft.Json binds this property to the JSON key "betAmout", so incoming data must
        /// use that spelling for the value to be read.
        /// </summary>
        [JsonPropertyAttribute("betAmout")]
        public decimal? betAmount { get; set; }
        public string userName { get; set; }
        public int userId { get; set; }
        public string lastAction { get; set; }
        public bool isAutoAction { get; set; }
        public bool isPlaying { get; set; }
        public bool optedForEVChop { get; set; }
        public int avatarId { get; set; }
        public long initTimeStamp { get; set; }
    }
}
