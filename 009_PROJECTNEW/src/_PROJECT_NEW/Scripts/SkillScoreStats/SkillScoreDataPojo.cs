/*
 * Describes the JSON shape of skill-score data for Newtonsoft.Json. Root is a dictionary from a
 * string key to each player's PlayerData, and SkillScoreCompareStats indexes it by the local and
 * opponent user ids. PlayerData carries profile text, integer career totals, float SkillScore
 * values shown in the comparison bars, and lists of recent activity and top results. JsonProperty
 * attributes tie each property to its JSON key, so a C# name can change freely, but a changed key
 * string stops that field from being read.
 */
namespace _PROJECT_NEW.Scripts.SkillScoreStats
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class SkillScoreDataPojo
    {
        public class PlayerData
        {
            [JsonProperty("userName")] public string UserName { get; set; }
            [JsonProperty("fullName")] public string FullName { get; set; }
            /// <summary>
            /// Image holds the avatar id as text; SkillScoreCompareStats parses it as an int and
            /// uses 1 when parsing fails.
            /// </summary>
            [JsonProperty("image")] public string Image { get; set; }
            [JsonProperty("location")] public string Location { get; set; }
            [JsonProperty("mobile")] public string Mobile { get; set; }
            /// <summary>
            /// Kept as a raw string and formatted only for display by
            /// StringUtility.GetFormattedDate.
            /// </summary>
            [JsonProperty("regDate")] public string RegDate { get; set; }
            [JsonProperty("totalWinnings")] public int TotalWinnings { get; set; }
            [JsonProperty("tournamentWon")] public int TournamentWon { get; set; }
            [JsonProperty("tournamentCashed")] public int TournamentCashed { get; set; }
            [JsonProperty("tournamentPlayed")] public int TournamentPlayed { get; set; }
            [JsonProperty("skillScoreTournamentsPlayed")] public float SkillScoreTournamentsPlayed { get; set; }

            [JsonProperty("skillScore")] public float SkillScore { get; set; }

            /// <summary>
            /// A rank of 0 marks an unranked player in the display code: rows show "-" for
            /// non-positive values, and the rank label shows "NA" for any rank of 0 or below.
            /// </summary>
            [JsonProperty("skillScoreRank")] public float SkillScoreRank { get; set; }

            [JsonProperty("skillScoreROI")] public float SkillScoreROI { get; set; }

            [JsonProperty("skillScoreITM")] public float SkillScoreITM { get; set; }

            [JsonProperty("skillScoreFT")] public float SkillScoreFT { get; set; }

            [JsonProperty("skillScoreFirstRank")] public float SkillScoreFirstRank { get; set; }

            [JsonProperty("skillScoreCashes")] public float SkillScoreCashes { get; set; }

            [JsonProperty("skillScoreBiggestScore")]
            public float SkillScoreBiggestScore { get; set; }

            [JsonProperty("finalTables")] public int FinalTables { get; set; }
            [JsonProperty("biggestScore")] public float BiggestScore { get; set; }
            /// <summary>
            /// Recent activities reuse the TopScore shape.
            /// </summary>
            [JsonProperty("recentActivities")] public List<TopScore> RecentActivities { get; set; }
            [JsonProperty("topScores")] public List<TopScore> TopScores { get; set; }
            [JsonProperty("topScoresCash")] public List<TopScoresCash> TopScoresCash { get; set; }
            /// <summary>
            /// Nullable, so a missing or null JSON value stays null instead of becoming false.
            /// </summary>
            [JsonProperty("aicMember")] public bool? AicMember { get; set; }
            [JsonProperty("membershipExpiryDate")] public string MembershipExpiryDate { get; set; }
            [JsonProperty("isPowerActive")] public bool? IsPowerActive { get; set; }
            [JsonProperty("powerUpEndTime")] public string PowerUpEndTime { get; set; }
        }

        public class TopScore
        {
            [JsonProperty("date")] public string Date { get; set; }
            /// <summary>
            /// Nullable, so a null or absent prize stays null rather than 0.
            /// </summary>
            [JsonProperty("prize")] public double? Prize { get; set; }
            [JsonProperty("rank")] public int Rank { get; set; }
            [JsonProperty("tournamentName")] public string TournamentName { get; set; }
            /// <summary>
            /// Both spellings of the tournament name key map to separate properties, so each is
            /// filled only when the JSON uses that key.
            /// </summary>
            [JsonProperty("tournament_name")] public string TournamentNameAlt { get; set; }
            [JsonProperty("prizeCoinTypeId")] public int PrizeCoinTypeId { get; set; }
        }

        public class TopScoresCash
        {
            [JsonProperty("bigBlind")] public int BigBlind { get; set; }
            [JsonProperty("win")] public string Win { get; set; }
            [JsonProperty("tableCards")] public List<string> TableCards { get; set; }
            [JsonProperty("tableCardsRIT")] public List<object> TableCardsRIT { get; set; }

            [JsonProperty("isRIT")] public bool IsRIT { get; set; }

            [JsonProperty("playerCards")] public List<string> PlayerCards { get; set; }
            [JsonProperty("winType")] public string WinType { get; set; }
            [JsonProperty("date")] public string Date { get; set; }
        }

        /// <summary>
        /// Deserializing into Root yields the player map directly; an empty JSON object gives an
        /// empty map, and every ContainsKey check in SkillScoreCompareStats then fails.
        /// </summary>
        public class Root : Dictionary<string, PlayerData>
        {
        }
    }
}
