/*
 * Describes a tournament's whole configuration in one object: identity and type ids, table and
 * timing limits, entry, rebuy, add-on and bounty rules, prize and blind structures, multi-day and
 * final-table settings, and access restrictions. Its string-keyed maps hold RegisterChip, Prize
 * and BlindLevel values, and RestrictedTableData and TourneyMetaData are small side types. Money
 * is decimal, which avoids binary rounding, and nullable members read null when no value was set.
 */
using System;
using System.Collections.Generic;
using NorneVel.TableEvents.Model;

namespace NorneVel.TourneyLobbyEvents.Model
{
    public class TourneyRoomPropertiesBean:BaseBean
    {
        public int tournamentId { get; set; }
        public int? parentTournamentId { get; set; }
        public int tournamentConfigTypeId { get; set; }
        public int tournamentTypeId { get; set; }
        public int miniGameTypeId { get; set; }
        public string tournamentName { get; set; }
        public string tournamentDesc { get; set; }
        public int minPlayers { get; set; }
        public int maxPlayers { get; set; }
        public int tableSize { get; set; }
        public int tournamentBreakTime { get; set; }
        public int breakIntervalTime { get; set; }
        public int blindStructureId { get; set; }
        public int blindLevelIncrementTime { get; set; }
        public int initialBlindStructureLevelId { get; set; }
        public string tournamentChipType { get; set; }
        public decimal tournamentChipAmount { get; set; }
        public int playerHandTime { get; set; }
        public int disconnectTime { get; set; }
        public int additionalDisconnectTime { get; set; }
        public int additionalDisconnectTimeLevelInterval { get; set; }
        public int playerMaxDisconnectTime { get; set; }
        public int disconnectTimeSlabId { get; set; }
        public int extraTime { get; set; }
        public int additionalExtratime { get; set; }
        public int additionalExtratimeLevelInterval { get; set; }
        public int playerMaxExtratime { get; set; }
        public int extraTimePreflop { get; set; }
        public bool extraTimePreflopAutoRun { get; set; }
        public int tournamentStatusId { get; set; }
        public int prizeFormatTypeId { get; set; }
        public int prizeCoinTypeId { get; set; }
        public int prizeBalanceTypeId { get; set; }
        public decimal prizeAmount { get; set; }
        public decimal prizeProcessingFeePerc { get; set; }
        /// <summary>
        /// prizeStructureId is nullable, while prizeFormatTypeId, prizeCoinTypeId and
        /// prizeBalanceTypeId are not and read 0 when unset.
        /// </summary>
        public int? prizeStructureId { get; set; }
        /// <summary>
        /// A non-nullable DateTime reads DateTime.MinValue when never set, whereas
        /// tournamentEndTime is nullable and reads null.
        /// </summary>
        public DateTime tournamentStartTime { get; set; }
        public DateTime? tournamentEndTime { get; set; }
        public string lobbyDisplayTime { get; set; }
        public bool isRegisterGame { get; set; }
        /// <summary>
        /// Times come in three forms in this class: DateTime (tournamentStartTime), strings
        /// (registerStartTime, lateRegisterTime, reentryTime and others) and longs
        /// (regStartTimestamp, tourneyStartTimestamp). Nothing here converts between them, so each
        /// must be read in its own format.
        /// </summary>
        public string registerStartTime { get; set; }
        public string registerEndTime { get; set; }
        public decimal registerEntryFee { get; set; }
        /// <summary>
        /// Keyed by string rather than int, so a numeric key must be looked up by its text form,
        /// "1" rather than 1.
        /// </summary>
        public Dictionary<string, RegisterChip> registerChipMap { get; set; }
        public decimal? unregistrationFee { get; set; }
        public string unregistrationEndtime { get; set; }
        public bool isDepositBalanceAllowed { get; set; }
        public bool isPromoBalanceAllowed { get; set; }
        public bool isWinBalanceAllowed { get; set; }
        public bool isLateRegisterAllowed { get; set; }
        public string lateRegisterTime { get; set; }
        public int? lateRegisterFinishLevel { get; set; }
        public bool isReentryAllowed { get; set; }
        /// <summary>
        /// Nullable counts such as reentryCount, rebuyCount and addonCount keep an unset value
        /// (null) distinct from 0.
        /// </summary>
        public int? reentryCount { get; set; }
        public string reentryTime { get; set; }
        public bool isRebuyAllowed { get; set; }
        public bool isDoubleRebuyAllowed { get; set; }
        public decimal? rebuyEntryAmount { get; set; }
        public decimal? rebuyEntryFee { get; set; }
        public decimal? rebuyThresholdAmount { get; set; }
        public int? rebuyCount { get; set; }
        public long? rebuyTime { get; set; }
        public int? playerRebuyTime { get; set; }
        public bool isAddonAllowed { get; set; }
        public decimal? addonEntryAmount { get; set; }
        public decimal? addonEntryFee { get; set; }
        public int? addonCount { get; set; }
        public string addonStartTime { get; set; }
        public int? addonBreakTime { get; set; }
        public decimal? addonChips { get; set; }
        public bool isBountyTournament { get; set; }
        public decimal? bountyAmount { get; set; }
        public decimal? bountyEntryFee { get; set; }
        public bool isProgressiveBounty { get; set; }
        public decimal? progressiveBountyPercentage { get; set; }
        public bool isTimerTournament { get; set; }
        public long? timerTournamentEndTime { get; set; }
        public bool isWinTheButton { get; set; }
        public bool isFinalTableStop { get; set; }
        public int finalTableCount { get; set; }
        public string gameVariant { get; set; }
        public Dictionary<string, Prize> prizeMap { get; set; }
        public Dictionary<string, BlindLevel> blindLevelStructureMap { get; set; }
        public long tournamentStartBreakTime { get; set; }
        public string tournamentPrizeFormat { get; set; }
        public bool isTournamentPrizeAmountFixed { get; set; }
        public bool isTournamentPrizeFormatPrizeStructure { get; set; }
        /// <summary>
        /// Typed as object, so these two accept any value, and using them needs a runtime cast or
        /// type check.
        /// </summary>
        public object prizeStructurePlayerRangeMap { get; set; }
        public object prizeStructurePrizeDetailsMap { get; set; }
        public bool isMultiDayTournament { get; set; }
        public bool isMultiDayFinalTournament { get; set; }
        public int? multiDayFinishLevel { get; set; }
        public int? multiDayStackType { get; set; }
        public decimal? multiDayFinishPlayerPercentage { get; set; }
        public bool isAllInIfChipsDecimal { get; set; }
        public bool isRabbitRunAllowed { get; set; }
        public long regStartTimestamp { get; set; }
        public long tourneyStartTimestamp { get; set; }
        public long tourneyEndTimestamp { get; set; }
        public int? rebuyFinishLevel { get; set; }
        public decimal? tourneyRegistrationAmount { get; set; }
        /// <summary>
        /// Kept as a raw string; nothing in this class parses it into TourneyMetaData.
        /// </summary>
        public string metaData { get; set; }
        public bool isBubbleProtectionAllowed { get; set; }
        public bool? isRunAfterDeal { get; set; }
        public bool? isDealMakingAllowed { get; set; }
        public bool? dealDone { get; set; }
        public int? multiDayFinalLevel { get; set; }
        public RestrictedTableData restrictedTableData { get; set; }
        /// <summary>
        /// Independent of restrictedTableData.isPasswordProtected, and nothing here keeps the two
        /// in agreement.
        /// </summary>
        public Boolean? isPasswordProtected { get; set; }
        public Boolean? isKPoker { get; set; }
        public FinalTableFeatures finalTableFeatures { get; set; }
        public Boolean? isMysteryBountyTournament { get; set; }
        /// <summary>
        /// Non-nullable, so it reads 0 when unset, unlike the nullable amounts above.
        /// </summary>
        public decimal guaranteeAmountInDollar { get; set; }
        public bool isTicketEventOn { get; set; }
        public bool allowLateRegistration { get; set; }
        public bool isFreeRollTournament { get; set; }
    }

