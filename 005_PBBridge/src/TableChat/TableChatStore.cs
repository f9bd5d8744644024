using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using NorneVel.TableEvents.Model;

namespace PBBridge.TableChat
{
    // Source of truth for table chat / emoji / throwable events (TableChatStore).
    //
    // TABLE-CENTRIC storage: all users in one table share history.
    // - Bounded ring per room (default 200 entries)
    // - No recorded flag (every entry retrievable)
    // - Monotonic IDs across history + room_changed resets client state
    public static class TableChatStore
    {
        /// <summary>
        /// Per-table state, created on first touch by GetRoom and reached only under Lock, except
        /// where GetRoom and Push run inside a caller's lock.
        /// </summary>
        private sealed class RoomState
        {
            /// <summary>
            /// Oldest entry first; Push trims from the front once the count exceeds _bufferSize, so
            /// GetHistory returns entries in arrival order.
            /// </summary>
            public readonly LinkedList<TableChatEntryBean> Buffer = new LinkedList<TableChatEntryBean>();
            /// <summary>
            /// Starts at 1 and only ever increments, so synthetic ids within one room never repeat
            /// and never go back, even after old entries are trimmed.
            /// </summary>
            public long NextSyntheticId = 1;
            /// <summary>
            /// Zero means not yet known; SetTableInfo only overwrites it with a positive value.
            /// </summary>
            public int MiniGameTypeId = 0;
            // Seat-resolved identity (sf2x_integration.md "ChatBubbleView ... identity
            // resolution"). Populated from seated_users + the launcher account username.
            public readonly Dictionary<int, string> SeatNames = new Dictionary<int, string>();
            /// <summary>
            /// Empty until SetSelfUserName runs; UpdateSeats compares seat names against it to find
            /// SelfSeatId, so seats received earlier resolve no self seat.
            /// </summary>
            public string SelfUserName = "";
            /// <summary>
            /// Zero means this client is not known to be seated; IsSelfSeated and IsSelf treat only
            /// positive values as a real seat.
            /// </summary>
            public int SelfSeatId = 0;
            // Authoritative table stakes + id from the launch JoinGameBean — mirrors
            // TableSettingsTicker.launchBigBlind/launchTableId. Preferred over the
            // room-name-derived id, which is wrong for multi-seat tournament lobbies.
            public decimal BigBlind = 0m;
            /// <summary>
            /// Stored as an invariant-culture string, and stays empty until a positive id arrives.
            /// </summary>
            public string TableId = "";
            // Whether this table's game client has attached to the bridge. Stays true
            // across a minimize (game view torn down, bridge kept polling). Only cleared
            // by an explicit coins-back/leave. See SpectatorListPoller.Run.
            public bool Attached = false;
            // Server-granted chat policy (spectator/allin flags) — sf2x_integration.md
            // "Rules" and "Status 13". Relayed to the client so it can gate the chat box.
            public TableChatRulesBean Rules = new TableChatRulesBean();
        }

        /// <summary>
        /// One lock guards every room and the static active-room and spectator fields, so no two
        /// calls ever see a half-updated room.
        /// </summary>
        private static readonly object Lock = new object();
        /// <summary>
        /// Keyed by the exact room name; entries leave only through DropRoom.
        /// </summary>
        private static readonly Dictionary<string, RoomState> Rooms = new Dictionary<string, RoomState>();
        /// <summary>
        /// Shared by every room; a change takes effect on each room's next Push.
        /// </summary>
        private static int _bufferSize = DefaultBufferSize;

        // The bridge ties the shared spectator poller to a tour/room-name-derived table id.
        // Chat reuses that same id (via UpdateSeats below), and the LookAround UI spans
        // multiple tables, so the C# game app tells the bridge which room is currently in
        // front of the players. The poller then follows this room opportunistically,
        // without disturbing the LookAround spectator polling.
        private static string _activeRoom = "";

