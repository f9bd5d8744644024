using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using PBBridge;
using NorneVel.Models;
using NorneVel.TableEvents.Model;
using NorneVel.Utils;

namespace PBBridge.Diagnostics
{
    /// <summary>
    /// Derives a per-table activity state (Seated / Waitlisted / Observing) from the server's table events.
    /// Only transitions are reported; a call returns null when the state did not change.
    /// </summary>
    public static class TableActivityTracker
    {
        public const string Seated = "SEATED";
        public const string Waitlisted = "WAITLISTED";
        public const string Observing = "OBSERVING";

        /// <summary>
        /// Keyed by room name; the dictionary is concurrent, but the TableActivity objects in it
        /// are changed without locking.
        /// </summary>
        private static readonly ConcurrentDictionary<string, TableActivity> Tables = new ();

        /// <summary>
        /// Reports null when nothing about the table's activity changed.
        /// </summary>
        public static string Evaluate(string roomName, string cmd, string beanData)
        {
            // Also the path for events on unknown tables: only the init-data command creates an
            // entry.
            if (string.IsNullOrEmpty(roomName) || string.IsNullOrEmpty(cmd))
            {
                return null;
            }

            // init-data carries userName, the waitlist flag and the full seat roster: the initial state.
            if (cmd == "game.game_alldata")
            {
                // Init data always resolves and stores a state, and unlike Report it returns it
                // even when unchanged, so a rejoin reports again.
                return ApplyInit(roomName, beanData);
            }

            if (!Tables.TryGetValue(roomName, out var activity))
            {
                return null;
            }

            // Any later activity on the table ends the in-flight request marker.
            activity.IsRequestInFlight = false;

            switch (cmd)
            {
                case "game.seatInfo":
                    // Only a message carrying the full seat roster is used.
                    var seatInfoBean = BaseUtils.SafeConvertToClassType<SeatInfoBean>(beanData);
                    var seats = seatInfoBean?.seatResponseDataList;
                    if (seats == null)
                    {
                        return null;
                    }

                    ApplyRoster(activity, seats);
                    break;
                case "game.take_Seat":
                    // The direct answer to a take-seat request; `isSeated` is the outcome.
                    var takeSeatBean = BaseUtils.SafeConvertToClassType<TakeSeatBean>(beanData);
                    if (takeSeatBean == null || !takeSeatBean.isSeated)
                    {
                        return Report(activity);
                    }

                    activity.IsSeated = true;
                    activity.MySeatId = takeSeatBean.seatId;
                    activity.IsReservingSeat = false;
                    break;
                case "game.leave_Seat":
                    var leaveSeatBean = BaseUtils.SafeConvertToClassType<LeaveSeatBean>(beanData);
                    // A leave for another seat is ignored; MySeatId of -1 also keeps a stray
                    // seat-left event from unseating a player who never sat.
                    if (leaveSeatBean == null || !leaveSeatBean.isSeatLeft || leaveSeatBean.seatId != activity.MySeatId)
                    {
                        return null;
                    }

                    activity.IsSeated = false;
                    activity.MySeatId = -1;
                    break;
                case "game.waiting_list":
                case "game.wait_list_status":
                    var waitingListBean = BaseUtils.SafeConvertToClassType<JoinWaitListBean>(beanData);
                    if (waitingListBean == null)
                    {
                        return null;
                    }

                    // Both the join answer and the status update set the flag, so a status with
                    // false takes the player off the waitlist.
                    activity.IsWaitlisted = waitingListBean.userJoinedWaitingList;
                    break;
                case "game.reserve_Seat":
                    // A seat reserved by another player says nothing about ours.
                    var reserveSeatBean = BaseUtils.SafeConvertToClassType<ReserveSeatBean>(beanData);
                    // A missing or other-player reservation returns before Report, so no
                    // transition comes of it.
                    if (reserveSeatBean == null || reserveSeatBean.reservedByOtherPlayer)
                    {
                        return null;
                    }

                    activity.IsReservingSeat = reserveSeatBean.isReserved;
                    break;
                default:
                    return null;
            }

            return Report(activity);
        }

