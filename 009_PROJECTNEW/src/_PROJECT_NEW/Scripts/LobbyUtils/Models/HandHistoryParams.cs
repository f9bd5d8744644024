/*
 * Gathers the values a hand history request carries for one table: identity, theme, blinds, card
 * and seat counts, stack display choices and game mode flags. Every value comes from the
 * constructor except HandId.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class HandHistoryParams : BaseParams
    {
        public string BackCard { get; set; }
        public string FrontCard { get; set; }
        public string TableTheme { get; set; }
        public float GameBigBlind { get; set; }
        public string GameId { get; set; }
        public float GameSmallBlind { get; set; }
        public string Id { get; set; }
        public bool IsTourney { get; set; }
        public string ListType { get; set; }
        public int NumberOfCards { get; set; }
        public int NumberOfPlayers { get; set; }
        public string RoomId { get; set; }
        public string TableId { get; set; }
        public bool ShowStackInBBCashGames { get; set; }
        public bool ShowStackInBBTournaments { get; set; }
        public string UniquePlayerId { get; set; }
        public string WindowTitle { get; set; }
        public bool IsCashGame { get; set; }
        public bool IsSng { get; set; }
        public bool IsPrivateTable { get; set; }
        /// <summary>
        /// TourneyId is an int, while the other identifiers are strings.
        /// </summary>
        public int TourneyId { get; set; }
        public bool IsInteractiveRIT { get; set; }
        public bool IsAof { get; set; }
        public bool IsPracticeGame { get; set; }
        /// <summary>
        /// Not a constructor argument. It starts at -1 until set through its public setter, and
        /// ToDictionary emits whatever value it holds.
        /// </summary>
        public long HandId { get; set; }

        /// <summary>
        /// Takes twenty-four positional parameters, and several neighbours share a type, such as
        /// gameBigBlind and gameSmallBlind, numberOfCards and numberOfPlayers, and the two
        /// show-stack flags, so a swapped pair still compiles. The parameter order also differs
        /// from the property declaration order.
        /// </summary>
        public HandHistoryParams(string id, string roomId, string tableId, string gameId, string listType,
            bool isTourney, string tableTheme, string frontCard, string backCard, float gameBigBlind,
            float gameSmallBlind,int numberOfCards, int numberOfPlayers, bool showStackInBbCashGames,
            bool showStackInBbTournaments, string uniquePlayerId, string windowTitle, bool isCashGame,
            bool isSng, bool isPrivateTable, int tourneyId, bool isInteractiveRIT, bool isAOF, bool isPracticeGame)
        {
            // Dictionary keys follow the property names, not the parameters, so isAOF is emitted
            // under the converted form of IsAof.
            Id = id;
            RoomId = roomId;
            TableId = tableId;
            GameId = gameId;
            ListType = listType;
            IsTourney = isTourney;
            TableTheme = tableTheme;
            FrontCard = frontCard;
            BackCard = backCard;
            GameBigBlind = gameBigBlind;
            GameSmallBlind = gameSmallBlind;
            NumberOfCards = numberOfCards;
            NumberOfPlayers = numberOfPlayers;
            ShowStackInBBCashGames = showStackInBbCashGames;
            ShowStackInBBTournaments = showStackInBbTournaments;
            UniquePlayerId = uniquePlayerId;
            WindowTitle = windowTitle;
            IsCashGame = isCashGame;
            IsSng = isSng;
            IsPrivateTable = isPrivateTable;
            TourneyId = tourneyId;
            IsInteractiveRIT = isInteractiveRIT;
            IsAof = isAOF;
            IsPracticeGame = isPracticeGame;
            HandId = -1;
        }
    }
}
