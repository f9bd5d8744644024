/*
 * Holds the table's shared static state: seat and turn flags, hand ids, connection timestamps and
 * the seated player list. Any code can read or write these values. The player list is changed in
 * place through SetPlayerList and ResetPlayerList, which also clear the cached id array.
 * GetUserCaption turns server seat captions into display captions.
 */
using System;
using System.Collections.Generic;
using _PROJECT_NEW.Components.Player_Component;
using _PROJECT_NEW.Scripts.UnityUtils;
using NorneVel.Models;
using NorneVel.TableEvents;
using NorneVel.TableEvents.Constants;
using NorneVel.TableEvents.Model;
using UnityEngine;

namespace _PROJECT_NEW.Prefabs.Components.TableEventHandler
{
    public static class GameState
    {
        public static bool TableInitialised { get; set; } = false;
        public static string CurrentPlayerName { get; set; }
        public static int PlayerTurnSeatId { get; set; } = -1;
        public static bool CurrentPlayerSeated { get; set; } = false;
        public static bool IsCurrentPlayerAutoSitOut { get; set; } = false;
        /// <summary>
        /// Starts at pre-flop, and Reset returns it there.
        /// </summary>
        public static string FlopState { get; set; } = NorneVel.TableEvents.Constants.FlopState.PreFlop;
        /// <summary>
        /// Built lazily by GetPlayerIdsArray and cleared only by SetPlayerList and ResetPlayerList.
        /// Editing the list returned by GetPlayerList leaves this cache stale.
        /// </summary>
        private static string[] _cachedPlayerIds;
        
        public static double OffloadChips;
        public static bool IsAutoBuyoutEnabled;
        public static bool isSceneReloading;
        public static bool isLogEnabled;
        public static string GameHandId;
        public static string PreviousGameHandId;
        public static int RemainingPlayersInTheTournament;
        public static ConnectionParams RoomConnectionParams;
        public static int CurrentUserSeatId;
        
        public static int TableSize;
        public static bool IsBalanceExceededOffloadThreshold;

        /// <summary>
        /// Unassigned stamps hold DateTime.MinValue, which QuitManager reads as "not yet happened".
        /// </summary>
        public static DateTime _tableAwakeTimeStamp;
        public static DateTime _tableInitialLoadedTimeStamp;
        public static DateTime _tableDisconnectedTimeStamp;
        public static bool IsCurrentPlayerSitOut;
        public static bool IsRankPopupActive;
        /// <summary>
        /// Returns false when either name is null or empty, so two empty names never count as a
        /// match.
        /// </summary>
        public static bool IsCurrentPlayer(string userName)
        {
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(CurrentPlayerName))
                return false;
            return CurrentPlayerName == userName;
        }

        /// <summary>
        /// A single list instance whose contents are replaced; the reference itself never changes.
        /// </summary>
        private static readonly List<UserSeatBean> PlayerList = new List<UserSeatBean>();

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public static List<UserSeatBean> GetPlayerList()
        {
            return PlayerList;
        }

        /// <summary>
        /// Returns the first seat with a matching userName, or null if there is none.
        /// </summary>
        public static UserSeatBean GetPlayerByUserName(string userName)
        {
            foreach (var userSeatBean in PlayerList)
                if (userSeatBean.userName == userName)
                    return userSeatBean;

            return null;
        }

        public static UserSeatBean GetPlayerByUserId(int userId)
        {
            if (PlayerList != null)
                foreach (var userSeatBean in PlayerList)
                    if (userSeatBean.userId == userId)
                        return userSeatBean;
            return null;
        }

        /// <summary>
        /// Repeated calls return the same array instance, so a change made by a caller alters the
        /// cache.
        /// </summary>
        public static string[] GetPlayerIdsArray()
        {
            if (_cachedPlayerIds != null)
            {
                return _cachedPlayerIds;
            }
            _cachedPlayerIds = new string[PlayerList.Count];
            for (var i = 0; i < PlayerList.Count; i++)
            {
                _cachedPlayerIds[i] = PlayerList[i].userId.ToString();
            }
            return _cachedPlayerIds;
        }

