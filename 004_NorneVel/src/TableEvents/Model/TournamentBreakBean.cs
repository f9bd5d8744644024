/*
 * Carries a tournament break notice: notification text, table id, interval, status, a list of
 * table names, a reschedule flag, three timestamp strings and a final-table flag.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace NorneVel.TableEvents.Model
{
    public class TournamentBreakBean : BaseBean
    {
        [JsonProperty("breakNotification")]

        public string breakNotification { get; set; } = "";

        /// <summary>
        /// tableId is an int here, while tableList holds strings and TableChatHistoryBean keeps
        /// tableId as a string, so matching them needs a conversion.
        /// </summary>
        [JsonProperty("tableId")]

        public int tableId { get; set; } = 0;

        [JsonProperty("breakInterval")]

        public int breakInterval { get; set; } = 0;

        /// <summary>
        /// breakStatus and the three timestamp strings default to null, while breakNotification
        /// defaults to empty. The timestamps are strings, so parse them before computing durations.
        /// </summary>
        [JsonProperty("breakStatus")]
        public string breakStatus { get; set; } = null;

        [JsonProperty("tableList")]
        public List<string> tableList { get; set; } = new List<string>();

        [JsonProperty("reschedule")]
        public bool reschedule { get; set; } = false;

        [JsonProperty("initTimestamp")]
        public string initTimestamp { get; set; }

        [JsonProperty("breakStartTimeStamp")]
        public string breakStartTimeStamp { get; set; }
        [JsonProperty("breakEndTimeStamp")]
        public string breakEndTimeStamp { get; set; }
        [JsonProperty("isFinalTableBreak")]
        public bool isFinalTableBreak { get; set; }
    }
}
