/*
 * Holds tournament message payloads for Newtonsoft.Json, whose JsonProperty attributes map the
 * camelCase keys onto these properties. The outer class has no data of its own and only groups
 * three nested types, with TablePauseData nesting a NextPauseData.
 */
using Newtonsoft.Json;
using _PROJECT_NEW.Prefabs.Components;
using System.Collections.Generic;

namespace TournamentComponents
{
    public class TournamentMessageData
    {
        public TournamentMessageData()
        {

        }
        public class SpecialBountyAlertData
        {
            [JsonProperty("winnerNames")]
            public List<string> WinnerNames { get; set; }

            [JsonProperty("bountyAmount")]
            public double BountyAmount { get; set; }

            [JsonProperty("bountyType")]
            public string BountyType { get; set; }
        }

        public class TablePauseData
        {
            [JsonProperty("resumeLocation")]
            public string ResumeLocation { get; set; }

            [JsonProperty("nextPauseData")]
            public TournamentMessageData.NextPauseData NextPauseData { get; set; }

            /// <summary>
            /// Kept as the raw string; nothing here parses it.
            /// </summary>
            [JsonProperty("initTimeStamp")]
            public string InitTimeStamp { get; set; }
        }

        public class NextPauseData
        {
            [JsonProperty("numberOfPlayers")]
            public int NumberOfPlayers { get; set; }

            [JsonProperty("isToResume")]
            public bool IsToResume { get; set; }

            [JsonProperty("previouslyPaused")]
            public bool PreviouslyPaused { get; set; }

            [JsonProperty("previouslyResumed")]
            public bool PreviouslyResumed { get; set; }

            /// <summary>
            /// The resume time arrives twice, as text here and as a long in EpochTimeToResume; this
            /// class does not check that they agree.
            /// </summary>
            [JsonProperty("timeToResume")]
            public string TimeToResume { get; set; }

            [JsonProperty("blindStructureLevel")]
            public int BlindStructureLevel { get; set; }

            [JsonProperty("epochTimeToResume")]
            public long EpochTimeToResume { get; set; }
        }
    }
}
