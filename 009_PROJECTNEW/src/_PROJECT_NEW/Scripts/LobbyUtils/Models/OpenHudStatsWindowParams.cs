/*
 * Builds the payload for opening a HUD stats window from player info, per-game stats, career data,
 * notes and the table's screen bounds. None of these classes derive from BaseParams; each one
 * writes its own dictionary with fixed camelCase keys in ToCamelCaseDict. OpenHudStatsWindowParams
 * calls the career version to fill the stats map and the player version to fill the player key.
 * Nullable player fields and empty score lists are left out of the result instead of being written
 * as null, so a missing key there means no value.
 */
using System.Collections.Generic;

namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    /// <summary>
    /// Holds the player's identity plus optional skill and membership data.
    /// </summary>
    public class OpenHudStatsWindowPlayerInfo
    {
        public string UserId { get; set; }
        public string UserName { get; set; }
        public int AvatarId { get; set; }
        public string DeviceType { get; set; }
        public bool IsSelf { get; set; }
        public int? SkillScore { get; set; }
        public int? SkillScoreRank { get; set; }
        public int? SkillScorePoints { get; set; }
        public bool? IsThreeBetMember { get; set; }
        public bool? IsPowerUpActive { get; set; }

        public Dictionary<string, object> ToCamelCaseDict()
        {
            // The five base keys are always present, and a null DeviceType is written as pc.
            var dict = new Dictionary<string, object>
            {
                { "userId", UserId },
                { "userName", UserName },
                { "avatarId", AvatarId },
                { "deviceType", DeviceType ?? "pc" },
                { "isSelf", IsSelf }
            };
            // Each nullable value adds its key only when it is set, so SkillScore 5 with every
            // other nullable left null gives six keys, including skillScore = 5.
            if (SkillScore.HasValue)
                dict["skillScore"] = SkillScore.Value;
            if (SkillScoreRank.HasValue)
                dict["skillScoreRank"] = SkillScoreRank.Value;
            if (SkillScorePoints.HasValue)
                dict["skillScorePoints"] = SkillScorePoints.Value;
            if (IsThreeBetMember.HasValue)
                dict["isThreeBetMember"] = IsThreeBetMember.Value;
            if (IsPowerUpActive.HasValue)
                dict["isPowerUpActive"] = IsPowerUpActive.Value;
            return dict;
        }
    }

    /// <summary>
    /// Holds ten integer HUD stats.
    /// </summary>
    public class OpenHudStatsGameStatEntry
    {
        public int Vpip { get; set; }
        public int Pfr { get; set; }
        public int ThreeBet { get; set; }
        public int FoldToThreeBet { get; set; }
        public int Cbet { get; set; }
        public int FoldToCbet { get; set; }
        public int Steal { get; set; }
        public int CheckRaise { get; set; }
        public int Wtsd { get; set; }
        public int Wsd { get; set; }

        /// <summary>
        /// Always returns all ten keys, zeros included.
        /// </summary>
        public Dictionary<string, object> ToCamelCaseDict()
        {
            return new Dictionary<string, object>
            {
                { "vpip", Vpip },
                { "pfr", Pfr },
                { "threeBet", ThreeBet },
                { "foldToThreeBet", FoldToThreeBet },
                { "cbet", Cbet },
                { "foldToCbet", FoldToCbet },
                { "steal", Steal },
                { "checkRaise", CheckRaise },
                { "wtsd", Wtsd },
                { "wsd", Wsd }
            };
        }
    }

    /// <summary>
    /// Holds career totals plus score lists whose entries are already dictionaries.
    /// </summary>
    public class OpenHudStatsCareerData
    {
        public float TotalWinnings { get; set; }
        public int TournamentWon { get; set; }
        public int TournamentCashed { get; set; }
        public int TournamentPlayed { get; set; }
        public float BiggestScore { get; set; }
        public int FinalTables { get; set; }
        public List<Dictionary<string, object>> TopScores { get; set; }
        public List<Dictionary<string, object>> RecentScores { get; set; }

        public Dictionary<string, object> ToCamelCaseDict()
        {
            // The six numeric keys are always written.
            var dict = new Dictionary<string, object>
            {
                { "totalWinnings", TotalWinnings },
                { "tournamentWon", TournamentWon },
                { "tournamentCashed", TournamentCashed },
                { "tournamentPlayed", TournamentPlayed },
                { "biggestScore", BiggestScore },
                { "finalTables", FinalTables }
            };
            // A score list is added only when it is non-null and non-empty, so both null and an
            // empty list leave the key out; when added, the list object itself is stored.
            if (TopScores != null && TopScores.Count > 0)
                dict["topScores"] = TopScores;
            if (RecentScores != null && RecentScores.Count > 0)
                dict["recentScores"] = RecentScores;
            return dict;
        }
    }

    /// <summary>
    /// Holds the colour and text of a player note.
    /// </summary>
    public class OpenHudStatsWindowNotes
    {
        public string Color { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// A null colour or message becomes an empty string, so both keys always hold strings.
        /// </summary>
        public Dictionary<string, object> ToCamelCaseDict()
        {
            return new Dictionary<string, object>
            {
                { "color", Color ?? "" },
                { "message", Message ?? "" }
            };
        }
    }

    /// <summary>
    /// Top-level payload that combines the room, player, mode flags, game types, stats and table
    /// bounds.
    /// </summary>
    public class OpenHudStatsWindowParams
    {
        public string RoomName { get; set; }
        public OpenHudStatsWindowPlayerInfo Player { get; set; }
        public bool AicEnabled { get; set; }
        public bool IsCashGame { get; set; }
        public bool IsFreeGame { get; set; }
        public bool IsPrivateTable { get; set; }
        public string GameMode { get; set; }
        public string GameType { get; set; }
        public string[] MiniGameTypes { get; set; }
        public Dictionary<string, OpenHudStatsGameStatEntry> GameStats { get; set; }
        public OpenHudStatsCareerData CareerStats { get; set; }
        public OpenHudStatsWindowNotes Notes { get; set; }
        public int TableSize { get; set; }
        public int CoinType { get; set; }
        public int LobbyId { get; set; }
        /// <summary>
        /// Table position and size, emitted together under tableBounds.
        /// </summary>
        public float TablePositionX { get; set; }
        public float TablePositionY { get; set; }
        public float TableWidth { get; set; }
        public float TableHeight { get; set; }

        public Dictionary<string, object> ToCamelCaseDict()
        {
            // The stats map holds careerStats only when CareerStats is set; otherwise it stays
            // empty, but the stats key is still written.
            var dict = new Dictionary<string, object>();
            if (CareerStats != null)
            {
                dict["careerStats"] = CareerStats.ToCamelCaseDict();
            }
            
            // Null defaults apply here: GameMode becomes cash, GameType becomes an empty string
            // and MiniGameTypes becomes an empty array, while a null Player or RoomName is written
            // as null. tableBounds nests the four float values under x, y, width and height.
            return new Dictionary<string, object>
            {
                { "roomName", RoomName }, { "player", Player?.ToCamelCaseDict() },
                { "aicEnabled", AicEnabled }, { "isCashGame", IsCashGame },
                { "isFreeGame", IsFreeGame },
                { "isPrivateTable", IsPrivateTable },
                { "gameMode", GameMode ?? "cash" },
                { "coinType", CoinType },
                { "lobbyId", LobbyId },
                { "gameType", GameType ?? "" },
                { "miniGameTypes", MiniGameTypes ?? new string[0] },
                { "stats", dict },
                { "tableSize", TableSize },
                { "tableBounds",
                    new Dictionary<string, object>
                    {
                        { "x", TablePositionX }, { "y", TablePositionY },
                        { "width", TableWidth }, { "height", TableHeight }
                    }
                }
            };
        }
    }
}
