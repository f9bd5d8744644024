/*
 * Keeps the per-table special player tags in sync with who is seated and drives how they appear on
 * the seats. Seat events from SeatInfo feed RequestSpecialTags, which asks LobbyApiRequestManager
 * only for users not yet requested. The reply comes back through OnTagsDataReceived: it is merged
 * into the static Tags store, badge sprites are downloaded and cached by badge id, and
 * RefreshSeats reapplies every seat through ApplyTag. The join reveal is a set of queued user ids,
 * filled by QueueIntro and drained in ApplyTag once the badge sprite is ready. Badges flip every
 * HandsPerFlip ended hands, and also whenever a real user sits or leaves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using _PROJECT_NEW.Components.Player_Component;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using GameUtilities;
using NorneVel.TableEvents.Constants;
using NorneVel.TableEvents.Model;
using UnityEngine;
using _PROJECT_NEW.Scripts.State.AppStaticConfig;
using _PROJECT_NEW.Scripts.UnityUtils;

namespace _PROJECT_NEW.Scripts.SpecialPlayerTag
{
    public class SpecialPlayerTagManager : MonoBehaviour
    {
        /// <summary>
        /// Raised after tags are merged, after a prefetched badge sprite arrives, after a live
        /// status changes, or when a departing user's tag is removed, so views away from the seat
        /// can redraw.
        /// </summary>
        public static Action OnSpecialPlayerTagsUpdated;
        /// <summary>
        /// Static, so it is shared by every instance; OnTableInitialised empties it for each new
        /// table.
        /// </summary>
        private static readonly SpecialPlayerTagResponse Tags = new SpecialPlayerTagResponse();
        /// <summary>
        /// Ids already sent to the API, so repeated seat events do not fetch the same user twice.
        /// An id is removed when its user leaves, so a returning user is fetched again.
        /// </summary>
        private static readonly HashSet<string> RequestedUserIds = new HashSet<string>();
        /// <summary>
        /// Users whose join reveal is waiting for their badge sprite; ApplyTag removes an id once
        /// its intro starts.
        /// </summary>
        private static readonly HashSet<string> PendingIntroUserIds = new HashSet<string>();
        /// <summary>
        /// Users already greeted at this table, consulted when greeting only once per table.
        /// </summary>
        private static readonly HashSet<string> IntroPlayedUserIds = new HashSet<string>();
        /// <summary>
        /// Downloaded badge sprites keyed by BadgeId, so users with the same badge reuse one
        /// sprite. OnTableInitialised does not clear this cache.
        /// </summary>
        private static readonly Dictionary<int, Sprite> BadgeSprites = new Dictionary<int, Sprite>();

        /// <summary>
        /// Real users seen at the current table. On an init that enters a new room,
        /// PrepareTournamentEntry copies this set into PreviousTableUserIds before emptying it.
        /// </summary>
        private static readonly HashSet<string> TableUserIds = new HashSet<string>();
        private static readonly HashSet<string> PreviousTableUserIds = new HashSet<string>();
        /// <summary>
        /// Room name of the last initialised table, compared on the next init.
        /// </summary>
        private static string _tableRoomName;
        /// <summary>
        /// Armed by PrepareTournamentEntry and consumed by the first initial seating event that
        /// follows.
        /// </summary>
        private static bool _isTournamentEntryPending;
        /// <summary>
        /// Prevents adding the seat handlers twice, since Awake and every table init both call
        /// SubscribeToSeats.
        /// </summary>
        private bool _isSubscribedToSeats;
        /// <summary>
        /// Kept so a second table init can stop the previous delayed self-tag request before
        /// starting a new one.
        /// </summary>
        private Coroutine _selfTagRequestRoutine;
        /// <summary>
        /// Ended hands since the last flip; every flip and every table init reset it.
        /// </summary>
        private int _handsSinceFlip;

        [Header("Self player")]
        [Tooltip("Off hides the special tag and the live marker on our own seat. " +
                 "Opponents are unaffected, and our tag is still fetched and cached for panels that show it away from the seat.")]
        [SerializeField] private bool isShowSelfPlayerSpecialTag = false;

        [Header("Intro")]
        [Tooltip("Master switch for the join reveal (panel + lottie). " +
                 "Off: nobody is greeted and the badge simply appears on the seat. " +
                 "The two switches below only matter while this is on.")]
        [SerializeField] private bool enableSpecialPlayerTagIntroAnimation = false;

        [Tooltip("On plays the join reveal for us as well when we sit down. " +
                 "Off leaves it to opponents only - the badge still appears on our seat, just without the panel announcing it.")]
        [SerializeField] private bool isPlayIntroOnSelfPlayer = false;

        [Tooltip("On greets a player every time they sit down. " +
                 "Off greets each player once per table, so leaving and coming back does not announce them again.")]
        [SerializeField] private bool isPlayIntroOnEveryJoin = false;

        [Header("Flip")]
        [Tooltip("Hands that have to end before the badge turns over to the other face.")]
        private int handsPerFlip = 20;

        [Header("Power up flip")]
        [SerializeField] private bool enablePowerUpSpecialTagFlipAnimation = false;

        [Header("Action multiplier flip")]
        [Tooltip("On: the special tag flips against the action multiplier badge. " +
                 "Off: the special tag keeps the slot and the action multiplier badge is hidden while the tag is shown.")]
        [SerializeField] private bool enableActionMultiplierSpecialTagFlipAnimation = false;

        /// <summary>
        /// Static copies of the inspector switches, written by ApplyInspectorFlags in Awake, so the
        /// static methods can read them without an instance.
        /// </summary>
        public static bool ShowSelfPlayerSpecialTag { get; set; } = false;

        public static bool EnableSpecialPlayerTagIntroAnimation { get; set; } = false;

        public static bool PlayIntroOnEveryJoin { get; set; } = false;

        public static bool PlayIntroOnSelfPlayer { get; set; } = false;

        public static bool EnablePowerUpSpecialTagFlipAnimation { get; set; } = false;

        public static bool EnableActionMultiplierSpecialTagFlipAnimation { get; set; } = false;

        /// <summary>
        /// The config's HandCount takes precedence when positive; otherwise the local field is
        /// used. E.g. HandCount 0 with the field at 20 flips every 20 hands. The setter clamps the
        /// field to at least 1, but a positive HandCount still overrides it.
        /// </summary>
        public int HandsPerFlip
        {
            get => Config.HandCount > 0 ? Config.HandCount : handsPerFlip;
            set => handsPerFlip = Mathf.Max(1, value);
        }

        /// <summary>
        /// Falls back to SpecialPlayerTagConfig.Default until the app static config is loaded, so
        /// IsFeatureEnabled can be read at any time.
        /// </summary>
        private static SpecialPlayerTagConfig Config => TableDataManager.AppStaticConfig?.SpecialPlayerTagConfig
                                                        ?? SpecialPlayerTagConfig.Default;

        public static bool IsFeatureEnabled => Config.isEnabled;

        /// <summary>
        /// The inspector flags are copied first so that any seat handling below already reads them.
        /// If the table is already initialised when this component wakes, its seats are subscribed
        /// and their tags requested here, instead of waiting for OnTableInit.
        /// </summary>
        private void Awake()
        {
            ApplyInspectorFlags();

            // ApplyStaticConfig runs once the config is available, which may be well after Awake.
            AppStaticConfigDependentAction.ExecuteWhenLoaded(ApplyStaticConfig);

            TableDataManager.OnTableInit += OnTableInitialised;

            if (GameState.TableInitialised)
            {
                SubscribeToSeats();
                TrackTableUsers(GameState.GetPlayerList());
                RequestSpecialTags(GameState.GetPlayerList());
            }
        }

        private void ApplyStaticConfig()
        {
            if (!IsFeatureEnabled || !GameState.TableInitialised)
            {
                return;
            }

            // The config arrived after the table did, so the seats fetched their tags without it.
            RequestSpecialTags(GameState.GetPlayerList());
            // Also fetches our own tag, which the delayed request from table init skips while the
            // feature is still off.
            RequestSelfSpecialTag();
        }
        
        private void ApplyInspectorFlags()
        {
            ShowSelfPlayerSpecialTag = isShowSelfPlayerSpecialTag;
            EnableSpecialPlayerTagIntroAnimation = enableSpecialPlayerTagIntroAnimation;
            PlayIntroOnSelfPlayer = isPlayIntroOnSelfPlayer;
            PlayIntroOnEveryJoin = isPlayIntroOnEveryJoin;
            EnablePowerUpSpecialTagFlipAnimation = enablePowerUpSpecialTagFlipAnimation;
            EnableActionMultiplierSpecialTagFlipAnimation = enableActionMultiplierSpecialTagFlipAnimation;
        }


        private void OnEnable()
        {
            // A table reset counts as the end of a hand for the flip counter; the subscription
            // exists only while the component is enabled.
            AppLevelEvents.OnTableReset += OnHandEnded;
        }

        private void OnDisable()
        {
            AppLevelEvents.OnTableReset -= OnHandEnded;
        }

        private void OnDestroy()
        {
            TableDataManager.OnTableInit -= OnTableInitialised;
            UnsubscribeFromSeats();
        }

        private void OnHandEnded()
        {
            if (!IsFeatureEnabled)
            {
                return;
            }

            // E.g. with HandsPerFlip at 20, the twentieth reset reaches the limit, and TriggerFlip
            // zeroes the count.
            _handsSinceFlip++;

            if (_handsSinceFlip < HandsPerFlip)
            {
                return;
            }

            TriggerFlip();
        }

        private void TriggerFlip()
        {
            if (!IsFeatureEnabled)
            {
                return;
            }

            // Seat changes also route through here, so a sit or leave restarts the hand count as
            // well.
            _handsSinceFlip = 0;
            FlipBadges();
        }

        // Queues the join reveal for newly seated opponents. The badge itself appears on every seat
        // regardless; only the greeting panel is deferred until the badges have settled.
        private static void QueueIntro(List<UserSeatBean> seatedUsers)
        {
            if (seatedUsers == null)
            {
                return;
            }

            if (!EnableSpecialPlayerTagIntroAnimation)
            {
                return;
            }

            foreach (UserSeatBean user in seatedUsers)
            {
                // Skips empty entries, missing ids and reserved seats. TrackTableUsers,
                // HasSeatedUser and RequestSpecialTags use the same filter.
                if (user == null || user.userId <= 0 || string.Equals(user.caption, SeatCaption.Reserved))
                {
                    continue;
                }

                string userId = user.userId.ToString();

                if (!PlayIntroOnSelfPlayer && IsSelfUser(userId))
                {
                    continue;
                }

                // When greeting once per table, an id already in IntroPlayedUserIds is not queued
                // again; table init clears that set.
                if (!IsGreetedOnEveryArrival && IntroPlayedUserIds.Contains(userId))
                {
                    continue;
                }

                PendingIntroUserIds.Add(userId);
            }
        }

        // Tournaments greet everyone regardless of the "every join" toggle: every table change puts the
        // whole table back, so greeting it only once could leave opponents announced on their first
        // table and never again any other.
        private static bool IsGreetedOnEveryArrival => PlayIntroOnEveryJoin || TableDataManager.IsTourney;

        private static bool IsRevealQueued(string userId)
        {
            // A queued id counts only while the reveal switch is on, so turning the switch off
            // lets ApplyTag show the live marker at once.
            return EnableSpecialPlayerTagIntroAnimation && PendingIntroUserIds.Contains(userId);
        }

        // Tournament table changes keep the tourney table id as RoomName.
        private static void PrepareTournamentEntry()
        {
            string roomName = TableDataManager.RoomName;
            // True only when a previous table existed and the room name has not changed. The very
            // first init, or a different room, gives false.
            bool changedTable = !string.IsNullOrEmpty(_tableRoomName) &&
                                string.Equals(_tableRoomName, roomName);

            // Cleared before the check so that a same-room change leaves PreviousTableUserIds
            // empty.
            PreviousTableUserIds.Clear();

            if (!changedTable)
            {
                // On a new room, the outgoing table's users are kept, so QueueTournamentEntryIntro
                // can tell who came along.
                PreviousTableUserIds.UnionWith(TableUserIds);
            }

            TableUserIds.Clear();
            _tableRoomName = roomName;
            // Armed only for a tourney entering a new room, never for a same-name table change.
            _isTournamentEntryPending = TableDataManager.IsTourney && !changedTable;
        }

        private static void QueueTournamentEntryIntro(List<UserSeatBean> seatedUsers)
        {
            if (!_isTournamentEntryPending)
            {
                return;
            }

            // Cleared before use, so only the first initial seating after a table init is
            // considered.
            _isTournamentEntryPending = false;

            if (seatedUsers != null)
            {
                // Only ourselves and users carried over from the previous table are passed on.
                // QueueIntro still applies its own switches and filters, so with the reveal off
                // nothing is queued.
                QueueIntro(seatedUsers.FindAll(user => user != null &&
                                                      (IsSelfUser(user.userId.ToString()) ||
                                                       PreviousTableUserIds.Contains(user.userId.ToString()))));
            }

            // Emptied after its single use, so later decisions start from what TrackTableUsers
            // records next.
            PreviousTableUserIds.Clear();
        }

        // Lets a later table change recognise the players of this one, regardless of whether the reveal is on.
        private static void TrackTableUsers(List<UserSeatBean> seatedUsers)
        {
            if (seatedUsers == null)
            {
                return;
            }

            foreach (UserSeatBean user in seatedUsers)
            {
                if (user == null || user.userId <= 0 || string.Equals(user.caption, SeatCaption.Reserved))
                {
                    continue;
                }

                TableUserIds.Add(user.userId.ToString());
            }
        }

        // Reserved users fire this callback again once their caption changes, so there's no need to count them here.
        private static bool HasSeatedUser(List<UserSeatBean> users)
        {
            if (users == null)
            {
                return false;
            }

            foreach (UserSeatBean user in users)
            {
                if (user == null || user.userId <= 0 || string.Equals(user.caption, SeatCaption.Reserved))
                {
                    continue;
                }

                return true;
            }

            return false;
        }

        private static void FlipBadges()
        {
            // If no players component exists yet, nothing flips, even though TriggerFlip has
            // already reset the counter.
            PlayersComponent playersComponent = GenericMonoSingleton<ScriptReferenceManager>.Instance == null
                ? null
                : GenericMonoSingleton<ScriptReferenceManager>.Instance.playersComponent;

            if (playersComponent == null || playersComponent.playerComponents == null)
            {
                return;
            }

            foreach (PlayerComponent player in playersComponent.playerComponents)
            {
                if (player == null)
                {
                    continue;
                }

                player.FlipSpecialPlayerTagBadge();
            }
        }

        private void OnTableInitialised()
        {
            // Must run before the seat events of the new table refill TableUserIds, because it
            // reads the previous table's set.
            PrepareTournamentEntry();

            // Tags, request marks and intro state belong to one table; badge sprites persist
            // because they depend only on the badge id.
            Tags.Clear();
            RequestedUserIds.Clear();
            PendingIntroUserIds.Clear();
            IntroPlayedUserIds.Clear();
            _handsSinceFlip = 0;

            SubscribeToSeats();

            if (_selfTagRequestRoutine != null)
            {
                StopCoroutine(_selfTagRequestRoutine);
            }

            // Our own tag is requested one frame later; see RequestSelfSpecialTagAfterSeats.
            _selfTagRequestRoutine = StartCoroutine(RequestSelfSpecialTagAfterSeats());
        }

        private void SubscribeToSeats()
        {
            if (_isSubscribedToSeats)
            {
                return;
            }

            SeatInfo.OnUsersSeated += OnUsersSeated;
            SeatInfo.OnUsersLeft += OnUsersLeft;
            _isSubscribedToSeats = true;
        }

        private void UnsubscribeFromSeats()
        {
            if (!_isSubscribedToSeats)
            {
                return;
            }

            SeatInfo.OnUsersSeated -= OnUsersSeated;
            SeatInfo.OnUsersLeft -= OnUsersLeft;
            _isSubscribedToSeats = false;
        }

        private void OnUsersSeated(List<UserSeatBean> seatedUsers, bool isInit)
        {
            // isInit marks the table's initial seating, and only then is the tournament entry
            // intro considered; later arrivals go through the normal join queue. The intro is
            // queued before tags are requested, so ApplyTag finds the id pending when the reply
            // lands.
            if (isInit)
            {
                QueueTournamentEntryIntro(seatedUsers);
            }
            else
            {
                QueueIntro(seatedUsers);
            }
            TrackTableUsers(seatedUsers);
            RequestSpecialTags(seatedUsers);
            // Redraws from whatever is already cached, before the new request returns.
            RefreshSeats();

            // A flip is forced only when at least one real, non-reserved user sat down.
            if (HasSeatedUser(seatedUsers))
            {
                TriggerFlip();
            }
        }

        private void OnUsersLeft(List<UserSeatBean> leftUsers)
        {
            ForgetSpecialTags(leftUsers);

            if (HasSeatedUser(leftUsers))
            {
                TriggerFlip();
            }
        }

        private static void ForgetSpecialTags(List<UserSeatBean> leftUsers)
        {
            if (leftUsers == null || leftUsers.Count == 0)
            {
                return;
            }

            bool hadTags = false;

            foreach (UserSeatBean user in leftUsers)
            {
                if (user == null || user.userId <= 0)
                {
                    continue;
                }

                string userId = user.userId.ToString();

                // Our own tag stays cached, so IsPlayerLive and the badge getters keep answering
                // for the logged-in user after we stand up.
                if (IsSelfUser(userId))
                {
                    continue;
                }

                // Dropping the request mark lets a returning user be fetched again.
                PendingIntroUserIds.Remove(userId);
                RequestedUserIds.Remove(userId);
                hadTags |= Tags.Remove(userId);
            }

            RefreshSeats();

            // Listeners are notified only when a tag was actually removed; the seats are refreshed
            // in every case.
            if (hadTags)
            {
                OnSpecialPlayerTagsUpdated?.Invoke();
            }
        }

        // Waiting one frame gives the auth callback a chance to land before we try to build the
        // self-tag request, so the user id is available.
        private IEnumerator RequestSelfSpecialTagAfterSeats()
        {
            yield return null;
            RequestSelfSpecialTag();
        }

        // Our own tag is always fetched and cached, so `IsPlayerLive(userId)` works for the logged-in
        // user on every screen, not just the seats screen.
        private static void RequestSelfSpecialTag()
        {
            if (!IsFeatureEnabled)
            {
                return;
            }

            if (TableDataManager.IsAnonymousGame())
            {
                return;
            }

            string myUserId = TableDataManager.UserId;
            if (string.IsNullOrEmpty(myUserId))
            {
                return;
            }

            // HashSet.Add returns false for an id already requested, so our tag is sent at most
            // once per table, even when ApplyStaticConfig calls this too.
            if (!RequestedUserIds.Add(myUserId))
            {
                return;
            }

            // A single-id request, separate from the seat batch, so our tag is cached even when no
            // seat event carries our id.
            LobbyApiRequestManager.FetchSpecialPlayerTags(new SpecialPlayerTagParams(new[] { myUserId }));
        }

        // Opponents only: ours keeps the tag in the response data (so `HasTag`/`IsPlayerLive`
        // answer for any user everywhere else in the app) but never shows it on our own seat.
        private static bool IsHiddenOnSelfSeat(string userId) => !ShowSelfPlayerSpecialTag
                                                                 && IsSelfUser(userId);

        private static bool IsHiddenOnSelfSeat(int userId) => IsHiddenOnSelfSeat(userId.ToString());

        /// <summary>
        /// String comparison against TableDataManager.UserId; an empty id never counts as ours.
        /// </summary>
        private static bool IsSelfUser(string userId) =>
            !string.IsNullOrEmpty(userId) && string.Equals(userId, TableDataManager.UserId);

        private static void RequestSpecialTags(List<UserSeatBean> seatedUsers)
        {
            if (!IsFeatureEnabled)
            {
                UnityLogger.Instance.LogWithFunctionName("Special Player Tag: not requesting tags - the feature is disabled by app static config", nameof(RequestSpecialTags));
                return;
            }

            if (seatedUsers == null || seatedUsers.Count == 0)
            {
                return;
            }

            if (TableDataManager.IsAnonymousGame())
            {
                return;
            }

            var userIds = new List<string>();

            foreach (UserSeatBean user in seatedUsers)
            {
                if (user == null || user.userId <= 0 || string.Equals(user.caption, SeatCaption.Reserved))
                {
                    continue;
                }

                string userId = user.userId.ToString();

                // Add doubles as the dedupe check. E.g. seat events with ids 12, 12 and 40 produce
                // one request for 12 and 40, and a later event carrying 40 sends nothing.
                if (RequestedUserIds.Add(userId))
                {
                    userIds.Add(userId);
                }
            }

            // No request is sent when every id was already asked for this table.
            if (userIds.Count == 0)
            {
                return;
            }

            // int ids are sent in the same decimal string form that the lookups below use.
            LobbyApiRequestManager.FetchSpecialPlayerTags(new SpecialPlayerTagParams(userIds.ToArray()));
        }

        public static void OnTagsDataReceived(Dictionary<string, SpecialPlayerTagUser> specialPlayerTags)
        {
            if (!IsFeatureEnabled)
            {
                return;
            }

            // An empty reply leaves the existing tags and seats untouched.
            if (specialPlayerTags == null || specialPlayerTags.Count == 0)
            {
                return;
            }

            // Merged before the refresh so that RefreshSeats and listeners see the new data. The
            // prefetch starts downloads whose completion triggers another refresh.
            Tags.Merge(specialPlayerTags);
            PrefetchBadgeSprites(specialPlayerTags);
            RefreshSeats();
            OnSpecialPlayerTagsUpdated?.Invoke();
        }

        // The badge is baked into the reveal card, so a panel opening right after OnUsersSeated would
        // otherwise show another user's badge (or none at all) while the sprite is still downloading.
        private static void PrefetchBadgeSprites(Dictionary<string, SpecialPlayerTagUser> specialPlayerTags)
        {
            foreach (KeyValuePair<string, SpecialPlayerTagUser> entry in specialPlayerTags)
            {
                SpecialPlayerTagUser user = entry.Value;

                // Badges already cached need no prefetch, because ApplyTag gets them synchronously
                // through ResolveBadgeSprite.
                if (user == null || BadgeSprites.ContainsKey(user.BadgeId))
                {
                    continue;
                }

                ResolveBadgeSprite(user, badgeSprite =>
                {
                    // Only a downloaded sprite triggers a second refresh.
                    if (badgeSprite == null)
                    {
                        return;
                    }

                    RefreshSeats();
                    OnSpecialPlayerTagsUpdated?.Invoke();
                });
            }
        }

        public static void OnLiveStatusReceived(SpecialPlayerLiveStatus liveStatus)
        {
            if (!IsFeatureEnabled)
            {
                return;
            }

            if (string.IsNullOrEmpty(liveStatus?.UserId))
            {
                return;
            }

            // SetLiveStatus returns false for unknown users and for unchanged values, so a
            // repeated identical push causes no redraw.
            if (!Tags.SetLiveStatus(liveStatus.UserId, liveStatus.IsLive))
            {
                return;
            }

            // Only the matching seat is touched, rather than a full RefreshSeats.
            RefreshLiveStatus(liveStatus.UserId);
            OnSpecialPlayerTagsUpdated?.Invoke();
        }

        private static void RefreshLiveStatus(string userId)
        {
            PlayersComponent playersComponent = GenericMonoSingleton<ScriptReferenceManager>.Instance == null
                ? null
                : GenericMonoSingleton<ScriptReferenceManager>.Instance.playersComponent;

            if (playersComponent == null || playersComponent.playerComponents == null)
            {
                return;
            }

            foreach (PlayerComponent player in playersComponent.playerComponents)
            {
                // Stale seat objects and other users are skipped. The first current seat of this
                // user that has a stored tag is updated, and then the loop stops.
                if (player == null || !IsCurrentSeatOf(player) || !string.Equals(player.userId.ToString(), userId))
                {
                    continue;
                }

                SpecialPlayerTagUser tag = GetTag(userId);

                if (tag != null)
                {
                    // Our own seat shows no live marker while the self tag is hidden.
                    player.ShowSpecialPlayerLiveTag(tag.IsLive && !IsHiddenOnSelfSeat(userId));
                    return;
                }
            }
        }

        public static void RefreshSeats()
        {
            PlayersComponent playersComponent = GenericMonoSingleton<ScriptReferenceManager>.Instance == null
                ? null
                : GenericMonoSingleton<ScriptReferenceManager>.Instance.playersComponent;

            if (playersComponent == null || playersComponent.playerComponents == null)
            {
                return;
            }

            // Each seat is redrawn from cached state by ApplyTag. This runs after every change to
            // tags, sprites or seat membership.
            foreach (PlayerComponent player in playersComponent.playerComponents)
            {
                if (player == null)
                {
                    continue;
                }

                ApplyTag(player);
            }
        }

        // A tag response can land after a regroup or a late-sit rebind, by which point the objects in the
        // `callback` closure may no longer be the ones sitting in the player list.
        private static bool IsCurrentSeatOf(PlayerComponent player)
        {
            if (player.userId <= 0)
            {
                return false;
            }

            PlayersComponent playersComponent = GenericMonoSingleton<ScriptReferenceManager>.Instance == null
                ? null
                : GenericMonoSingleton<ScriptReferenceManager>.Instance.playersComponent;

            if (playersComponent == null)
            {
                // With no players component to compare against, the seat is taken as current.
                return true;
            }

            PlayerComponent currentSeat = playersComponent.GetPlayerByUserId(player.userId);
            // A reference comparison: a different component holding the same user id counts as
            // stale.
            return currentSeat != null && currentSeat == player;
        }

        private static void ApplyTag(PlayerComponent player)
        {
            if (!IsCurrentSeatOf(player))
            {
                // Stale seats are cleared, so a regrouped or reused slot never keeps the previous
                // owner's badge.
                player.HideSpecialPlayerTag();
                return;
            }

            SpecialPlayerTagUser tag = GetTag(player.userId);

            if (tag == null || IsHiddenOnSelfSeat(player.userId))
            {
                player.HideSpecialPlayerTag();
                return;
            }

            // While a reveal is queued, the live marker is held back here instead of shown ahead
            // of the intro.
            bool isRevealQueued = IsRevealQueued(player.userId.ToString());

            if (!isRevealQueued)
            {
                player.ShowSpecialPlayerLiveTag(tag.IsLive);
            }

            // Captured by value so the callback can check that the seat still belongs to the same
            // user.
            int tagOwnerUserId = player.userId;

            ResolveBadgeSprite(tag, badgeSprite =>
            {
                // The async download can outlive the seat: the table regroups, the player stands up,
                // or the slot is reused by someone else before the sprite arrives.
                if (player == null || player.userId != tagOwnerUserId)
                {
                    return;
                }

                if (badgeSprite == null)
                {
                    if (isRevealQueued)
                    {
                        player.ShowSpecialPlayerLiveTag(tag.IsLive);
                    }

                    return;
                }

                string userId = tagOwnerUserId.ToString();

                // With the reveal switch off, any queued id is dropped, and the badge is shown
                // directly below.
                if (!EnableSpecialPlayerTagIntroAnimation)
                {
                    PendingIntroUserIds.Remove(userId);
                }

                if (PendingIntroUserIds.Contains(userId))
                {
                    // Reports whether the intro actually started. If it did, the badge is shown by
                    // the intro's completion callback rather than further down.
                    bool playedIntro = player.PlaySpecialPlayerTagIntro(() =>
                        player.ShowSpecialPlayerTagAfterIntro(tag, badgeSprite));

                    if (playedIntro)
                    {
                        PendingIntroUserIds.Remove(userId);
                        // Recording the user as greeted stops a repeat on the next arrival when
                        // greeting once per table.
                        IntroPlayedUserIds.Add(userId);
                        return;
                    }
                    else
                    {

                        // The id stays pending, so a later ApplyTag from the next refresh retries
                        // the reveal. Meanwhile, the badge is shown normally below unless an intro
                        // is already running.
                        UnityLogger.Instance.LogWithFunctionName($"Special Player Tag: reveal for {userId} could not start yet, still queued", nameof(ApplyTag));
                    }
                }

                // An earlier tag response may have started this user's reveal already and still be
                // holding the card down; showing the badge on top would undo the slot layering.
                if (player.IsSpecialPlayerTagIntroPlaying)
                {
                    return;
                }

                player.ShowSpecialPlayerTag(tag, badgeSprite);
            });
        }

        private static void ResolveBadgeSprite(SpecialPlayerTagUser tag, Action<Sprite> onReady)
        {
            // onReady runs synchronously on a cache hit and later after a download. With an
            // unusable URL or a failed download, it is never called.
            if (BadgeSprites.TryGetValue(tag.BadgeId, out Sprite cachedSprite)
                && cachedSprite != null)
            {
                onReady(cachedSprite);
                return;
            }

            if (!IsDownloadableUrl(tag.BadgeImageURL))
            {
                return;
            }

            ResourceDownloader.DownloadImageWebP(tag.BadgeImageURL, sprite =>
            {
                if (sprite == null)
                {
                    return;
                }

                // Cached only on success and keyed by badge id, so later users with the same badge
                // skip the download.
                BadgeSprites[tag.BadgeId] = sprite;
                onReady(sprite);
            });
        }

        // Guards `ResourceDownloader.DownloadImageWebP` against empty or malformed badge URLs.
        private static bool IsDownloadableUrl(string url) =>
            !string.IsNullOrWhiteSpace(url)
            && Uri.TryCreate(url, UriKind.Absolute, out Uri parsed)
            && (parsed.Scheme == Uri.UriSchemeHttp || parsed.Scheme == Uri.UriSchemeHttps);

        public static Sprite GetBadgeSprite(string userId)
        {
            // Reads only the cache and never starts a download, so it returns null until this
            // user's badge sprite has been fetched.
            SpecialPlayerTagUser tag = GetTag(userId);

            if (tag == null)
            {
                return null;
            }

            return BadgeSprites.TryGetValue(tag.BadgeId, out Sprite badgeSprite) ? badgeSprite : null;
        }

        public static Sprite GetBadgeSprite(int userId) => GetBadgeSprite(userId.ToString());

        /// <summary>
        /// Returns an empty string rather than null when no tag is stored.
        /// </summary>
        public static string GetBadgeName(string userId) => GetTag(userId)?.BadgeName ?? string.Empty;

        public static string GetBadgeName(int userId) => GetBadgeName(userId.ToString());

        /// <summary>
        /// False for users who have no stored tag.
        /// </summary>
        public static bool IsPlayerLive(string userId) => GetTag(userId)?.IsLive ?? false;

        public static bool IsPlayerLive(int userId) => IsPlayerLive(userId.ToString());

        public static string GetPlayerLiveUrl(int userId) => GetPlayerLiveUrl(userId.ToString());

        /// <summary>
        /// Null when there is no tag or the tag has no link.
        /// </summary>
        public static string GetPlayerLiveUrl(string userId) => GetTag(userId)?.LivePlayerLink ?? null;

        public static string GetPlayerBadgeDescription(int userId) => GetPlayerBadgeDescription(userId.ToString());

        public static string GetPlayerBadgeDescription(string userId) => GetTag(userId)?.PlayerDescription ?? null;

        /// <summary>
        /// All the public lookups end here. int ids are converted to their decimal string, the same
        /// form used when the tags were requested.
        /// </summary>
        public static SpecialPlayerTagUser GetTag(string userId) => Tags.GetTag(userId);

        public static SpecialPlayerTagUser GetTag(int userId) => Tags.GetTag(userId.ToString());

        public static bool HasTag(string userId) => Tags.HasTag(userId);
    }
}
