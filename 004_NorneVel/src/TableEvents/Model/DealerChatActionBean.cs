/*
 * Holds a hand's action log as an ordered list of GameActionMessage entries, each recording who
 * acted, in which round, the amount and the resulting round pot.
 */
using System.Collections.Generic;

namespace NorneVel.TableEvents.Model
{
    public class GameActionMessage
    {
        public long handId { get; set; }
        public string type { get; set; }
        public string roundName { get; set; }
        public string username { get; set; }
        public int? userId { get; set; }
        public string action { get; set; }
        public string newPlayerAction { get; set; }
        public double? actionAmount { get; set; }
        public double? roundTotalPot { get; set; }
        public string playerPosition { get; set; }
        /// <summary>
        /// initTimestamp (long) and initTimeStamp (string) are separate properties because C# names
        /// are case-sensitive; setting one leaves the other unchanged.
        /// </summary>
        public long initTimestamp { get; set; }
        public string initTimeStamp { get; set; }
        public double? bigBlind { get; set; }
    }

    public class DealerChatActionBean : BaseBean
    {
        public List<GameActionMessage> gameActionMessagesHistory { get; set; }

    }
}
