/*
 * Exposes table state as string identifiers, blind size, player count and game-mode flags, all
 * through getters with no setters.
 */
namespace ElveFen.Contracts
{
    /// <summary>
    /// Domain-agnostic read contract for a subset of table state.
    /// </summary>
    public interface ITableData
    {
        string UserName         { get; }
        string UserId           { get; }
        string RoomName         { get; }
        string RoomId           { get; }
        string TableId          { get; }
        string GameId           { get; }
        string GameName         { get; }
        string ListType         { get; }
        /// <summary>
        /// The big blind is a float, so it can hold fractional amounts.
        /// </summary>
        float  GameBigBlind     { get; }
        int    NumberOfPlayers  { get; }
        bool   IsTourney        { get; }
        bool   IsPasswordProtected { get; }
        bool   IsPslTournament  { get; }

        /// <summary>
        /// Some mode checks are methods, while other flags such as IsTourney are properties.
        /// </summary>
        bool IsPracticeGame();
        bool IsAllInFold();
        bool IsMultiDayQualifierTable();
        bool IsAICEnabled();
        bool IsShortDeck();
        bool IsGameTypeSuperHoldem();
        bool IsCashGame();
    }
}
