/*
 * Holds one room's settings as a JSON payload. These cover stakes and buy-in limits, two parallel
 * blocks of rake settings, seat counts, chat and table options, timers, balance-source flags,
 * tournament and multi-day settings, feature flags, session VPIP limits and restricted-access
 * data. Each member is a plain auto-property bound to a JSON key by JsonProperty, so Json.NET
 * fills it on read and writes it back under the same key. The class has no logic. Initializers set
 * the value a member keeps when its key is absent, and restricted-access details sit in a nested
 * RestrictedTableData object.
 */
using Newtonsoft.Json;
using NorneVel.TableEvents.Enums;
using System;
using System.Collections.Generic;

namespace NorneVel.TableEvents.Model
{
    /// <summary>
    /// Derives from BaseBean, so Json.NET reads and writes whatever that base declares together
    /// with the members below.
    /// </summary>
    public class RoomPropertiesBean : BaseBean
    {
        [JsonProperty("configId")]
        public int configId { get; set; } = 0;

        /// <summary>
        /// The buy-in limits and ante are double, while smallBlind and bigBlind below are decimal.
        /// C# has no implicit conversion between double and decimal, so arithmetic mixing them
        /// needs an explicit cast, for example (double)bigBlind * 100 before comparing with
        /// maxBuyIn.
        /// </summary>
        [JsonProperty("minBuyIn")]
        public double minBuyIn { get; set; } = 0;

        [JsonProperty("maxBuyIn")]
        public double maxBuyIn { get; set; } = 0;

        [JsonProperty("ante")]
        public double ante { get; set; } = 0;

        [JsonProperty("smallBlind")]
        public decimal smallBlind { get; set; } = 0;

        [JsonProperty("bigBlind")]
        public decimal bigBlind { get; set; } = 0;

        /// <summary>
        /// Starts the unsuffixed rake block. Every numeric value in it defaults to 0, so a payload
        /// that omits a key reads as a zero rate or cap, not as a missing one.
        /// </summary>
        [JsonProperty("isPotRake")]
        public bool isPotRake { get; set; } = false;

        [JsonProperty("rake")]
        public double rake { get; set; } = 0;

        [JsonProperty("rakeHeadsUp")]
        public double rakeHeadsUp { get; set; } = 0;

        [JsonProperty("rakeCap")]
        public double rakeCap { get; set; } = 0;

        [JsonProperty("rakeCapGT3")]
        public double rakeCapGT3 { get; set; } = 0;


        [JsonProperty("rakeBB")]
        public double rakeBB { get; set; } = 0;

        [JsonProperty("rakeHeadsUpBB")]
        public double rakeHeadsUpBB { get; set; } = 0;


        /// <summary>
        /// The Pf-suffixed block repeats the rake fields above under separate keys and adds
        /// minPotPf and the GTP variants. The two blocks are independent members, and nothing in
        /// this class copies one into the other.
        /// </summary>
        [JsonProperty("isPotRakePf")]
        public bool isPotRakePf { get; set; } = false;

        [JsonProperty("minPotPf")]
        public double minPotPf { get; set; } = 0;

        [JsonProperty("rakePf")]
        public double rakePf { get; set; } = 0;

        [JsonProperty("rakeHeadsUpPf")]
        public double rakeHeadsUpPf { get; set; } = 0;

        [JsonProperty("rakeGTPPf")]
        public double rakeGTPPf { get; set; } = 0;

        [JsonProperty("rakeHeadsUpGTPPf")]
        public double rakeHeadsUpGTPPf { get; set; } = 0;

        [JsonProperty("rakeCapPf")]
        public double rakeCapPf { get; set; } = 0;

        [JsonProperty("rakeCapGT3Pf")]
        public double rakeCapGT3Pf { get; set; } = 0;


        [JsonProperty("rakeBBPf")]
        public double rakeBBPf { get; set; } = 0;


        [JsonProperty("rakeHeadsUpBBPf")]
        public double rakeHeadsUpBBPf { get; set; } = 0;

        [JsonProperty("rakeBBGTPPf")]
        public double rakeBBGTPPf { get; set; } = 0;

        [JsonProperty("rakeHeadsUpBBGTPPf")]
        public double rakeHeadsUpBBGTPPf { get; set; } = 0;

        /// <summary>
        /// minSize and maxSize are plain ints defaulting to 0, while tableSize further down is int?
        /// defaulting to null. An absent tableSize therefore stays distinguishable from zero, but
        /// an absent minSize does not.
        /// </summary>
        [JsonProperty("minSize")]
        public int minSize { get; set; } = 0;

        [JsonProperty("maxSize")]
        public int maxSize { get; set; } = 0;

        [JsonProperty("isAnonymous")]
        public bool isAnonymous { get; set; } = false;

        /// <summary>
        /// Nullable here, whereas TableChatRulesBean holds a flag under the same key as a plain
        /// bool. Null means the key was absent or sent as null, so copying into that bean needs a
        /// chosen fallback such as spectatorChatAllowed ?? false.
        /// </summary>
        [JsonProperty("spectatorChatAllowed")]
        public bool? spectatorChatAllowed { get; set; } = null;

