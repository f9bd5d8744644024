/*
 * Exposes the current table's data through ITableData by reading TableDataManager's static members
 * on each access. Nothing is copied or cached, so a holder that outlives one table sees the next
 * table's values once TableDataManager changes. Every value reflects the state at the moment of
 * the read, not when this object was created.
 */
using _PROJECT_NEW.Scripts.Models;
using ElveFen.Contracts;
using ElveFen.DependencyInjection;
using UnityEngine;

namespace _PROJECT_NEW.Scripts.Composition
{
    /// <summary>
    /// Read-only view of the table, for services that outlive it.
    /// </summary>
    public sealed class StaticTableData : ITableData
    {
        /// <summary>
        /// Each getter reads TableDataManager at the time it is called, so two reads can return
        /// different values if the table changes between them.
        /// </summary>
        public string UserName => TableDataManager.UserName;
        public string UserId => TableDataManager.UserId;
        public string RoomName => TableDataManager.RoomName;
        public string RoomId => TableDataManager.RoomId;
        public string TableId => TableDataManager.TableId;
        public string GameId => TableDataManager.GameId;
        public string GameName => TableDataManager.GameName;
        public string ListType => TableDataManager.ListType;
        public float GameBigBlind => TableDataManager.GameBigBlind;
        public int NumberOfPlayers => TableDataManager.NumberOfPlayers;
        public bool IsTourney => TableDataManager.IsTourney;
        public bool IsPasswordProtected => TableDataManager.IsPasswordProtected;
        public bool IsPslTournament => TableDataManager.IsPslTournament;

        /// <summary>
        /// The predicates forward in the same way and are worked out by TableDataManager on each
        /// call.
        /// </summary>
        public bool IsPracticeGame() => TableDataManager.IsPracticeGame();
        public bool IsAllInFold() => TableDataManager.IsAllInFold();
        public bool IsMultiDayQualifierTable() => TableDataManager.IsMultiDayQualifierTable();
        public bool IsAICEnabled() => TableDataManager.IsAICEnabled();
        public bool IsShortDeck() => TableDataManager.IsShortDeck();
        public bool IsGameTypeSuperHoldem() => TableDataManager.IsGameTypeSuperHoldem();
        public bool IsCashGame() => TableDataManager.IsCashGame();
    }
}