        /// <summary>
        /// Call right after sending a take-seat / reserve-seat request to the server. Until the next activity
        /// on the table arrives, the table reports as waitlisted.
        /// </summary>
        public static string MarkRequestInFlight(string roomName)
        {
            if (string.IsNullOrEmpty(roomName))
            {
                return null;
            }

            if (!Tables.TryGetValue(roomName, out var activity))
            {
                return null;
            }

            activity.IsRequestInFlight = true;
            return Report(activity);
        }

        /// <summary>
        /// The table connection went away — the table is no longer mine to report.
        /// </summary>
        public static void Forget(string roomName)
        {
            Tables.TryRemove(roomName, out _);
        }

        /// <summary>
        /// Moves the table's state from the previous room name to the new one. Nothing happens if the
        /// previous room has no state.
        /// </summary>
        public static void Rename(string previousRoomName, string roomName)
        {
            if (!Tables.TryRemove(previousRoomName, out var activity))
            {
                return;
            }

            Tables[roomName] = activity;
        }

        /// <summary>
        /// Drops the state of all tracked tables.
        /// </summary>
        public static void Reset()
        {
            Tables.Clear();
        }

        private static string ApplyInit(string roomName, string beanData)
        {
            var initBean = BaseUtils.SafeConvertToClassType<InitBean>(beanData);
            if (initBean == null)
            {
                return null;
            }

            // GetOrAdd keeps an existing entry, so its in-flight marker and last reported state
            // carry into the new init.
            var activity = Tables.GetOrAdd(roomName, _ => new TableActivity());
            // Null becomes empty, and ApplyRoster never matches an empty name, so a nameless init
            // cannot count as seated.
            activity.UserName = initBean.userName ?? "";
            activity.IsWaitlisted = initBean.waitingListResponseData?.userJoinedWaitingList ?? false;
            activity.IsReservingSeat = false;
            // Server's current roster supersedes whatever the cache held.
            ApplyRoster(activity, initBean.seatInfoRsponseData?.seatResponseDataList);
            activity.Reported = Resolve(activity);
            return activity.Reported;
        }

        /// <summary>
        /// Replaces the seat state with the roster: if the name is absent, the player becomes
        /// unseated with seat -1.
        /// </summary>
        private static void ApplyRoster(TableActivity activity, List<UserSeatBean> seats)
        {
            if (seats == null)
            {
                // A null list carries nothing about who is seated.
                return;
            }

            // Matching is by exact user name; the first matching seat wins if the name appears
            // twice.
            var myEntry = seats.FirstOrDefault(seat => !string.IsNullOrEmpty(seat?.userName) && seat.userName == activity.UserName);
            activity.IsSeated = myEntry != null;
            activity.MySeatId = myEntry?.seatId ?? -1;
            if (myEntry != null)
            {
                // A confirmed seat ends any pending reservation; absence from the roster leaves
                // the reservation as it was.
                activity.IsReservingSeat = false;
            }
        }

        private static string Resolve(TableActivity activity)
        {
            if (activity.IsSeated)
            {
                return Seated;
            }

            return activity.IsWaitlisted || activity.IsReservingSeat || activity.IsRequestInFlight ? Waitlisted : Observing;
        }

        /// <summary>
        /// Returns a state only on a change; for example SEATED, then a leave, gives OBSERVING, and
        /// a second leave gives null.
        /// </summary>
        private static string Report(TableActivity activity)
        {
            var resolved = Resolve(activity);
            if (resolved == activity.Reported)
            {
                return null;
            }

            activity.Reported = resolved;
            return resolved;
        }

        /// <summary>
        /// Seated beats everything; otherwise being waitlisted, reserving a seat or having a request in
        /// flight counts as waitlisted, and anything else as observing.
        /// </summary>
        private class TableActivity
        {
            public bool IsSeated;
            public bool IsWaitlisted;
            public bool IsReservingSeat;
            public bool IsRequestInFlight;
            public string UserName = "";
            public int MySeatId = -1;
            /// <summary>
            /// Empty never equals a resolved state, so the first Report of a table always returns a
            /// value.
            /// </summary>
            public string Reported = "";
        }
    }
}
