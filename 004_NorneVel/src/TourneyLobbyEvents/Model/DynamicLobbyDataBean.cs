/*
 * Data classes for the live tournament lobby snapshot, with DynamicLobbyDataBean as the root. The
 * root nests ranks, pause state and mystery bounty figures through the smaller classes declared
 * beside it. Every root field can hold null, so an unset value stays distinct from zero. The
 * smaller classes mix nullable and plain types. There is no behaviour here, only property storage.
 */
using System.Collections.Generic;
using NorneVel.TableEvents.Model;

namespace NorneVel.TourneyLobbyEvents.Model
{
    /// <summary>
    /// Blind level numbers are plain ints, so an unset value reads as 0 rather than null.
    /// </summary>
    public class DynamicLobbyBlindLevel
    {
        public int tournamentLevel { get; set; }
        public int smallBlind { get; set; }
        public int bigBlind { get; set; }
        public int ante { get; set; }
        public int timeBank { get; set; }
    }

    public class TopRank
    {
        public int userId { get; set; }
        public int avatarId { get; set; }
        public int rank { get; set; }
        public string playerName { get; set; }
        public double chips { get; set; }
        /// <summary>
        /// A nullable flag: null means no value was given, which is distinct from false.
        /// </summary>
        public bool? bounty { get; set; }
        public string location { get; set; }
        public long initTimeStamp { get; set; }
    }

    public class PauseResponseData
    {
        public string resumeLocation { get; set; }
        public NextPauseData nextPauseData { get; set; }
    }

    /// <summary>
    /// All fields are non-nullable, so an unset instance reports false flags and zero counts and
    /// times rather than unknowns.
    /// </summary>
    public class NextPauseData
    {
        public int numberOfPlayers { get; set; }
        public bool isToResume { get; set; }
        public bool previouslyPaused { get; set; }
        public bool previouslyResumed { get; set; }
        /// <summary>
        /// The resume moment appears twice, as text here and as a long in epochTimeToResume;
        /// nothing in this class keeps the two consistent.
        /// </summary>
        public string timeToResume { get; set; }
        public int blindStructureLevel { get; set; }
        public long epochTimeToResume { get; set; }
    }

    /// <summary>
    /// Every field is nullable, so a level entry can carry only some of its figures, such as a
    /// count with no amount.
    /// </summary>
    public class MysteryBountyLevelData
    {
        public int? levelId { get; set; }
        public double? amountPerBounty { get; set; }
        public double? prizePercentage { get; set; }
        public int? totalCount { get; set; }
        public int? remainingCount { get; set; }
        public bool? isSpecial { get; set; }
        public string bountyType { get; set; }
    }

    public class TopBountyWinner
    {
        public string playerName { get; set; }
        public int? avatarId { get; set; }
    }

    public class MysteryBountyData
    {
        public double? bountyAmountPool { get; set; }
        public double? approxTopBountyAmount { get; set; }
        /// <summary>
        /// Holds a list of TopBountyWinner entries, each with only a player name and an optional
        /// avatar id.
        /// </summary>
        public List<TopBountyWinner> topBountyWinnerName { get; set; }
        public long? topBountyGameId { get; set; }
        public List<MysteryBountyLevelData> mysteryBountyDistribution { get; set; }
        public int? totalBountyBoxes { get; set; }
        public int? totalRemainingBoxes { get; set; }
    }

    public class DynamicLobbyDataBean : BaseBean
    {
        public BlindLevel currentBlindLevel { get; set; }
        public BlindLevel nextBlindLevel { get; set; }
        /// <summary>
        /// Countdowns come in two independent forms: second counts such as this and
        /// nextBreakInSeconds, and absolute long timestamps such as nextBreakInTimestamp.
        /// </summary>
        public int? nextLevelInSec { get; set; }
        public int? remainingPlayerCount { get; set; }
        public int? uniquePlayerCount { get; set; }
        public int? reentryRebuyCount { get; set; }
        public long? lateRegistrationEndingTimeStamp { get; set; }
        public bool? isLateRegistrationActive { get; set; }
        public double? averageStack { get; set; }
        public double? largestStack { get; set; }
        public double? smallestStack { get; set; }
        public double? nextPayJumpAmount { get; set; }
        public int? nextPayJumpRank { get; set; }
        public int? nextPayJumpCoinTypeId { get; set; }
        public List<TopRank> topRanks { get; set; }
        public double? firstPrizeAmount { get; set; }
        public int? firstPrizeCoinTypeId { get; set; }
        public double? nextPrizeAmount { get; set; }
        public int? nextPrizeRank { get; set; }
        public int? nextPrizeCoinTypeId { get; set; }
        public double? totalPrizePool { get; set; }
        public string tournamentName { get; set; }
        public int? paidPlaces { get; set; }
        public bool? isTourneyOnBreak { get; set; }
        public string tournamentStatus { get; set; }
        public double? startingStack { get; set; }
        public int? nextBreakInSeconds { get; set; }
        public int? rebuyFinishLevel { get; set; }
        public bool? isBounty { get; set; }
        public long? initTimeStamp { get; set; }
        public long? nextBreakInTimestamp { get; set; }
        public long? breakEndTimestamp { get; set; }
        public long? nextblindupInTimestamp { get; set; }
        public double? prizePoolAdjustmentAmount { get; set; }
        public bool? isTournamentPrizePoolOverlay { get; set; }
        public int? bubbleProtectedPlaces { get; set; }
        public bool? isBubbleActive { get; set; }
        public int? tournamentTypeId { get; set; }
        /// <summary>
        /// Null when the snapshot carries no pause state, so readers check it before reaching
        /// nextPauseData.
        /// </summary>
        public PauseResponseData pauseResponseData { get; set; }
        public int? multiDayFinalPayoutUpdated { get; set; }
        public int? multiDayQualifierTarget { get; set; }
        /// <summary>
        /// Null when absent; its level list uses the same MysteryBountyLevelData type as
        /// MysteryBountyDistributionBean.
        /// </summary>
        public MysteryBountyData mysteryBountyData { get; set; }
    }
}
