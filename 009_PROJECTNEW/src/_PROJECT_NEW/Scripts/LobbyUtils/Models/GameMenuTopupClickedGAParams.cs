/*
 * Captures a top-up amount together with the table's mode flags, game type id, big blind and seat
 * count, all passed in by the caller rather than read from shared state.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class GameMenuTopupClickedGAParams : BaseParams
    {
        public float TopUpAmount { get; set; }
        public bool IsFreeRollTourney { get; set; }
        public string MiniGameTypeId { get; set; }
        public bool IsTournament { get; set; }
        public bool IsPracticeGame { get; set; }
        public bool IsPrivateTable { get; set; }
        public string BigBlind { get; set; }
        public bool IsSng { get; set; }
        public int GameNumberOfSeats { get; set; }

        /// <summary>
        /// Takes nine positional arguments, including five bools in a sequence broken only by
        /// strings, so two swapped bools still compile; named arguments make calls easier to check.
        /// BigBlind is a string here, unlike the float big blinds elsewhere.
        /// </summary>
        public GameMenuTopupClickedGAParams(float topUpAmount, bool isFreeRollTourney, string miniGameTypeId, bool isTournament, bool isPracticeGame, bool isPrivateTable, string bigBlind, bool isSng, int gameNumberOfSeats)
        {
            TopUpAmount = topUpAmount;
            IsFreeRollTourney = isFreeRollTourney;
            MiniGameTypeId = miniGameTypeId;
            IsTournament = isTournament;
            IsPracticeGame = isPracticeGame;
            IsPrivateTable = isPrivateTable;
            BigBlind = bigBlind;
            IsSng = isSng;
            GameNumberOfSeats = gameNumberOfSeats;
        }
    }
}