        [JsonProperty("allinChatAllowed")]
        public bool? allinChatAllowed { get; set; } = null;

        [JsonProperty("isRabbitRunAllowed")]
        public bool isRabbitRunAllowed { get; set; } = false;

        [JsonProperty("isRit")]
        public bool isRit { get; set; } = false;

        [JsonProperty("gameType")]
        public string gameType { get; set; } = "";

        [JsonProperty("miniGameTypeId")]
        public int miniGameTypeId { get; set; } = 0;

        [JsonProperty("coinType")]
        public int coinType { get; set; } = 0;

        [JsonProperty("lobbyId")]
        public int lobbyId { get; set; } = 0;

        [JsonProperty("playerHandTime")]
        public int playerHandTime { get; set; } = 0;

        [JsonProperty("antiBankingTime")]
        public int antiBankingTime { get; set; } = 0;

        [JsonProperty("extraTime")]
        public int extraTime { get; set; } = 0;

        [JsonProperty("extraTimePreflop")]
        public int extraTimePreflop { get; set; } = 0;

        [JsonProperty("extraTimePreflopAutoRun")]
        public bool extraTimePreflopAutoRun { get; set; } = false;

        [JsonProperty("disconnectTime")]
        public int disconnectTime { get; set; } = 0;

        [JsonProperty("additionalDisconnectTime")]
        public int additionalDisconnectTime { get; set; } = 0;

        [JsonProperty("playerMaxDisconnectTime")]
        public int playerMaxDisconnectTime { get; set; } = 0;

        [JsonProperty("additionalDisconnectTimeLevelInterval")]
        public int additionalDisconnectTimeLevelInterval { get; set; } = 0;

        [JsonProperty("disconnectTimeSlabId")]
        public int disconnectTimeSlabId { get; set; } = 0;

        [JsonProperty("additionalExtraTime")]
        public int additionalExtraTime { get; set; } = 0;

        [JsonProperty("playerMaxExtraTime")]
        public int playerMaxExtraTime { get; set; } = 0;

        [JsonProperty("additionalExtraTimeLevelInterval")]
        public int additionalExtraTimeLevelInterval { get; set; } = 0;

        [JsonProperty("sitoutTime")]
        public int sitoutTime { get; set; } = 0;

        [JsonProperty("sitoutTimeBurstout")]
        public int sitoutTimeBurstout { get; set; } = 0;

        /// <summary>
        /// Defaults to -1 rather than 0, so a payload without this key stays distinguishable from
        /// one that carries 0.
        /// </summary>
        [JsonProperty("tournamentLimitId")]
        public int tournamentLimitId { get; set; } = -1;

        [JsonProperty("isStraddle")]
        public bool isStraddle { get; set; } = false;

        [JsonProperty("isWaitlist")]
        public bool isWaitlist { get; set; } = false;

        [JsonProperty("isDepositBalanceAllowed")]
        public bool isDepositBalanceAllowed { get; set; } = false;

        [JsonProperty("isPromoBalanceAllowed")]
        public bool isPromoBalanceAllowed { get; set; } = false;

        [JsonProperty("isWinBalanceAllowed")]
        public bool isWinBalanceAllowed { get; set; } = false;

        [JsonProperty("ispublicTable")]
        public bool ispublicTable { get; set; } = false;

        /// <summary>
        /// The only bool in this class without an initializer; it still starts false, the default
        /// value of bool.
        /// </summary>
        [JsonProperty("isAllInIfChipsDecimal")]
        public bool isAllInIfChipsDecimal { get; set; }

        [JsonProperty("tournamentType")] // Used as TableType by FE for normal and unlimited Poker
        public string tournamentType { get; set; } = ""; // SIT_N_GO  - for Unlimited cash, TIMED - For Unlimited Tourney, 

        /// <summary>
        /// Also defaults to -1, so a payload without the key yields -1 and is never read as the 0
        /// value.
        /// </summary>
        [JsonProperty("tournamentTypeId")]
        public int tournamentTypeId { get; set; } = -1; // 0 - Normal, 4-Unlimited Cash, 5-Unlimited Tourney. Used as table_type for FE anaytics

        /// <summary>
        /// Nullable doubles such as this one start as null and stay null when their key is absent.
        /// Read them through a null check or ?? before doing arithmetic.
        /// </summary>
        [JsonProperty("evChopFee")]
        public double? evChopFee { get; set; } = null;

        [JsonProperty("evChopAllowed")]
        public bool evChopAllowed { get; set; } = false;

        [JsonProperty("splashSharedBonusPercentage")]
        public double? splashSharedBonusPercentage { get; set; } = null;

        [JsonProperty("thresholdBuyout")]
        public double? thresholdBuyout { get; set; } = null;

        [JsonProperty("isBombpot")]
        public bool? isBombpot { get; set; } = null;

        /// <summary>
        /// Unlike isBombpot, which defaults to null, this bool? and the two after it default to
        /// false. An absent key leaves false, while an explicit JSON null sets null, so code
        /// reading them must handle all three values.
        /// </summary>
        [JsonProperty("isFixedHandBombpot")]
        public bool? isFixedHandBombpot { get; set; } = false;

