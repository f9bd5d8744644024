/*
 * Describes a HUD stats request: the game and mini game types, the users to look up, the period,
 * table size, coin type and lobby, and whether the period changed.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class HudStatsParams : BaseParams
    {
        public int CoinType { get; set; }
        public string[] MiniGameTypes { get; set; }
        public string GameType { get; set; }
        public string[] UserIds { get; set; }
        public int TableSize { get; set; }
        public int Period { get; set; }
        public int LobbyId { get; set; }
        public bool PeriodChanged { get; set; }

        /// <summary>
        /// period, tableSize, coinType and lobbyId are four adjacent ints in that order, which
        /// differs from the property order; periodChanged defaults to false.
        /// </summary>
        public HudStatsParams(string gameType, string[] miniGameTypes, string[] userIds, int period, int tableSize,
            int coinType ,int lobbyId, bool periodChanged = false)
        {
            GameType = gameType;
            MiniGameTypes = miniGameTypes;
            UserIds = userIds;
            Period = period;
            TableSize = tableSize;
            CoinType = coinType;
            LobbyId = lobbyId;
            PeriodChanged = periodChanged;
        }
    }
}
