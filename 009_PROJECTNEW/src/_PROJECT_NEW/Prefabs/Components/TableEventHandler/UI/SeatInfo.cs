/*
 * Reconciles each seat list the table sends with the player list stored from the previous update,
 * and drives the seat UI to match. UpdateSeats is the entry point. It tracks tourney seat counts
 * for the players-left badge and elimination animation, then sorts incoming seats into left,
 * moved, reservation-filled and new users. It feeds these to RemoveUsers, MoveUsersToNewSeats and
 * ShowSeatStatus in that order, then lets UpdateUsersInfo refresh balances and statuses. The
 * stored list is replaced only after these steps, so every comparison uses the previous snapshot.
 * ShowSeatStatus queues user ids that UpdateFromAPI sends to the notes and stats requests.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElveFen.Overlays;
using NorneVel.TableEvents.Model;
using NorneVel.TableEvents.Constants;
using UnityEngine;
using _PROJECT_NEW.Components;
using _PROJECT_NEW.Components.Player_Component;
using _PROJECT_NEW.Scripts;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.State.AppStaticConfig;
using _PROJECT_NEW.Scripts.UnityUtils;

namespace _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI
{
    /// <summary>
    /// Scene singleton that every seat operation routes through. Both serialized references must be
    /// assigned, because each method dereferences them without a null check.
    /// </summary>
    public class SeatInfo : GenericMonoSingleton<SeatInfo>
    {
        [SerializeField] private PlayersComponent playersComponent;
        [SerializeField] private PlayerButtonsController playerButtonsController;

        /// <summary>
        /// Captions for which UpdateUsersInfo re-applies the seat status on every update, whatever
        /// the seat currently shows; only Muck is listed.
        /// </summary>
        private readonly string[] _userCaption = { SeatCaption.Muck };
        
        /// <summary>
        /// Last tourney seat count seen while the players-left badge is enabled. It starts at 0, so
        /// the first qualifying update only records the count and never counts as a drop.
        /// </summary>
        private int leftPlayers;
        /// <summary>
        /// Reset at the start of each UpdateSeats and set only when a final-table seat count drops
        /// with the elimination lottie enabled. While set, RemoveUsers leaves zero-chip leavers
        /// drawn so the lottie can play on their seats afterwards.
        /// </summary>
        private bool isEliminateAnimShowing;
        /// <summary>
        /// Written only by UpdateUsersInfo from the local user's isPlaying flag.
        /// </summary>
        public bool IsLocalPlayerActiveInHand { get; set; }
        
        /// <summary>
        /// Filled during ShowSeatStatus and emptied only by UpdateFromAPI. Notes ids come from
        /// non-local users only, while stats ids come from every non-reserved user shown.
        /// </summary>
        private List<string> userIdsForNotes = new List<string>();
        private List<string> userIdsForStats = new List<string>();

        public delegate void UserSeatedDelegate(bool isUserSeated);
        public static UserSeatedDelegate onUserSeated;
        public static System.Action<List<UserSeatBean>,bool> OnUsersSeated;
        public static System.Action<List<UserSeatBean>> OnUsersLeft;
        public static System.Action<List<UserSeatBean>> OnSeatDataUpdated;

        /// <summary>
        /// Session timestamp of the local user. ShowSeatStatus overwrites it whenever the local
        /// seat carries one, while UpdateUsersInfo and UpdateSeats only fill it while it is still
        /// empty.
        /// </summary>
        public static string UserSessionTimeStamp;
        public static System.Action<bool> OnUserUpdatedTimeStamp;
        public static System.Action OnJoinWaitCallback;
        public static System.Action<bool> OnUpdateWaitingList;

        /// <summary>
        /// Previous-list users missing from the latest seat data. Kept as a field so the
        /// elimination loop at the end of UpdateSeats can revisit the same users that RemoveUsers
        /// handled.
        /// </summary>
        private List<UserSeatBean> leftUsers;

        /// <summary>
        /// Draws each given user into its seat. Reserved seats only get the reserved marker. The
        /// local user is made current, fires the tracking and seated events, and sets up the join
        /// and rebuy panels from its caption. Other users have emoji and hand-strength features
        /// switched off.
        /// </summary>
        private void ShowSeatStatus(List<UserSeatBean> users, bool isInit = false)
        {
            PlayerComponent rearrangePlayerInit = null;
            foreach (UserSeatBean user in users)
            {
                // Seat ids are 1-based. With 9 seat components, seatId 1 maps to index 0, seatId 0
                // gives -1, and seatId 10 gives 9; both of the last two are skipped.
                var index = user.seatId - 1;
                if (index < 0 || playersComponent.playerComponents.Count() <= index)
                {
                    continue;
                }

                if (string.Equals(user.caption, SeatCaption.Reserved))
                {
                    playersComponent.playerComponents[index].reservedHolder.gameObject.SetActive(true);
                    continue;
                }

                PlayerComponent player = playersComponent.playerComponents[index];

                // Cleared before filling so nothing from the seat's previous occupant survives.
                player.ResetPlayerData();
                player.SetAvatar(user.avatarId);
                player.SetUserName(user.userName);
                player.SetUserId(user.userId);
                player.SetBalance((double)user.userChips);
                player.SetUserIdForHUD(user.userId);
                player.ShowPlayer();

                player.UpdateBountyUI();
                player.SetSelfBounty(user.selfBountyAmt);
                player.ToggleHandStrengthMeterForPlayer(TableSettingsComponent.CurrentTableSettings.game.showHandsStrength);

                // The local user is recognised either by display name or by the user id compared
                // as a string.
                if (user.userName == GameState.CurrentPlayerName ||
                    user.userId.ToString() == TableDataManager.UserId)
                {
                    playersComponent.SetCurrentPlayer(playersComponent.playerComponents[index]);
                    if (TableDataManager.IsCashGame())
                    {
                        _PROJECT_NEW.Scripts.LobbyUtils.LobbyTrackEventManager.JoinCashTableSuccess();
                    }

                    if (TableDataManager.IsTourney)
                    {
                        _PROJECT_NEW.Scripts.LobbyUtils.LobbyTrackEventManager.TournamentJoined();
                    }
                    
                    GameState.CurrentPlayerSeated = true;
                    GameState.CurrentUserSeatId = user.seatId;

                    if (!string.IsNullOrEmpty(user.sessionTimestamp))
                    {
                        UserSessionTimeStamp = user.sessionTimestamp;
                        OnUserUpdatedTimeStamp?.Invoke(true);
                    }
                    
                    onUserSeated(true);
                    player.UpdateFromTableSettings();
                    player.SubscribePlayerCardsFeature();
                    // Remembered so that, on init, the seating rearrange runs once after every
                    // seat is filled instead of inside this loop.
                    rearrangePlayerInit = player;
                    
                    player.aicPlayerComponent?.ToggleAICStatus(
                        TableDataManager.AicMemberData?.aicActiveMember ?? false,
                        TableDataManager.AicMemberData?.isPowerActive ?? false, true, false);
                    // Case order matters. A Sitout with a zero seat balance and zero chips is
                    // caught first and shows both the join panel and the rebuy popup. Any other
                    // Sitout shows the join panel unless the player auto sat out at a non-tourney
                    // table. Inuse clears the auto sit-out flag and hides the panel.
                    switch (user.caption)
                    {
                        case SeatCaption.Sitout when player.infoBalanceAmount == 0 && Mathf.Approximately((float)user.userChips, 0):
                            playerButtonsController.ToggleJoinNowPanel(true);
                            playerButtonsController.ShowRebuyPopUp();
                            break;
                        case SeatCaption.Sitout:
                        {
                            if (!GameState.IsCurrentPlayerAutoSitOut || TableDataManager.IsTourney)
                            {
                                playerButtonsController.ToggleJoinNowPanel(true);
                            }

                            break;
                        }
                        case SeatCaption.Inuse:
                            GameState.IsCurrentPlayerAutoSitOut = false;
                            playerButtonsController.ToggleJoinNowPanel(false);
                            break;
                    }

                    // Outside init the local player's seating rearrange starts at once. On init it
                    // is deferred to RearrangePlayersPositionOnTableInit.
                    if (!isInit)
                    {
                        StartCoroutine(playersComponent.RearrangePlayersSeating(player, () => OnShuffleCompleted(player), false));
                    }
                }
                else
                {
                    // Non-local seats get emoji settings applied but callbacks off, a hidden
                    // hand-strength meter and AIC status off. Their id is queued for a notes
                    // request.
                    player.HandleEmojiGameSettingsUpdate(ref TableSettingsComponent.CurrentTableSettings.game);
                    player.RegisterEmojiCallbacks(false);
                    player.handStrengthMeter.HideAndReset();
                    player.aicPlayerComponent?.ToggleAICStatus(false, false, false, false);
                    userIdsForNotes.Add(user.userId.ToString());
                }

                player.dealCardsComponent.SetHoleCardsPositionForPlayer();

                // Existing bets are drawn only from the initial snapshot. A null or zero betAmout
                // draws no chips.
                if (isInit)
                {
                    if (user.betAmout != null && (decimal)user.betAmout > 0)
                    {
                        player.userChipsComponent.BetChips((double)user.betAmout);
                    }
                }

                // The status text comes from GameState.GetUserCaption, which also receives isInit.
                // An Inuse caption additionally clears any sitting-out badge.
                player.SetStatus(GameState.GetUserCaption(user, isInit));
                if (string.Equals(user.caption, SeatCaption.Inuse))
                {
                    player.HideSittingOutStatus();
                }

                // Clears a reserved marker that a reservation may have left on this seat before it
                // was filled.
                playersComponent.playerComponents[index].reservedHolder.gameObject.SetActive(false);
                userIdsForStats.Add(user.userId.ToString()); // for stats
            }

            if (isInit)
            {
                // Starts only after the loop, so the rearrange sees every seat already populated.
                StartCoroutine(RearrangePlayersPositionOnTableInit(users, rearrangePlayerInit));
            }

            // At tourney tables no seat can be chosen, so every seat's empty button is disabled
            // and the empty holder hidden, occupied or not.
            if (TableDataManager.IsTourney)
            {
                foreach (var playerComponent in playersComponent.playerComponents)
                {
                    playerComponent.emptyBtn.interactable = false;
                    playerComponent.ToggleEmptySeatHolder(false);
                }
            }

            // Anonymous games skip the API calls. The lists are then not cleared here and keep
            // their ids until a later call to UpdateFromAPI.
            if (!TableDataManager.IsAnonymousGame())
                UpdateFromAPI();
            
            OnUsersSeated?.Invoke(users, isInit);
        }
        
        /// <summary>
        /// Waits for the local player's rearrange, run with its init flag true, or one frame when
        /// no local player was seated. It then reveals the avatar holder of each listed user.
        /// UpdateSeats can replace the stored list during the wait, so users no longer in it are
        /// logged and skipped instead of reactivated.
        /// </summary>
        private IEnumerator RearrangePlayersPositionOnTableInit(List<UserSeatBean> users, PlayerComponent playerLocal)
        {
            if (playerLocal != null)
            {
                yield return StartCoroutine(playersComponent.RearrangePlayersSeating(playerLocal,
                    () => OnShuffleCompleted(playerLocal),true));
            }
            else
            {
                yield return null;
            }

            var playerList = GameState.GetPlayerList();
            foreach (var user in users)
            {
                if (user.caption == SeatCaption.Reserved)
                    continue;

                if (!playerList.Any(current => current != null
                                               && current.seatId == user.seatId
                                               && current.userName == user.userName))
                {
                    UnityLogger.Instance.LogWithFunctionName(
                        $"Skipped avatar re-activation for {user.userName} on seat {user.seatId}: removed from player list while init rearrange was pending");
                    continue;
                }

                var playerComponent = GetPlayerBySeatId(user.seatId);
                if (playerComponent != null)
                {
                    playerComponent.ToggleActivePlayerHolder(Vector3.one, AnimConstants.easeInSpeed);
                }
            }
        }

        /// <summary>
        /// Runs when the local player's rearrange finishes. Hand-strength and emoji features are
        /// enabled only then, after the seats have settled.
        /// </summary>
        private void OnShuffleCompleted(PlayerComponent player)
        {
            player.handStrengthMeter.Initialize(playersComponent.HandStrengthPrompt);
            playersComponent.ToggleEmojis(true);
            player.RegisterEmojiCallbacks(true);
        }

        /// <summary>
        /// Same 1-based mapping as ShowSeatStatus; returns null instead of skipping, so callers
        /// must check the result.
        /// </summary>
        private PlayerComponent GetPlayerBySeatId(int seatId)
        {
            var index = seatId - 1;
            if (index < 0 || index >= playersComponent.playerComponents.Count)
            {
                return null;
            }

            return playersComponent.playerComponents[index];
        }

        /// <summary>
        /// Clears the seats of departed users. A reserved seat only loses its marker, and the local
        /// user's reserved seat is set to Empty. For a seated leaver the seat is hidden and reset.
        /// When the leaver is the local user, all local controls, popups and timers are also torn
        /// down and the leave-table event fires.
        /// </summary>
        private void RemoveUsers(List<UserSeatBean> users, bool isLeftAnimShowing = false)
        {
            if (!users.Any())
            {
                return;
            }

            foreach (var user in users)
            {
                var player = GetPlayerBySeatId(user.seatId);
                if (player == null)
                {
                    continue;
                }

                player.SetStatus(SeatCaption.None);

                if (string.Equals(user.caption, SeatCaption.Reserved))
                {
                    player.reservedHolder.gameObject.SetActive(false);

                    if (user.userName == GameState.CurrentPlayerName)
                    {
                        player.SetPlayerState(PlayerComponent.PlayerState.Empty);
                    }
                }
                else
                {
                    // While an elimination animation is pending, a leaver with zero chips stays
                    // drawn so UpdateSeats can play the lottie on it. With isLeftAnimShowing true,
                    // userChips 0 stays visible while userChips 500 is hidden as usual.
                    if (!isLeftAnimShowing || user.userChips > 0)
                    {
                        player.HidePlayer();
                        player.SetPlayerState(PlayerComponent.PlayerState.Empty);
                    }

                    player.ResetPlayerData();

                    if (GameState.IsCurrentPlayer(user.userName))
                    {
                        GameState.CurrentPlayerSeated = false;
                        onUserSeated(false);
                        playerButtonsController.HideAdvanceActionPanel();
                        playerButtonsController.ToggleJoinNowPanel(false);
                        playersComponent.ResetCurrentPlayer();
                        playersComponent.extraTimerComponent.Hide();
                        playersComponent.ToggleEmojis(false);
                        player.UnSubscribePlayerCardsFeature();
                        
                        // Don't hide the popup when the min-vpip seated blocker is shown, else when the popup expires and user is sitout -> popup is visible
                        if (PopupManager.CurrentPopupType != PopupType.MinVpipKickedOut)
                        {
                            PopupManager.HidePopUp();
                        }

                        playersComponent.preflopExtraTimerComponent.ToggleVisibility(false);

                        // At cash tables the other seats become clickable again and show buy-in
                        // text, so the local player can pick a new seat.
                        if (!TableDataManager.IsTourney)
                        {
                            foreach (var playerComponent in playersComponent.playerComponents)
                            {
                                if (playerComponent != player)
                                {
                                    playerComponent.emptyBtn.interactable = true;
                                    playerComponent.emptyText.gameObject.SetActive(false);
                                    playerComponent.buyInText.gameObject.SetActive(true);
                                }
                            }
                        }

                        AppLevelEvents.OnCurrentPlayerLeaveTable?.Invoke();
                    }
                    else if (GameState.CurrentPlayerSeated)
                    {
                        if (!isLeftAnimShowing || user.userChips > 0)
                        {
                            player.ToggleEmptySeatHolder(true);
                        }
                    }

                    player.emojiButtonComponent.DeRegisterEmojiCallbacks();
                }
            }

            // Fired once for the whole batch, including reserved entries.
            OnUsersLeft?.Invoke(users);
        }

        /// <summary>
        /// Relocates users whose name now appears at a different seat. Previous entries are matched
        /// by userName. First finds a match because UpdateSeats builds movedUsers only from names
        /// present in the same previous list.
        /// </summary>
        private void MoveUsersToNewSeats(List<UserSeatBean> previousUsers, List<UserSeatBean> movedUsers)
        {
            if (!movedUsers.Any())
            {
                return;
            }

            var previousUsersMatchingMoves = previousUsers
                .Where(previous => movedUsers.Any(moved => moved.userName == previous.userName))
                .ToList();

            foreach (var moved in movedUsers)
            {
                var previous = previousUsersMatchingMoves.First(user => user.userName == moved.userName);
                UnityLogger.Instance.LogWithFunctionName($"Moving {moved.userName} from seat {previous.seatId} to seat {moved.seatId}");
            }

            // Non-local movers go through RemoveUsers, which also raises OnUsersLeft. The local
            // mover's old seat is cleared separately, so RemoveUsers' local teardown never runs:
            // no unseated flag, no leave event. ShowSeatStatus then draws everyone at the new
            // seats with isInit false, which rearranges the seating for the local player.
            RemoveUsers(previousUsersMatchingMoves.Where(user => !IsLocalUser(user)).ToList());

            var localPlayerPreviousSeat = previousUsersMatchingMoves.FirstOrDefault(IsLocalUser);
            if (localPlayerPreviousSeat != null)
            {
                ClearLocalPlayerSeat(localPlayerPreviousSeat);
            }

            ShowSeatStatus(movedUsers);
        }

        /// <summary>
        /// Empties the local player's old seat without running the local leave handling. The
        /// auto-buyout setting is captured first and written back after the reset calls, so a move
        /// leaves it unchanged.
        /// </summary>
        private void ClearLocalPlayerSeat(UserSeatBean previous)
        {
            var player = GetPlayerBySeatId(previous.seatId);
            if (player == null)
            {
                return;
            }

            var autoBuyoutEnabled = GameState.IsAutoBuyoutEnabled;
            player.SetStatus(SeatCaption.None);
            player.reservedHolder.gameObject.SetActive(false);
            player.HidePlayer();
            player.SetPlayerState(PlayerComponent.PlayerState.Empty);
            player.ResetPlayerData();
            player.UnSubscribePlayerCardsFeature();
            player.emojiButtonComponent.DeRegisterEmojiCallbacks();
            player.ToggleEmptySeatHolder(true);
            GameState.IsAutoBuyoutEnabled = autoBuyoutEnabled;
        }

        private static bool IsLocalUser(UserSeatBean user)
        {
            return GameState.IsCurrentPlayer(user.userName) || user.userId.ToString() == TableDataManager.UserId;
        }

        /// <summary>
        /// Refreshes balance, bounty and avatar for every seat. The status text is rewritten only
        /// in specific cases, so statuses set during play are not overwritten. It also records the
        /// local player's in-hand flag and, in tourneys, the deal flag.
        /// </summary>
        private void UpdateUsersInfo(List<UserSeatBean> users)
        {
            if (!users.Any())
            {
                return;
            }
            
            foreach (var user in users)
            {
                // The local timestamp is taken here only while none has been stored yet.
                if (string.IsNullOrEmpty(UserSessionTimeStamp))
                {
                    if (user.userName == GameState.CurrentPlayerName ||
                        user.userId.ToString() == TableDataManager.UserId)
                    {
                        if (!string.IsNullOrEmpty(user.sessionTimestamp))
                        {
                            UserSessionTimeStamp = user.sessionTimestamp;
                            OnUserUpdatedTimeStamp?.Invoke(true);
                        }
                    }
                }

                var player = GetPlayerBySeatId(user.seatId);
                if (player == null)
                {
                    continue;
                }

                player.SetBalance((double)user.userChips);
                player.UpdateBountyUI();
                player.SetSelfBounty(user.selfBountyAmt);
                player.SetAvatar(user.avatarId);

                // Status is rewritten for a Muck caption, for a disconnected user who is not
                // playing and is not the local player, and for a seat labelled Disconnected whose
                // caption is back to Inuse. Example: caption Disconnected, isPlaying false,
                // another user: the seat shows newCaption when it is set and differs, otherwise
                // Disconnected.
                if (_userCaption.Contains(user.caption) ||
                    (string.Equals(user.caption, SeatCaption.Disconnected) && !user.isPlaying &&
                     !GameState.IsCurrentPlayer(user.userName)) ||
                    (player.infoStatusLabel == StatusLabel.Disconnected && user.caption == SeatCaption.Inuse))
                {
                    if (user.newCaption != null && !string.Equals(user.caption, user.newCaption))
                    {
                        player.SetStatus(user.newCaption);
                    }
                    else
                    {
                        player.SetStatus(user.caption);
                    }
                }

                if (user.userName == GameState.CurrentPlayerName ||
                    user.userId.ToString() == TableDataManager.UserId)
                {
                    IsLocalPlayerActiveInHand = user.isPlaying;
                }

                // A null isDealActivated counts as false.
                if (TableDataManager.IsTourney)
                {
                    player.ToggleDealFlag(user.isDealActivated ?? false);
                }
            }
        }
        
        /// <summary>
        /// Applies one full seat snapshot. It classifies users against the previous list, removes,
        /// moves and draws them, then stores the new list and announces it. Pass isInit for the
        /// first snapshot of a table.
        /// </summary>
        public void UpdateSeats(SeatInfoBean seatInfoBean, bool isInit = false)
        {
            // Emptying the stored list on init makes every incoming seat a new user, so nothing is
            // treated as left or moved.
            if (isInit)
            {
                GameState.ResetPlayerList();
            }
            
            isEliminateAnimShowing = false;
            leftUsers?.Clear();

            var seatDataList = seatInfoBean.seatResponseDataList;
            var userList = GameState.GetPlayerList();
            
            if (TableDataManager.IsTourney)
            {
                // Players-left badge logic. If leftPlayers is 6 and 5 seats arrive at the final
                // table, the elimination flag is set when the lottie is enabled and the badge
                // shows 5. When 1 seat arrives, the badge is hidden and not reshown. Any change of
                // count is stored, rises included.
                if (TableDataManager.AppStaticConfig?.TournamentConfig?.ftExperience?.showPlayerLeftBadge == true)
                {
                    var seats = seatDataList.Count;
                    if (seats <= 1)
                    {
                        Scoped.Get<TournamentPopups>().HidePlayersLeftAnim();
                    }

                    if (leftPlayers != seats)
                    {
                        if (TableDataManager.IsTournamentFinalTable && leftPlayers > 1 && seats < leftPlayers)
                        {
                            if (TableDataManager.AppStaticConfig?.TournamentConfig?.ftExperience?.showPlayerEliminationLottie == true)
                            {
                                isEliminateAnimShowing = true;
                            }

                            if (seats > 1)
                            {
                                Scoped.Get<TournamentPopups>().ShowPlayersLeftAnim(seats);
                            }
                        }

                        leftPlayers = seats;
                    }
                }
            }

            // Captures the local timestamp from a newly listed seat while seated with none stored.
            if (GameState.CurrentPlayerSeated && string.IsNullOrEmpty(UserSessionTimeStamp))
            {
                foreach (var user in seatDataList.ToList()
                             .Where(newUser => userList.All(existingUser => existingUser.userName != newUser.userName)))
                {
                    if (user.userName == GameState.CurrentPlayerName ||
                        user.userId.ToString() == TableDataManager.UserId)
                    {
                        if (!string.IsNullOrEmpty(user.sessionTimestamp))
                        {
                            UserSessionTimeStamp = user.sessionTimestamp;
                            OnUserUpdatedTimeStamp?.Invoke(true);
                        }
                    }
                }
            }
            // find the previous users who are currently not present.
            leftUsers = userList.Where(user => !seatDataList
                .Any(_user => _user.userName == user.userName || _user.userName.Contains("Anon") && _user.seatId == user.seatId)).ToList();
            
            // we find players who are likely to have moved for tourneys. the server posts the player to an updated seat, so if we
            // find a userName existing in UserList and SeatDataList at a different location we're likely to have a moving player.
            var movedUsers = seatDataList
                .Where(user => !user.userName.Contains("Anon") && userList.Any(_user => _user.userName == user.userName && _user.seatId != user.seatId)).ToList();

            // Users whose name is absent from the previous list. On init this is every incoming
            // seat.
            var reapportionUsers = seatDataList.Where(user => userList.All(_user => _user.userName != user.userName)).ToList();

            // Previous Reserved entries that are now filled: same name, or a name containing Anon
            // at the same seat. The filled seat is not reserved now and does not belong to a
            // mover.
            var usersToAdd = seatDataList.Where(user => user.caption != SeatCaption.Reserved &&
                            movedUsers.All(moved => moved.userName != user.userName) &&
                            userList.Any(_user => _user.caption == SeatCaption.Reserved &&
                                                  (_user.userName == user.userName
                                                  || user.userName.Contains("Anon") && _user.seatId == user.seatId))).ToList();

            // Removal comes before drawing, so a seat vacated and refilled in one snapshot is
            // reset and hidden before the new occupant is shown.
            RemoveUsers(leftUsers, isEliminateAnimShowing);
            MoveUsersToNewSeats(userList, movedUsers);
            
            if (usersToAdd.Any())
            {
                ShowSeatStatus(usersToAdd);
            }
            
            if (reapportionUsers.Any())
            {
                ShowSeatStatus(reapportionUsers, isInit);
            }
            
            // Details are refreshed only when the previous and incoming counts match. A snapshot
            // going from 6 to 5 users skips this refresh.
            if (userList.Count == seatDataList.Count)
            {
                UpdateUsersInfo(seatDataList);
            }

            // update the new user's data.
            GameState.SetPlayerList(seatDataList);
            // Listeners receive the list just stored, after all seats have been redrawn.
            OnSeatDataUpdated?.Invoke(seatDataList);

            // Each leaver with zero or fewer chips whose seat exists gets the elimination lottie.
            // When mystery bounty is enabled, the bounty elimination is used instead.
            if (isEliminateAnimShowing)
            {
                if (leftUsers?.Count > 0)
                {
                    foreach (var user in leftUsers)
                    {
                        var player = GetPlayerBySeatId(user.seatId);
                        if (player != null && user.userChips <= 0)
                        {
                            if (!TableDataManager.IsMysteryBountyEnable())
                            {
                                player.PlayEliminatedLottie();
                            }
                            else
                            {
                                player.EliminatePlayer();
                            }
                        }
                    }
                }
            }

            // The chat user list is refreshed only when the chat overlay is present.
            if (OverlayAccess.TryGet(UIOverlayName.ChatPanel, out ChatPanelComponent chatPanelComponent))
            {
                chatPanelComponent.UserNamesComponent.UpdateUserPanelData();
            }
        }
        
        /// <summary>
        /// Sends the queued ids. Notes and stats are requested unless the game is a practice game
        /// without the new HUD window. Three-bet stats are requested whenever AIC is enabled. Both
        /// queues are then cleared whether or not any request was sent.
        /// </summary>
        private void UpdateFromAPI()
        {
            if (userIdsForNotes.Count > 0)
            {
                if (!TableDataManager.IsPracticeGame() || TableDataManager.IsNewHudWindowEnabled()) TableDataManager.GetPlayerNotes(userIdsForNotes);
            }

            if (userIdsForStats.Count > 0)
            {
                if (!TableDataManager.IsPracticeGame() || TableDataManager.IsNewHudWindowEnabled())
                {
                    TableDataManager.GetUserDataFromApi(userIdsForStats.ToArray(), true);
                }
                
                if (TableDataManager.IsAICEnabled())
                {
                    TableDataManager.GetThreeBetUserStats(userIdsForStats);
                }
            }

            userIdsForNotes.Clear();
            userIdsForStats.Clear();
        }
    }
}