    /// <summary>
    /// Three tri-state flags: true, false, or null when unset.
    /// </summary>
    public class RestrictedTableData
    {
        public Boolean? isPasswordProtected { set; get; }
        public Boolean? isCgwc { set; get; }
        public Boolean? isArena { set; get; }
    }
    /// <summary>
    /// Value type of registerChipMap; amount is decimal, like the other money fields.
    /// </summary>
    public class RegisterChip
    {
        public int id { get; set; }
        public int subId { get; set; }
        public string chiptypeName { get; set; }
        public decimal amount { get; set; }
    }
    /// <summary>
    /// Value type of prizeMap; amount is nullable, so a place can carry a prizePercent and no fixed
    /// amount.
    /// </summary>
    public class Prize
    {
        public int rank { get; set; }
        public decimal prizePercent { get; set; }
        public decimal? amount { get; set; }
        public decimal prizeProcessingFee { get; set; }
        public int coinTypeId { get; set; }
        public int? ticketId { get; set; }
    }
    /// <summary>
    /// Value type of blindLevelStructureMap; blinds and ante are ints, so only whole amounts fit,
    /// and a 0.5 small blind cannot be stored.
    /// </summary>
    public class BlindLevel
    {
        public int tournamentLevel { get; set; }
        public int smallBlind { get; set; }
        public int bigBlind { get; set; }
        public int ante { get; set; }
        public int timeBank { get; set; }
    }

    /// <summary>
    /// excludedPartners is a list of ints and is null until assigned.
    /// </summary>
    public class TourneyMetaData
    {
        public List<int> excludedPartners { get; set; }
    }
}
