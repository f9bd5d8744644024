/*
 * Data classes shaped for Newtonsoft.Json deserialization. Each public property binds to the JSON
 * key of the same name, or to the name given in a JsonProperty attribute. When a key is absent,
 * the property keeps its initializer value, or null or zero if it has none. InitBean gathers many
 * of the other classes as nested sections, so one object can carry seat, pot, turn, option and
 * tournament state at once. HandHistoryBean wraps a list of PlayerHandHistory records, and
 * PlayerInfoBean reuses HandStrengthBean.UserBestHand. Nullable value types let a reader tell a
 * missing or null key apart from an explicit false or zero.
 */
using Newtonsoft.Json;
using NorneVel.TableEvents.Enums;
using System.Collections.Generic;


namespace NorneVel.TableEvents.Model
{
    /// <summary>
    /// One player's record of a single hand. Its card lists come in parallel variants next to the
    /// hasRit and isDoubleBoard flags. Any list whose key is absent stays null rather than empty,
    /// so readers must null-check before iterating.
    /// </summary>
    public class PlayerHandHistory
    {
        /// <summary>
        /// handId is a long while runId is an int, so code that packs or compares the two needs a
        /// widening conversion.
        /// </summary>
        public long handId { get; set; }
        public int runId { get; set; }
        public string playerName { get; set; }
        public List<string> gameWinners { get; set; }
        public int numberOfPlayers { get; set; }
        public bool hasRit { get; set; }
        public int numberOfHoleCards { get; set; }
        public List<string> communityCards { get; set; }
        public List<string> communityRITCards { get; set; }
        public List<string> communityRIT2Cards { get; set; }
        public PlayerActionDetail playerActionDetailMap { get; set; }
        public List<PlayerDetails> playerDetailsData { get; set; }
        public double totalPot { get; set; }
        public SplashDetails splashDetails { get; set; }
        /// <summary>
        /// initTimeStamp is a string here, but SeatInfoResponseData and SeatResponseData carry a
        /// long of the same name, so comparing them needs a parse.
        /// </summary>
        public string initTimeStamp { get; set; }
        public bool isDoubleBoard { get; set; }
        public List<string> communityCardsDoubleBoard { get; set; }
        public bool isBombpotHand { get; set; }
        /// <summary>
        /// Nullable so a hand with no ante key reads as null instead of 0. Callers must check
        /// HasValue before doing arithmetic.
        /// </summary>
        public double? ante { get; set; }
        /// <summary>
        /// Per-street pot amounts. Stays null when the key is missing, so dereferencing TURN or the
        /// other streets needs a null check first.
        /// </summary>
        public RoundPotAmount roundPotAmountMap { get; set; }
    }
    /*Model for HandHistoryBean Response*/
    public class HandHistoryBean : BaseBean
    {
        /// <summary>
        /// Null, not empty, when the payload omits the key. Each element is one PlayerHandHistory
        /// entry.
        /// </summary>
        public List<PlayerHandHistory> playersHandHistorySet { get; set; }
        public string timestamp { get; set; }
    }
    /// <summary>
    /// The snake_case property names are the JSON keys exactly as written. Renaming them to C#
    /// style would stop them binding unless a JsonProperty attribute supplies the old key.
    /// </summary>
    public class SplashDetails
    {
        public double splash_drop_amount { get; set; }
        public int splash_collection_amount { get; set; }
        /// <summary>
        /// Nullable, unlike the two flags after it. An absent key gives null here, but false for
        /// is_splash_illusion and is_mega_splash because of their initializers.
        /// </summary>
        public bool? is_splash_drop { get; set; }
        public bool is_splash_illusion { get; set; } = false;
        public bool is_mega_splash { get; set; } = false;
        public double non_splash_win_amount { get; set; }
        public double splash_shared_amount { get; set; }
        public int no_users_receiving_shared_bonus { get; set; }
        public double splash_contested_amount { get; set; }
        public double splash_shared_bonus_amount { get; set; }
    }
    /// <summary>
    /// Only PREFLOP is nullable. A missing PREFLOP reads as null, while a missing TURN, RIVER or
    /// FLOP reads as 0, which cannot be told apart from a real zero pot.
    /// </summary>
    public class RoundPotAmount
    {
        public double TURN { get; set; }
        public double RIVER { get; set; }
        public double? PREFLOP { get; set; }
        public double FLOP { get; set; }
    }
    /// <summary>
    /// Repeats three SplashDetails members with the same names and types, so the same JSON fragment
    /// shape binds to either class.
    /// </summary>
    public class PlayerSplashDetails
    {
        public double splash_drop_amount { get; set; }
        public int splash_collection_amount { get; set; }
        public double non_splash_win_amount { get; set; }
    }
    /// <summary>
    /// Carries the best hand for the main board and, in a second member of the same type, for the
    /// double board. Either is null when its key is missing.
    /// </summary>
    public class HandStrengthBean : BaseBean
    {
        public UserBestHand userBestHand { get; set; }
        public UserBestHand userBestHandDoubleBoard { get; set; }
        /// <summary>
        /// Nested type that PlayerInfoBean refers to as HandStrengthBean.UserBestHand. Moving or
        /// renaming it changes those references too.
        /// </summary>
        public class UserBestHand
        {
            public string handRank { get; set; }
            public List<Utils.Card> bestHandCards { get; set; }
        }
    }
    public class HoleCardsBean : BaseBean
    {
        public List<Utils.Card> holeCards { get; set; }
    }
    public class ExtraTurnTimeBean
    {
        /// <summary>
        /// An explicit false initializer, as used throughout this file, only restates the bool
        /// default. It still documents that an absent key means the option is off.
        /// </summary>
        public bool isExtraTimeEnabled { get; set; } = false;
    }
    /// <summary>
    /// Adds isGameStarted and initTimeStamp to the members inherited from SeatInfoBean. InitBean
    /// holds it under the key seatInfoRsponseData.
    /// </summary>
    public class SeatInfoInitBean : SeatInfoBean
    {
        public bool isGameStarted { get; set; } = false;
        public string initTimeStamp { get; set; }
    }
    public class RunItTwiceOptionBean
    {
        public bool runItTwice { get; set; } = false;
    }
    public class StraddleOptionBean
    {
        public bool straddle { get; set; } = false;
    }
    public class PlayerNotesBean
    {
        /// <summary>
        /// Each note is a string-to-string map, so any JSON object with string values binds. A
        /// non-string value in a note would not fit this type.
        /// </summary>
        public List<Dictionary<string, string>> playerNotes { get; set; }
        public bool isSuccess { get; set; }
    }
    public class ShowHoleCardBean
    {
        /// <summary>
        /// Same shape as RevealCardsBean.userCardListMap: one entry per seat with that seat's card
        /// list.
        /// </summary>
        public List<UserCardListMap> userCardListMap { get; set; }
    }
    public class ExtraTimePreflopBean
    {
        public bool extraTimeEnabled { get; set; }
    }
    public class SitoutResponseData
    {
        public SitOutMap sitOutMap { get; set; }
    }
    /// <summary>
    /// Tournament table details. The bool? flags stay null when the server omits them, so a false
    /// check must not treat null as false by accident.
    /// </summary>
    public class TourneyTablePropertiesBean
    {
        public int tournamentId { get; set; }
        public string tourneyLobbyName { get; set; }
        public string tourneyLobbyAddress { get; set; }
        public string tourneyName { get; set; }
        public string tournamentDesc { get; set; }
        public int tournamentCurrentStage { get; set; }
        public bool? isRebuyAllowed { get; set; }
        public bool? isDoubleRebuyAllowed { get; set; }
        public bool? isAddonAllowed { get; set; }
        public bool? isBountyTournament { get; set; }
        public int tableSize { get; set; }
        public string tournamentPrizePool { get; set; }
        public bool? isTicketEventOn { get; set; }
        public bool? allowLateRegistration { get; set; }
        public bool? isFreeRollTournament { get; set; }
        public bool? isMultiDayTournament { get; set; }
    }
    public class TournamentGameSettingResponse
    {
        public bool autoRebuyEnabled { get; set; } = false;
        public bool autoDoubleRebuyEnabled { get; set; } = false;
        public bool autoAddOnEnabled { get; set; } = false;
    }
    /// <summary>
    /// Mirrors MessageBean's message fields, but without locId and without deriving from BaseBean.
    /// </summary>
    public class InteractiveRITMessageBean
    {
        public GameMessages messageID { get; set; }
        public string message { get; set; }
        public bool isShowMessage { get; set; } = false;
        public string data { get; set; }
    }
    public class EVChopOptionsBean
    {
        /// <summary>
        /// The per-player list and the action response are separate members. Either can be null
        /// independently when its key is absent.
        /// </summary>
        public List<EvChopPlayersListBean> processedEvChopPlayersList { get; set; }
        public EvChopBean evChopActionResponseData { get; set; }
        public string initTimeStamp { get; set; }
    }
    public class EvChopPlayersListBean
    {
        public int playerId { get; set; }
        public int seatId { get; set; }
        /// <summary>
        /// optedForEVChop and timeout both default to false, so a player entry with neither key
        /// reads as not opted in and not timed out.
        /// </summary>
        public bool optedForEVChop { get; set; } = false;
        public bool timeout { get; set; } = false;
    }
    public class HandEndBuyOutResponseBean
    {
        public bool autoBuyoutEnabled { get; set; } = false;
    }
    public class DealInfoSpectatorResponseBean
    {
        /// <summary>
        /// dealStartTime is a long while dealAcceptanceTime is an int. An expression combining them
        /// is evaluated as long.
        /// </summary>
        public long dealStartTime { get; set; }
        public int dealAcceptanceTime { get; set; }
        public bool isDealRunning { get; set; } = false;
    }
    public class TournamentStartTimerResponseBean
    {
        public int countDownTime { get; set; }
        /// <summary>
        /// Uses the TourneyGameMessages enum, whereas MessageBean and InteractiveRITMessageBean use
        /// GameMessages, so the two messageID sets are distinct types.
        /// </summary>
        public TourneyGameMessages messageID { get; set; }
        public string message { get; set; }
    }
    public class CommonTournamentResponseData
    {
        public bool isPausedForMergeAndBalance { get; set; } = false;
    }
    public class GameActionHistoryResponseData
    {
        public List<GameActionMessage> gameActionMessagesHistory { get; set; }
        public string initTimeStamp { get; set; }
    }
    /// <summary>
    /// Aggregate of many response sections. Every section without an initializer is null when its
    /// key is absent, so each handler must check its own section before reading it. The property
    /// names, including seatInfoRsponseData and RebuyTimerResponseData as spelled, are the keys
    /// they bind to.
    /// </summary>
    public class InitBean : BaseBean
    {
        public string userName { get; set; }
        public string userId { get; set; }
        public string serverAddress { get; set; }
        public int tableSize { get; set; }
        public NorneVel.TourneyLobbyEvents.Model.TourneyRoomPropertiesBean tournamentLobbyRoomProperties { get; set; }
        public ExtraTurnTimeBean extraTurnTimeResponseData { get; set; }
        public GameInitBean gameInitResponseData { get; set; }
        public SeatInfoInitBean seatInfoRsponseData { get; set; }
        public PotInfoBean potInfoResponseData { get; set; }
        /// <summary>
        /// Two UserTurnBean sections are bound from different keys: this one and
        /// userTurnResponseData below.
        /// </summary>
        public UserTurnBean userTurnResponseDataToOthers { get; set; }
        public AdvanceActionBean advanceActionResponseData { get; set; }
        public UserTurnBean userTurnResponseData { get; set; }
        public PlayerInfoBean playerInfoResponseData { get; set; }
        public SitoutResponseData sitoutResponseData { get; set; }
        public RunItTwiceOptionBean runItTwiceResponseData { get; set; }
        public StraddleOptionBean straddleResponseData { get; set; }
        public AutoPostBbBean autoPostBBResponseData { get; set; }
        public JoinWaitListBean waitingListResponseData { get; set; }
        public PlayerNotesBean playerNotesResponseData { get; set; }
        public ShowHoleCardBean showHoleCardResponseData { get; set; }
        public ExtraTimePreflopBean extraTimePreflopResponseData { get; set; }
        public GameDynamicPropertiesBean gameDynamicPropertiesResponseData { get; set; }
        public TournamentBreakBean breakData { get; set; }
        public ReBuyTimerBean RebuyTimerResponseData { get; set; }
        public BombThePotBean bombpotResponseData { get; set; }
        public InteractiveRITOptionsBean interactiveRitOptionsResponseData { get; set; }
        public InteractiveRITMessageBean interactiveRitMessageResponseData { get; set; }
        public MessageBean evChopMessageResponseData { get; set; }
        public EVChopOptionsBean evChopResponseData { get; set; }
        public TournamentStartTimerResponseBean tournamentStartTimerResponseData { get; set; }
        public HandEndBuyOutResponseBean handEndBuyoutResponseData { get; set; }
        public RoomPropertiesBean roomProperties { get; set; }
        public TournamentThemeBean tournamentThemeBean { get; set; }
        public TourneyTablePropertiesBean tourneyTableProperties { get; set; }
        public TournamentGameSettingResponse tournamentGameSettingResponseData { get; set; }
        /// <summary>
        /// Nullable so an absent key is distinct from an explicit false. PreHandStartInfoBean
        /// carries a member of the same name.
        /// </summary>
        public bool? dealButton { get; set; }
        public DealInfoSpectatorResponseBean dealInfoSpectatorResponseData { get; set; }
        public CommonTournamentResponseData commonTournamentResponseData { get; set; }
        public HandForHandBean handForHandTournamentResponseData { get; set; }
        public GameActionHistoryResponseData gameActionHistoryResponseData { get; set; }
        /// <summary>
        /// pausedTournamentResponseData and mysteryBountyNotif share the TournamentMessageBean type
        /// but bind to separate keys.
        /// </summary>
        public TournamentMessageBean pausedTournamentResponseData { get; set; }
        public TournamentMessageBean mysteryBountyNotif { get; set; }
        public SqueezeStateResponseData squeezeResponseData { get; set; }
    }
    public class InteractiveRITOptionsBean : BaseBean
    {
        public long playerId { get; set; }
        public List<InteractiveRITOption> ritOptions { get; set; }
        public int seatId { get; set; }
        public int ritTimer { get; set; }
        /// <summary>
        /// Starts from a newly constructed default value, so a payload without this key still
        /// leaves the member set.
        /// </summary>
        public InteractiveRITOption lastRitOptionSelected { get; set; } = new InteractiveRITOption();
        public string sendTime { get; set; }
    }
    public class JoinGameBean : BaseBean
    {
        /// <summary>
        /// uniquePlayerId defaults to 0, so an absent key and an explicit 0 look the same.
        /// </summary>
        public int uniquePlayerId { get; set; } = 0;
        /// <summary>
        /// Chip amounts arrive as a string here and must be parsed before any arithmetic.
        /// </summary>
        public string playerChips { get; set; }
        public bool isSuccess { get; set; } = false;
        public string message { get; set; }
        public int errorCode { get; set; }
    }
    public class TablesToJoinItem
    {
        public string tableName { get; set; }
        public string serverAddress { get; set; }
        public bool isJoinSimilartable { get; set; } = false;
        /// <summary>
        /// Typed object so any JSON value, whether string, number or null, binds without a type
        /// error. Readers must test the runtime type before use.
        /// </summary>
        public object previousTableName { get; set; }
        public int uniquePlayerId { get; set; } = 0;
        public RoomPropertiesBean roomProperties { get; set; }
        public int miniGameTypeId { get; set; }
        public int lobbyId { get; set; }
        public bool joinedInAntiBankingTime { get; set; } = false;
        public int errorCode { get; set; }
        public object errorMsg { get; set; }
        public string initTimeStamp { get; set; }
    }
    public class JoinGameTable : BaseBean
    {
        /// <summary>
        /// Null when the key is absent. Each item describes one table with its own error fields.
        /// </summary>
        public List<TablesToJoinItem> tablesToJoin { get; set; }
    }
    /// <summary>
    /// Same table fields as TablesToJoinItem, but previousTableName and errorMsg are strings here,
    /// and there is no initTimeStamp.
    /// </summary>
    public class JoinPrivateTableBean : BaseBean
    {
        public string tableName { get; set; }
        public string serverAddress { get; set; }
        public bool isJoinSimilartable { get; set; } = false;
        public string previousTableName { get; set; }
        public int uniquePlayerId { get; set; } = 0;
        public int miniGameTypeId { get; set; }
        public int lobbyId { get; set; }
        public bool joinedInAntiBankingTime { get; set; } = false;
        public int errorCode { get; set; }
        public string errorMsg { get; set; }
        public RoomPropertiesBean roomProperties { get; set; }
    }
    public class JoinWaitListBean : BaseBean
    {
        public int waitListSize { get; set; } = 0;
        /// <summary>
        /// Defaults to -1 rather than 0, so a missing position is distinguishable from a real
        /// position of 0.
        /// </summary>
        public int userPosition { get; set; } = -1;
        public bool showJoinWaitListButton { get; set; } = false;
        public bool userJoinedWaitingList { get; set; } = false;
        public bool showFastTrackButton { get; set; } = false;
        public string timestamp { get; set; }
        public int errorCode { get; set; }
        public string errorMsg { get; set; }
        /// <summary>
        /// Nullable long, so an absent ban time reads as null rather than zero. ReserveSeatBean
        /// carries the same member.
        /// </summary>
        public long? minVpipBanRemainingTime { get; set; }
    }
    public class LagValueBean : BaseBean
    {
        public int lagValue { get; set; } = 0;
    }
    public class LeaveSeatBean : BaseBean
    {
        public int seatId { get; set; }
        public bool isSeatLeft { get; set; } = false;
        public string caption { get; set; }
        public string initTimeStamp { get; set; }
    }
    /// <summary>
    /// Built in code rather than through property setters. Its four readonly fields are fixed by
    /// the constructor and cannot change afterward.
    /// </summary>
    public class LoaderAndErrorBean : BaseBean
    {
        public readonly bool IsLoaderActive;
        public readonly string Message;
        public readonly bool ShowTryAgain;
        public readonly LoadingErrorCode Code;
        /// <summary>
        /// Assigns each argument to its field. Without this constructor the readonly fields could
        /// not be given values.
        /// </summary>
        public LoaderAndErrorBean(bool isLoaderActive, string message, bool showTryAgain, LoadingErrorCode code)
        {
            IsLoaderActive = isLoaderActive;
            Message = message;
            ShowTryAgain = showTryAgain;
            Code = code;
        }
    }
    public class MegaSplashBean : BaseBean
    {
        /// <summary>
        /// amount is an int while smallBlind and bigBlind are decimals, so mixing them in one
        /// expression converts the int to decimal.
        /// </summary>
        public int amount { get; set; }
        public string serverAddress { get; set; }
        public string roomName { get; set; }
        public string message { get; set; }
        public int miniGameTypeId { get; set; }
        public int tableId { get; set; }
        public int configId { get; set; }
        public int lobbyId { get; set; }
        public int maxPlayerPerTable { get; set; }
        public decimal smallBlind { get; set; }
        public decimal bigBlind { get; set; }
        public int coinType { get; set; }
    }
    public class MessageBean : BaseBean
    {
        public bool isShowMessage { get; set; }
        public GameMessages messageID { get; set; }
        public string message { get; set; }
        public string data { get; set; }
        /// <summary>
        /// Nullable, so a message without a locId key reads as null rather than 0.
        /// </summary>
        public int? locId { get; set; }
    }
    public class ObserveTableBean : BaseBean
    {
        public long userId { get; set; }
        public string tableName { get; set; }
        public string tableServerAddress { get; set; }
        public int tableSize { get; set; }
        public int errorCode { get; set; }
        public bool isToOpenTable { get; set; }
        /// <summary>
        /// Nests the seat snapshot, which holds one SeatResponseData per seat in its list.
        /// </summary>
        public SeatInfoResponseData seatInfoResponseData { get; set; }
    }
    /*Model for SeatInfoBean Response*/
    public class SeatInfoResponseData
    {
        public List<SeatResponseData> seatResponseDataList { get; set; }
        public bool isGameStarted { get; set; } = false;
        /// <summary>
        /// A long here, unlike the string initTimeStamp members elsewhere in this file.
        /// </summary>
        public long initTimeStamp { get; set; }
    }
    public class SeatResponseData
    {
        public int seatId { get; set; }
        public string caption { get; set; }
        public decimal userChips { get; set; }
        /// <summary>
        /// Binds the JSON key spelled "betAmout" to betAmount. Changing the attribute string would
        /// leave betAmount null for payloads using that key.
        /// </summary>
        [JsonProperty("betAmout")]
        public decimal? betAmount { get; set; }
        public string userName { get; set; }
        public int userId { get; set; }
        public string lastAction { get; set; }
        public bool isAutoAction { get; set; } = false;
        public bool isPlaying { get; set; } = false;
        public bool optedForEVChop { get; set; } = false;
        public int avatarId { get; set; }
        /// <summary>
        /// A long per seat, matching the type of SeatInfoResponseData.initTimeStamp.
        /// </summary>
        public long initTimeStamp { get; set; }
    }
    public class OffloadChipsBean : BaseBean
    {
        public bool autoBuyoutEnabled { get; set; } = false;
    }
    public class OffloadChipsMessageBean : BaseBean
    {
        public double difference { get; set; }
    }
    public class PlayerInfoBean : BaseBean
    {
        public List<Utils.Card> playerCards { get; set; }
        public string handRank { get; set; }
        public string handInfo { get; set; }
        /// <summary>
        /// extraHandTime and extraTimePreflop default to -1, so a missing key is distinguishable
        /// from a value of 0.
        /// </summary>
        public int extraHandTime { get; set; } = -1;
        public int extraTimePreflop { get; set; } = -1;
        public HandStrengthBean.UserBestHand userBestHand { get; set; }
        public HandStrengthBean.UserBestHand userBestHandDoubleBoard { get; set; }
    }
    public class PotInfoBean : BaseBean
    {
        public bool isRoundEnd { get; set; } = false;
        public decimal totalPotAmount { get; set; }
        /// <summary>
        /// Pot amounts use decimal in parallel lists for the main run, the Rit and Rit2 runs, and
        /// the double board. Each list is null when its key is absent.
        /// </summary>
        public List<decimal> potAmountList { get; set; }
        public List<decimal> potAmountListRit { get; set; }
        public List<decimal> potAmountListRit2 { get; set; }
        /// <summary>
        /// A double, unlike the decimal pot lists beside it, so combining them needs an explicit
        /// cast.
        /// </summary>
        public double splashPotDropAmount { get; set; } = 0;
        public List<decimal> potAmountListDoubleBoard { get; set; }
        public bool isBombpotHand { get; set; } = false;
        public string roundName { get; set; }
        /// <summary>
        /// Nullable, unlike isBombpotHand, so a missing key gives null here but false there.
        /// </summary>
        public bool? isMegaSplash { get; set; }
    }
    public class PreHandStartInfoBean : BaseBean
    {
        /// <summary>
        /// Blind and ante amounts are doubles here but decimals in MegaSplashBean, so moving values
        /// between the two needs a cast.
        /// </summary>
        public double bbAmount { get; set; } = 0;
        public double sbAmount { get; set; } = 0;
        public double anteAmount { get; set; } = 0;
        public string gameId { get; set; }
        public int dealerSeatId { get; set; }
        /// <summary>
        /// Nullable enum, null when the stage key is absent. TourneyTablePropertiesBean keeps the
        /// same name as a plain int.
        /// </summary>
        public TournamentStages? tournamentCurrentStage { get; set; }
        public bool? dealButton { get; set; }
    }
    public class PrivateTableConfig : BaseBean
    {
        public string roomName { get; set; }
        public PrivateTableRoomProperties roomProperties { get; set; }
    }
    /// <summary>
    /// Every member is nullable, so each absent key stays null and consumers must check HasValue
    /// before use.
    /// </summary>
    public class PrivateTableRoomProperties
    {
        public long? uuid { get; set; }
        public string serverAddress { get; set; }
        public int? id { get; set; }
        public int? minbuyin { get; set; }
        public int? maxbuyin { get; set; }
        public int? evChopFeePercentage { get; set; }
        public bool? isAnonymousTable { get; set; }
        public bool? isEvChopAllowed { get; set; }
        public bool? isRunItTwice { get; set; }
        public bool? isRabbitRunAllowed { get; set; }
        public bool? isStraddle { get; set; }
        public int? expiryTime { get; set; }
        public int? sitoutTime { get; set; }
        public int? playerHandTime { get; set; }
        public int? antiBankingTime { get; set; }
        public int? miniGameTypeId { get; set; }
        public int? lobbyId { get; set; }
        public int? tableSize { get; set; }
        public int? coinTypeId { get; set; }
        /// <summary>
        /// Blinds are int? here, so a fractional blind in the payload would not fit this type.
        /// </summary>
        public int? bigBlind { get; set; }
        public int? smallBlind { get; set; }
    }
    public class RabbitRunCardsBean : BaseBean
    {
        /// <summary>
        /// Separate card sets for the main board and the double board, together with the username
        /// this bean carries.
        /// </summary>
        public DealerCards rabbitRunCards { get; set; }
        public DealerCards rabbitRunCardsDoubleBoard { get; set; }
        public string username { get; set; }
    }
    public class ReBuyBean : BaseBean
    {
        public bool isSuccess { get; set; } = false;
        public string message { get; set; }
    }
    public class ReBuyTimerBean : BaseBean
    {
        public string message { get; set; }
        public int time { get; set; }
        /// <summary>
        /// balance, rebuyAmount and rebuyChips are doubles that default to 0 when their keys are
        /// missing.
        /// </summary>
        public double balance { get; set; } = 0;
        public double rebuyAmount { get; set; } = 0;
        public double rebuyChips { get; set; } = 0;
        public bool isRebuyAllowed { get; set; } = false;
        public bool isDoubleRebuyAllowed { get; set; } = false;
        public Tickets tickets { get; set; }
        public bool isRebuyTimerFinished { get; set; } = false;
        /// <summary>
        /// Null when absent. Otherwise it lists the seat ids whose rebuy is still pending.
        /// </summary>
        public List<int> pendingRebuySeatIds { get; set; }
        /// <summary>
        /// Wrapper whose single list member is the JSON key ticketsResponseDataList, holding Ticket
        /// entries.
        /// </summary>
        public class Tickets
        {
            public List<Ticket> ticketsResponseDataList { get; set; }
        }
        public class Ticket
        {
            public long id { get; set; }
            public string ticketDescription { get; set; }
            public string ticketName { get; set; }
        }
        public int? locId { get; set; }
    }
    public class RemoveChipsBean : BaseBean
    {
        public bool autoBuyoutEnabled { get; set; } = false;
    }
    public class ReserveSeatBean : BaseBean
    {
        public int seatId { get; set; }
        public bool isReserved { get; set; } = false;
        public bool reservedByOtherPlayer { get; set; } = false;
        /// <summary>
        /// balance, minBuyin and maxBuyin default to 0, so a missing key cannot be told apart from
        /// a real zero.
        /// </summary>
        public double balance { get; set; } = 0;
        public int reserveTimer { get; set; }
        public double minBuyin { get; set; } = 0;
        public double maxBuyin { get; set; } = 0;
        public int errorCode { get; set; }
        public string message { get; set; }
        public string timestamp { get; set; }
        public long? minVpipBanRemainingTime { get; set; }
    }
    public class ResetBean : BaseBean
    {
        public string timestamp { get; set; }
    }
    public class ReturnChipsBean : BaseBean
    {
        /// <summary>
        /// Both members are nullable, so a payload without them leaves null rather than zero chips
        /// or seat 0.
        /// </summary>
        public double? chipsToReturn { get; set; }
        public int? seatId { get; set; }
    }
    /// <summary>
    /// Shared by ShowHoleCardBean and RevealCardsBean: one entry maps one seatId to its card list.
    /// </summary>
    public class UserCardListMap
    {
        public int seatId { get; set; }
        public List<Utils.Card> cards { get; set; }
    }
    public class RevealCardsBean : BaseBean
    {
        public List<UserCardListMap> userCardListMap { get; set; }
    }
    public class RitInfoBean : BaseBean
    {
        /// <summary>
        /// Typed InteractiveRITOption? here, whereas PlayerHandHistory.runId is a plain int, so the
        /// two are not directly comparable.
        /// </summary>
        public InteractiveRITOption? runId { get; set; }
        public string ritRoundName { get; set; }
    }

}