        // Last spectator_count mirrored from the C# LookAround app (lobby_call_to_server).
        // Drives the LookAround header; a value changing here is forwarded to the server as a
        // spectator_update. See FlutterBinaryBridge.SetSpectator.
        private static int _spectatorRequestCount = DefaultSpectatorRequestCount;

        // The table whose chat history should be pollable right now (mirrors
        // SpectatorListPoller.GetPollableRoom): the active room, but only if that table's
        // game client has attached to the bridge. Empty if nothing attached. Without this
        // gate, entering LookAround (or a minimize) for a table whose client left the
        // bridge would poll it forever.
        public static string GetPollableActiveRoom()
        {
            // Both the active-room read and the attach check happen under one lock, so the answer
            // never mixes two states.
            lock (Lock)
            {
                // An empty active room never maps to a stored room, so this returns early without
                // a lookup.
                if (string.IsNullOrEmpty(_activeRoom)) return "";
                // An active room with no stored state, or one that was detached, both count as not
                // pollable.
                return Rooms.TryGetValue(_activeRoom, out var room) && room.Attached ? _activeRoom : "";
            }
        }

        // --- Attachment (whether a game view is currently attached to the bridge) ---

        public static void Attach(string roomName)
        {
            // Creates the room if it is unknown, so attaching before any chat or seat data still
            // registers it.
            lock (Lock) { GetRoom(roomName).Attached = true; }
        }

        /// <summary>
        /// Leaves the room's history and seats in place; only DropRoom forgets them.
        /// </summary>
        public static void Detach(string roomName)
        {
            lock (Lock)
            {
                // An unknown room is not created here, so detaching never adds an entry.
                if (Rooms.TryGetValue(roomName, out var room)) room.Attached = false;
                // A detached table shouldn't drive LookAround polling either — clearing the
                // active room stops chat polling for it (explicit exit).
                if (_activeRoom == roomName) _activeRoom = "";
            }
        }

        // Currently attached rooms — drives the bridge's shared spectator poller.
        public static List<string> GetAttachedRooms()
        {
            // Returns a snapshot list, so callers can iterate it outside the lock.
            lock (Lock)
            {
                // Order follows dictionary enumeration and is not guaranteed.
                return Rooms.Where(r => r.Value.Attached).Select(r => r.Key).ToList();
            }
        }

        /// <summary>
        /// Unknown rooms report false and are not created.
        /// </summary>
        public static bool IsAttached(string roomName)
        {
            lock (Lock) { return Rooms.TryGetValue(roomName, out var room) && room.Attached; }
        }

        // Explicit teardown: forget a table entirely. Only called after an admitted Leave
        // ACK — from onLeavenMember (main game window) or HandleLeaveTable (LookAround
        // window, which fires this on CloseWindow since it has no other leave path). Keeps
        // the Rooms map from accumulating stale entries and lets the poller/LookAround tick
        // stop cleanly for that table. Rooms are keyed by name only.
        public static void DropRoom(string roomName)
        {
            // Removing an unknown name is a no-op. The active room is not cleared here.
            lock (Lock) { Rooms.Remove(roomName); }
        }

        /// <summary>
        /// Zero or negative sizes are ignored and the previous size stays in force. A smaller size
        /// shrinks each buffer only when that room next receives an entry.
        /// </summary>
        public static void SetBufferSize(int size)
        {
            if (size > 0) _bufferSize = size;
        }

        // Persist the launching client's own username (from the one
        // GetUserAccountInfo(userName) response), keyed by roomName.
        // See sf2x_integration.md "ChatBubbleView ... identity resolution".
        public static void SetSelfUserName(string roomName, string userName)
        {
            // An empty name is ignored, so a bad response cannot wipe out a username already
            // stored.
            if (string.IsNullOrEmpty(userName)) return;
            // This does not re-run seat resolution; SelfSeatId picks up the name only on the next
            // UpdateSeats.
            lock (Lock) { GetRoom(roomName).SelfUserName = userName; }
        }

