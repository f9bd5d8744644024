/*
 * Parameter objects for the CleverTap events, each filling its public properties from
 * TableDataManager when it is constructed. BaseDefaultCTParams supplies game type and app type,
 * and BaseExtendedCTParams adds the big blind as a string. The event-specific classes stack their
 * own fields on top. Because the values are read in the constructor, an object describes the table
 * as it was when it was created, and LobbyTrackEventManager builds a new one for each event.
 */
using System.Globalization;
using NorneVel.TableEvents.Model;

namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class BaseDefaultCTParams : BaseParams
    {
        public BaseDefaultCTParams()
        {
            // A null game name becomes an empty string so the field is never null.
            gameType = TableDataManager.GameName ?? "";
            app_type = TableDataManager.AppType;
        }

        public string gameType { get; private set; }
        public string app_type { get; private set; }
    }

    public class BaseExtendedCTParams : BaseDefaultCTParams
    {
        public BaseExtendedCTParams()
        {
            // The big blind is stored as text, formatted with the current culture through
            // ToString.
            big_blind = TableDataManager.GameBigBlind.ToString();
        }

        public string big_blind { get; private set; }
    }

    public class BuyinCTParams : BaseExtendedCTParams
    {
        public string listType { get; private set; }
        public string roomId { get; private set; }
        public string buyinAmount { get; private set; }
        public string table_format { get; private set; }
        /// <summary>
        /// Holds the same value as the inherited big_blind, so the payload carries the big blind
        /// under both names.
        /// </summary>
        public string bigBlind { get; private set; }
        
        public BuyinCTParams(decimal buyinAmount)
        {
            listType = TableDataManager.ListType ?? "";
            roomId = TableDataManager.RoomName ?? "";
            // decimal.ToString uses the current culture, so the decimal separator can change with
            // the machine's locale.
            this.buyinAmount = buyinAmount.ToString();
            // Practice is checked before all-in-or-fold, so a table that reports both is tagged
            // "practice"; anything else is "cash_game".
            table_format = TableDataManager.IsPracticeGame() ? "practice" :
                TableDataManager.IsAllInFold() ? "aof" : "cash_game";
            bigBlind = TableDataManager.GameBigBlind.ToString();
        }
    }

    public class FindMeASeatClickedCTParams : BaseExtendedCTParams
    {
        public bool isSng { get; private set; }
        public bool isPracticeGame { get; private set; }
        public bool isFreeRollTourney { get; private set; }
        public string miniGameTypeId { get; private set; }
        public bool isPrivateTable { get; private set; }
        public bool isTournament { get; private set; }
        public int gameNumberOfSeats { get; private set; }
        public string bigBlind { get; private set; }
        
        public FindMeASeatClickedCTParams()
        {
            isSng = TableDataManager.IsSng();
            isPracticeGame = TableDataManager.IsPracticeGame();
            isFreeRollTourney = TableDataManager.IsFreeRollTourney();
            miniGameTypeId = TableDataManager.GameId ?? "";
            isPrivateTable = TableDataManager.IsPrivateTable();
            isTournament = TableDataManager.IsTourney;
            gameNumberOfSeats = TableDataManager.NumberOfPlayers;
            bigBlind = TableDataManager.GameBigBlind.ToString();
        }
    }

    public class JoinWaitlistCTParams : BaseExtendedCTParams
    {
        public JoinWaitlistCTParams()
        {
            table_id = TableDataManager.RoomName ?? "";
        }

        public string table_id { get; private set; }
    }

    public class SeatJoinAttemptParams : BaseDefaultCTParams
    {
        /// <summary>
        /// A null result is passed through as is, but the user and table ids default to empty
        /// strings.
        /// </summary>
        public SeatJoinAttemptParams(ReserveSeatBean bean, string result)
        {
            user_id = TableDataManager.UserId ?? "";
            table_id = TableDataManager.TableId ?? "";
            seat_number = bean.seatId;
            this.result = result;

            // Parses with the invariant culture and allows only surrounding whitespace and a
            // leading sign, then divides by 1000 with integer truncation. For example, " 12345 "
            // becomes 12, while a null or non-numeric string such as "12.5" gives null.
            server_timestamp = long.TryParse(bean.initTimeStamp,
                NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite |
                NumberStyles.AllowLeadingSign,
                CultureInfo.InvariantCulture,
                out long serverTimestamp) ? serverTimestamp / 1000 : (long?)null;
        }

        public string user_id { get; private set; }
        public string table_id { get; private set; }
        public int seat_number { get; private set; }
        public string result { get; private set; }
        public long? server_timestamp { get; private set; }
    }

    public class TournamentJoinedCTParams : BaseExtendedCTParams
    {
        public string listType { get; private set; }
        public string room_id { get; private set; }
        public string table_format { get; private set; }
        public string bigBlind { get; private set; }
        
        public TournamentJoinedCTParams()
        {
            listType = TableDataManager.ListType ?? "";
            room_id = TableDataManager.RoomName ?? "";
            // Freeroll tournaments are labelled "practice" and every other tournament "cash_game".
            table_format = TableDataManager.IsFreeRollTourney() ? "practice" : "cash_game";
            bigBlind = TableDataManager.GameBigBlind.ToString();
        }
    }

    public class WinnerPopupCTParams : BaseDefaultCTParams
    {
        public WinnerPopupCTParams(string action)
        {
            // The caller's action string is sent unchanged; WinnerPopupTournament and
            // WinnerPopupFreeroll both use this class.
            this.action = action;
        }

        public string action { get; private set; }
    }
}
