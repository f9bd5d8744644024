/*
 * Carries a game id, the big blind as a string, a list type, practice and tournament flags, and an
 * optional previous leaderboard id for a leaderboard API call.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class LeaderboardApiParams : BaseParams
    {
        public string GameId { get; set; }
        public string GameBigBlind { get; set; }
        public string ListType { get; set; }
        public bool IsPracticeGame { get; set; }
        public bool IsTournament { get; set; }
        public string PreviousLeaderboardId { get; set; }

        /// <summary>
        /// Omitted optional arguments give false, false and an empty string, so
        /// PreviousLeaderboardId is emitted as an empty string rather than null.
        /// </summary>
        public LeaderboardApiParams(string gameId, string gameBigBlind, string listType, bool isPracticeGame = false, bool isTournament = false, string previousLeaderboardId = "")
        {
            IsTournament = isTournament;
            PreviousLeaderboardId = previousLeaderboardId;
            GameId = gameId;
            GameBigBlind = gameBigBlind;
            ListType = listType;
            IsPracticeGame = isPracticeGame;
        }
    }
}