        // Parses the numeric table id the server embeds at the end of the room name, e.g.
        // "CP_PlayFun_1178 05-24 17:19RH378689843" -> 378689843. Returns null if absent.
        public static long? TableIdFromRoomName(string roomName)
        {
            // Trailing whitespace is trimmed before matching, so a name ending in spaces still
            // yields its id.
            if (string.IsNullOrWhiteSpace(roomName)) return null;
            // The id must be at least four digits at the very end of the name, so a short trailing
            // number such as "17:19" gives null.
            var match = Regex.Match(roomName.TrimEnd(), @"(\d{4,})$");
            // A run of digits too long for long fails TryParse and also returns null rather than
            // throwing.
            return match.Success && long.TryParse(match.Groups[1].Value, out var id) ? id : (long?)null;
        }

        // Authoritative per-table values straight off the launch JoinGameBean, mirroring
        // TableSettingsTicker.launchBigBlind/launchTableId. Preferred by TryRoomStakes —
        // FindInfoNribble returns the WRONG table for multi-seat/tournament lobby rooms
        // (the initial GetTableSetting room query is ambiguous there).
        public static void SetTableInfo(string roomName, int miniGameTypeId, decimal bigBlind, long? tableId)
        {
            // Each field updates on its own: a zero or missing value keeps what an earlier launch
            // stored.
            lock (Lock)
            {
                var room = GetRoom(roomName);
                if (miniGameTypeId > 0) room.MiniGameTypeId = miniGameTypeId;
                if (bigBlind > 0) room.BigBlind = bigBlind;
                // A null or non-positive id leaves TableId as it was, e.g. "" for a fresh room.
                if (tableId != null && tableId.Value > 0)
                    room.TableId = tableId.Value.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// An unknown room gives (0, 0m, "") and is not created.
        /// </summary>
        public static (int miniGameTypeId, decimal bigBlind, string tableId) GetTableInfo(string roomName)
        {
            lock (Lock)
            {
                // The tuple is read inside the lock, so all three values come from the same
                // moment.
                return Rooms.TryGetValue(roomName, out var room)
                    ? (room.MiniGameTypeId, room.BigBlind, room.TableId)
                    : (0, 0m, "");
            }
        }

        public static string GetSelfUserName(string roomName)
        {
            // Unknown rooms return "" rather than null.
            lock (Lock) { return Rooms.TryGetValue(roomName, out var room) ? room.SelfUserName : ""; }
        }

        // Builds a fresh seatId→userName map from the ALL_HANDS / JOIN_NRIBBLE /
        // MAIN_TABLE_NRIBBLE seated_users beans and resolves this client's own seatId.
        // sf2x_integration.md: "Keep a map seatId→userName from seatId ... Fresh map each
        // message establishes continuity across events."
        // Entries with a null/empty userName are dropped.
        public static void UpdateSeats(string roomName, IEnumerable<UserSeatBean> seats)
        {
            // A null sequence is ignored and the previous seat map stays.
            if (seats == null) return;

            // Filtering happens outside the lock; null seats and seats without a name are dropped
            // here.
            var valid = seats.Where(seat => !string.IsNullOrEmpty(seat?.userName)).ToList();
            // A snapshot with no named seats keeps the previous map instead of clearing it.
            if (valid.Count == 0) return;

            lock (Lock)
            {
                var room = GetRoom(roomName);
                // The map is replaced, not merged, so players missing from this snapshot disappear
                // from it.
                room.SeatNames.Clear();
                // A duplicate seatId keeps the last name given for it.
                foreach (var seat in valid) room.SeatNames[seat.seatId] = seat.userName;

                // Reset first, so a player who is no longer listed stops counting as seated.
                room.SelfSeatId = 0;
                foreach (var entry in room.SeatNames)
                {
                    // Name matching ignores case. If SelfUserName is empty, no seat matches,
                    // because the empty names were already filtered out.
                    if (string.Equals(entry.Value, room.SelfUserName, StringComparison.OrdinalIgnoreCase))
                    {
                        room.SelfSeatId = entry.Key;
                        break;
                    }
                }
            }
        }

        // Drop one player from the room's seat map — that player left. The bridge counts
        // remaining humans from this map (GetSeatCount), so an occupied row is never
        // treated as an already-departed player. See FlutterBinaryBridge.HandleLeaveTable.
        public static void RemoveSeat(string roomName, int seatId)
        {
            // An unknown room is ignored and not created.
            lock (Lock)
            {
                if (!Rooms.TryGetValue(roomName, out var room)) return;
                room.SeatNames.Remove(seatId);
                // Removing our own seat also clears self, so IsSelfSeated turns false.
                if (room.SelfSeatId == seatId) room.SelfSeatId = 0;
            }
        }

        // How many real humans the bridge currently knows are at this table
        // (fed from the ALL_HANDS / JOIN_NRIBBLE seated_users snapshots).
        public static int GetSeatCount(string roomName)
        {
            lock (Lock)
            {
                // This counts only named seats from the last snapshot, minus any RemoveSeat calls.
                return Rooms.TryGetValue(roomName, out var room) ? room.SeatNames.Count : 0;
            }
        }

        // Whether OUR seat was present in the seats map at the last UpdateSeats — i.e.
        // the server still lists this player as seated at the table.
        public static bool IsSelfSeated(string roomName)
        {
            lock (Lock)
            {
                // True only after an UpdateSeats that found our name, and it has not since been
                // removed.
                return Rooms.TryGetValue(roomName, out var room) && room.SelfSeatId > 0;
            }
        }

        // --- Chat rules (server-granted; sf2x_integration.md "Rules", "Status 13") ---

        // Returns true when the granted rules actually changed — the caller relays them to
        // the client and surfaces the Status-13 re-enable notice only on a change.
        public static bool SetRules(string roomName, TableChatRulesBean rules)
        {
            // A null rules object is ignored and reported as no change.
            if (rules == null) return false;

            lock (Lock)
            {
                var room = GetRoom(roomName);
                // Only these three flags count toward "changed"; other fields on the bean do not
                // trigger a relay.
                bool changed = room.Rules.spectatorChatAllowed != rules.spectatorChatAllowed
                    || room.Rules.allinChatAllowed != rules.allinChatAllowed
                    || room.Rules.isAnonymous != rules.isAnonymous;
                // The caller's instance is stored as is, so a later change to it by the caller
                // would show up here.
                room.Rules = rules;
                return changed;
            }
        }

        // Server-granted chat policy for a table. Defaults (all false) for an unknown
        // room, e.g. before SET_RULES arrives or for a stale launcher after an upgrade.
        public static TableChatRulesBean GetRules(string roomName)
        {
            lock (Lock)
            {
                // The stored instance is returned, not a copy. An unknown room gets a fresh
                // all-false bean and is not created.
                return Rooms.TryGetValue(roomName, out var r) ? r.Rules : new TableChatRulesBean();
            }
        }

        // --- History ---

        public static List<TableChatEntryBean> GetHistory(string roomName)
        {
            lock (Lock)
            {
                // The list is copied under the lock, so callers may enumerate it while new entries
                // are appended.
                return Rooms.TryGetValue(roomName, out var room)
                    ? new List<TableChatEntryBean>(room.Buffer)
                    : new List<TableChatEntryBean>();
            }
        }

        // --- Append ---

        public static TableChatEntryBean AppendChat(string roomName, ChatBean bean)
        {
            // Id assignment and Push share one lock, so ids enter the buffer in the order they
            // were issued.
            lock (Lock)
            {
                var state = GetRoom(roomName);
                // A missing seatId becomes 0, which is neither a real seat nor a spectator marker.
                var sender = ResolveSender(state, bean.userName, bean.avatarNumber, bean.seatId.GetValueOrDefault(),
                    bean.isSpectator);
                // A server messageId is used when it is above every id issued so far; otherwise
                // the next synthetic id is taken, so ids within one room stay unique and rising.
                var id = Math.Max(bean.messageId.GetValueOrDefault(), state.NextSyntheticId);
                state.NextSyntheticId = id + 1;
                var entry = new TableChatEntryBean
                {
                    id = id,
                    chatMessageId = bean.chatMessageId,
                    kind = "text",
                    userName = sender.UserName,
                    isSpectator = sender.IsSpectator,
                    isSelf = sender.IsSelf,
                    avatarId = sender.AvatarId,
                    timestamp = NowMs(),
                    text = bean.message,
                    locId = bean.locId,
                    errorCode = bean.errorCode,
                    replyTo = BuildReplyRef(bean),
                };
                // Adding an entry may push the oldest one out of the buffer.
                Push(state, entry);
                return entry;
            }
        }

        /// <summary>
        /// Passing null for spectator lets ResolveSender decide from the seat: a negative seatId
        /// means a spectator.
        /// </summary>
        public static TableChatEntryBean AppendEmoji(string roomName, EmojiBean bean)
        {
            lock (Lock)
            {
                var state = GetRoom(roomName);
                // The emoji timestamp comes from the server string, falling back to now if it is
                // missing or invalid.
                var sender = ResolveSender(state, bean.userName, bean.avatarNumber, bean.seatId,
                    null);
                var entry = new TableChatEntryBean
                {
                    id = state.NextSyntheticId++,
                    kind = "emoji",
                    userName = sender.UserName,
                    isSpectator = sender.IsSpectator,
                    isSelf = sender.IsSelf,
                    avatarId = sender.AvatarId,
                    timestamp = ParseTimestamp(bean.timestamp),
                    emojiId = bean.smilyId,
                };
                Push(state, entry);
                return entry;
            }
        }

        /// <summary>
        /// A throw is never marked as coming from a spectator, whatever its seat.
        /// </summary>
        public static TableChatEntryBean AppendThrowable(string roomName, ThrowableBean bean)
        {
            lock (Lock)
            {
                var state = GetRoom(roomName);
                // Self detection uses the sender's fields, not the target's.
                var sender = ResolveSender(state, bean.fromUsername, bean.fromAvatarNumber,
                    bean.fromSeatId, false);
                var entry = new TableChatEntryBean
                {
                    id = state.NextSyntheticId++,
                    kind = "throwable",
                    userName = sender.UserName,
                    isSpectator = sender.IsSpectator,
                    isSelf = sender.IsSelf,
                    avatarId = sender.AvatarId,
                    timestamp = ParseTimestamp(bean.timestamp),
                    objectId = bean.objectId,
                    targetUserName = bean.toUsername ?? "",
                };
                // A null target is stored as "" so the client always receives a string.
                Push(state, entry);
                return entry;
            }
        }

        /// <summary>
        /// Returns null when there is no reply-to user, so a plain message carries no reply block.
        /// </summary>
        private static TableChatReplyRefBean BuildReplyRef(ChatBean bean)
        {
            // Only the username decides whether a reply exists; the reply text may still be null.
            if (string.IsNullOrEmpty(bean.replyToUsername)) return null; // isReplied=False
            return new TableChatReplyRefBean
            {
                userName = bean.replyToUsername,
                text = bean.replyToMessage,
            };
        }

        // --- Helpers ---

        private static RoomState GetRoom(string roomName)
        {
            // Callers must already hold Lock, because this both reads and writes Rooms.
            if (!Rooms.TryGetValue(roomName, out var state))
            {
                state = new RoomState();
                Rooms[roomName] = state;
            }
            return state;
        }

        /// <summary>
        /// Only zero is rejected; negative counts, including the default of -1, are accepted.
        /// </summary>
        public static void SetSpectatorRequestCount(int count)
        {
            if (count == 0) return; // rejects 0
            lock (Lock) { _spectatorRequestCount = count; }
        }

        public static int GetSpectatorRequestCount() { lock (Lock) { return _spectatorRequestCount; } }

        /// <summary>
        /// Returns the previous active room so the caller can tell whether focus moved. Null is
        /// stored as "".
        /// </summary>
        public static string SetActiveRoom(string roomName)
        {
            lock (Lock)
            {
                var previous = _activeRoom;
                _activeRoom = roomName ?? "";
                return previous;
            }
        }

        /// <summary>
        /// Callers must hold Lock. With size 200, the 201st entry removes the first one.
        /// </summary>
        private static void Push(RoomState state, TableChatEntryBean entry)
        {
            state.Buffer.AddLast(entry);
            while (state.Buffer.Count > _bufferSize)
                state.Buffer.RemoveFirst();
        }

        /// <summary>
        /// For a recognised self sender, the stored self name replaces the incoming one, e.g. "You"
        /// becomes the real username.
        /// </summary>
        private static SenderInfo ResolveSender(RoomState state, string name, int avatarNumber, int seatId, bool? isSpectator)
        {
            bool isSelf = IsSelf(state, name, seatId);
            string userName = isSelf && !string.IsNullOrEmpty(state.SelfUserName)
                ? state.SelfUserName
                : (name ?? "");
            // Avatar numbers of zero or below map to the default avatar 1.
            int avatarId = FinaliseAvatar(avatarNumber);
            // An explicit spectator flag wins over the seat; without one, only a negative seatId
            // counts as a spectator.
            bool spectator = isSpectator ?? seatId < 0;
            return new SenderInfo(userName, avatarId, spectator, isSelf);
        }

        /// <summary>
        /// Seat matching is checked first, so a self message is recognised even when the name is
        /// missing or different.
        /// </summary>
        private static bool IsSelf(RoomState state, string userName, int seatId)
        {
            // A seat of 0 never matches, even when SelfSeatId is also 0.
            if (seatId > 0 && seatId == state.SelfSeatId) return true;
            if (string.IsNullOrEmpty(userName)) return false;
            // The literal "You" is always treated as self, ignoring case.
            if (string.Equals(userName, SelfUserNameAlias, StringComparison.OrdinalIgnoreCase)) return true;
            return string.Equals(userName, state.SelfUserName, StringComparison.OrdinalIgnoreCase);
        }

        private static int FinaliseAvatar(int resolved)
        {
            return resolved > 0 ? resolved : DefaultAvatarId;
        }

        /// <summary>
        /// Read-only carrier, so ResolveSender returns all four resolved fields in one value.
        /// </summary>
        private readonly struct SenderInfo
        {
            public readonly string UserName;
            public readonly int AvatarId;
            public readonly bool IsSpectator;
            public readonly bool IsSelf;

            public SenderInfo(string userName, int avatarId, bool isSpectator, bool isSelf)
            {
                UserName = userName;
                AvatarId = avatarId;
                IsSpectator = isSpectator;
                IsSelf = isSelf;
            }
        }

        /// <summary>
        /// Zero, negative or unparsable values fall back to the current time in milliseconds.
        /// </summary>
        private static long ParseTimestamp(string raw)
        {
            return long.TryParse(raw, out long ms) && ms > 0 ? ms : NowMs();
        }

        /// <summary>
        /// Unix epoch milliseconds in UTC, the same unit ParseTimestamp accepts.
        /// </summary>
        private static long NowMs() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        private const int DefaultBufferSize = 200;
        private const string SelfUserNameAlias = "You";
        private const int DefaultAvatarId = 1;
        /// <summary>
        /// A negative sentinel that SetSpectatorRequestCount can never set back, because it rejects
        /// only 0.
        /// </summary>
        private const int DefaultSpectatorRequestCount = -1;
    }
}