        public static void SetPlayerList(List<UserSeatBean> userList)
        {
            PlayerList.Clear();
            PlayerList.AddRange(userList);
            _cachedPlayerIds = null;
        }
        
        public static void ResetPlayerList()
        {
            PlayerList.Clear();
            _cachedPlayerIds = null;
        }
        public static void ResetData()
        {
            IsCurrentPlayerAutoSitOut = false;
            CurrentPlayerSeated = false;
        }
        
        /// <summary>
        /// The first seat whose name matches CurrentPlayerName decides the result. Returns false
        /// when the player has no seat.
        /// </summary>
        public static bool IsCurrentPlayerPlaying()
        {
            for (int i = 0; i < PlayerList.Count; i++)
                if (PlayerList[i].userName == CurrentPlayerName)
                    return PlayerList[i].isPlaying;
            return false;
        }

        /// <summary>
        /// Looks the player up by TableDataManager.UserName, not CurrentPlayerName. Returns 0 when
        /// any link in the chain is null.
        /// </summary>
        public static double GetCurrentPlayerInfoBalance()
        {
            return ScriptReferenceManager.Instance?.playersComponent?.GetPlayerByName(TableDataManager.UserName)?.infoBalanceAmount ?? 0;
        }

        public static bool IsPreFlop()
        {
            return FlopState == NorneVel.TableEvents.Constants.FlopState.PreFlop;
        }
        
        public static void Reset()
        {
            PlayerTurnSeatId = -1;
            FlopState = NorneVel.TableEvents.Constants.FlopState.PreFlop;
            // Only an exactly empty GameHandId leaves PreviousGameHandId unchanged; a null id is
            // still copied.
            if (GameHandId != string.Empty)
                PreviousGameHandId = GameHandId;
        }

        /// <summary>
        /// With isInit, these five last actions are returned as-is. Otherwise the caption is
        /// mapped. For example, "Inuse" with isPlaying false becomes WaitingForBlinds, and
        /// "Disconnected" for the current player who is not playing also becomes WaitingForBlinds.
        /// </summary>
        public static string GetUserCaption(UserSeatBean user, bool isInit = false)
        {
            string caption;
            if (isInit)
            {
                caption = user.lastAction;
                if (caption is "Fold" or "Allin" or "SB" or "BB"
                    or "BTB")
                    return user.lastAction;
            }

            return user.caption switch
            {
                "Disconnected" when !user.isPlaying && IsCurrentPlayer(user.userName) => SeatCaption
                    .WaitingForBlinds,
                "Disconnected" when !user.isPlaying => SeatCaption.Disconnected,
                "Disconnected" => SeatCaption.None,
                "Inuse" when user.isPlaying => SeatCaption.None,
                "Inuse" => SeatCaption.WaitingForBlinds,
                _ => user.caption
            };
        }
        
        /// <summary>
        /// The table counts as empty when no player component has a username.
        /// </summary>
        public static bool IsGameTableEmpty()
        {
            foreach (var playerComponent in ScriptReferenceManager.Instance.playersComponent.playerComponents)
            {
                if (!string.IsNullOrEmpty(playerComponent.infoUsername))
                    return false;
            }
            return true;
        }
        
        /// <summary>
        /// Returns true when either feature's new tag applies and has not yet been revealed.
        /// </summary>
        public static bool IsAnyNewCashFeatureAvailable()
        {
            bool showNewTagOnEvChop = TableDataManager.ShowNewTagOnEVChopIsApplicable() &&
                                      !TableDataManager.IsEVNewTagRevealed();
            bool showNewTagOnRit = TableDataManager.ShowNewTagOnRITIsApplicable() && !TableDataManager.IsRITNewTagRevealed();
            return showNewTagOnEvChop || showNewTagOnRit;
        }

        public static int loaderErrorCode = 1000;
    }
}
