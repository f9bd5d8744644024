/*
 * Carries the game id, big and small blinds, list type, and leaderboard, practice and KPoker flags
 * for a table initialized message.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models {
    public class TableInitializedParams : BaseParams {
            public string GameId { get; set; }
            public float GameBigBlind { get; set; }
            public float GameSmallBlind { get; set; }
            public string ListType { get; set; }
            public bool IsLeaderboardEnabled { get; set; }
            public bool IsPracticeGame { get; set; }
            public bool IsKPoker { get; set; }

            /// <summary>
            /// gameBigBlind comes before gameSmallBlind and both are floats, and three bools follow
            /// listType in a row, so swapped arguments still compile. No parameter has a default.
            /// </summary>
            public TableInitializedParams(string gameId, float gameBigBlind, float gameSmallBlind,
                string listType, bool isLeaderboardEnabled, bool isPracticeGame, bool isKPoker)
            {
                GameId = gameId;
                GameBigBlind = gameBigBlind;
                GameSmallBlind = gameSmallBlind;
                ListType = listType;
                IsLeaderboardEnabled = isLeaderboardEnabled;
                IsPracticeGame = isPracticeGame;
                IsKPoker = isKPoker;
            }
        }
    }