        [JsonProperty("isDoubleBoard")]
        public bool? isDoubleBoard { get; set; } = false;

        [JsonProperty("bombpotInducesDoubleBoard")]
        public bool? bombpotInducesDoubleBoard { get; set; } = false;

        [JsonProperty("handsInBombpot")]
        public int? handsInBombpot { get; set; } = null;

        [JsonProperty("minAnte")]
        public double? minAnte { get; set; } = null;

        [JsonProperty("maxAnte")]
        public double? maxAnte { get; set; } = null;


        [JsonProperty("tableSize")]
        public int? tableSize { get; set; } = null;

        [JsonProperty("coinTypeId")]
        public int? coinTypeId { get; set; } = null;

        [JsonProperty("runId")]
        public InteractiveRITOption? runId { get; set; } = null;

        [JsonProperty("interactiveRitTime")]
        public int? interactiveRitTime { get; set; } = null;

        [JsonProperty("minPotBBRit")]
        public double? minPotBBRit { get; set; } = null;

        /// <summary>
        /// A float?, while the neighbouring thresholds are double?. Comparing it with a double
        /// widens the float implicitly, and a lifted comparison with null on either side is false.
        /// </summary>
        [JsonProperty("minEquityRitThreshold")]
        public float? minEquityRitThreshold { get; set; } = null;

        [JsonProperty("iRitOptions")]
        public string iRitOptions { get; set; } = "";

        [JsonProperty("upperThresholdPotBBRit")]
        public double? upperThresholdPotBBRit { get; set; } = null;

        [JsonProperty("minPotBBEvchop")]
        public double? minPotBBEvchop { get; set; } = null;

        [JsonProperty("upperThresholdPotBBEvchop")]
        public double? upperThresholdPotBBEvchop { get; set; } = null;

        [JsonProperty("isMultiDayTournament")]
        public bool? isMultiDayTournament { get; set; } = false;

        [JsonProperty("isMultiDayFinalTournament")]
        public bool? isMultiDayFinalTournament { get; set; } = false;

        [JsonProperty("multiDayStackType")]
        public int? multiDayStackType { get; set; } = null;

        [JsonProperty("multiDayFinishLevel")]
        public int? multiDayFinishLevel { get; set; } = null;

        /************** Feature Flags Start *******************/

        [JsonProperty("isMustShowEnabled")]
        public bool? isMustShowEnabled { get; set; } = null;

        /// <summary>
        /// Each flag in this feature block is a bool? with a null default. That gives three states:
        /// true, false, and null when the key was absent or null.
        /// </summary>
        [JsonProperty("isNoLimp")]
        public bool? isNoLimp { get; set; } = null;

        [JsonProperty("isKPoker")]
        public bool? isKPoker { get; set; } = null;

        /// <summary>
        /// RestrictedTableData also carries an isPasswordProtected flag. The two are separate
        /// values, and nothing in this class keeps them in step.
        /// </summary>
        [JsonProperty("isPasswordProtected")]
        public bool? isPasswordProtected { get; set; } = null;

        /************** Feature Flags End *******************/

        [JsonProperty("sessionVPIPPercentage")]
        public float? sessionVPIPPercentage { get; set; } = null;
           
        /// <summary>
        /// All four session VPIP settings are nullable with null defaults, so each stays null
        /// unless the payload sends it.
        /// </summary>
        [JsonProperty("sessionVPIPHandCountThreshold")]
        public int? sessionVPIPHandCountThreshold { get; set; } = null;
           
        [JsonProperty("sessionMinVPIPBanInterval")]
        public int? sessionMinVPIPBanInterval { get; set; } = null;

        [JsonProperty("isSessionMinVPIPEnabledWithBanInterval")]
        public bool? isSessionMinVPIPEnabledWithBanInterval { get; set; } = null;

        /************** Restricted Table Start *******************/
        [JsonProperty("restrictedTableData", NullValueHandling = NullValueHandling.Include)]
        public RestrictedTableData restrictedTableData { get; set; } = null;
        /************** Restricted Table End *******************/
        [JsonProperty("dynamicRakeConfig")]
        public DynamicRakeConfigType? dynamicRakeConfig { get; set; } = null;
    }

    // new in BE response
    public class RestrictedTableData
    {
        /// <summary>
        /// Every flag in RestrictedTableData is a bool? with no initializer, so each is null until
        /// the JSON supplies it.
        /// </summary>
        [JsonProperty("isEnabled")]
        public bool? isEnabled { get; set; }
        /// <summary>
        /// Has no initializer, so it is null rather than an empty list when the key is absent;
        /// check it for null before searching it.
        /// </summary>
        [JsonProperty("allowedUsers")]
        public List<string> allowedUsers { get; set; }

        [JsonProperty("isCgwc")]
        public bool? isCgwc { get; set; }
        [JsonProperty("isArena")]
        public bool? isArena { get; set; }
        [JsonProperty("isShowPublicly")]
        public bool? isShowPublicly { get; set; }
        [JsonProperty("isPasswordProtected")]
        public bool? isPasswordProtected { get; set; }
    }

}
