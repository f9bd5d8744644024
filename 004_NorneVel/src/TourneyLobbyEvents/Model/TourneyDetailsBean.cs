/*
 * Full tournament details in one bean, with nested classes for blind levels, parent and satellite
 * tournaments and discounted buy-in figures. Value fields mix plain and nullable types. For the
 * plain ones, an unset value reads as 0 or false and cannot be told apart from a real zero. Money
 * and time come in several forms. Money is held as decimal prizeAmount, as strings for
 * registrationAmount, entryFee and the bounty values, and as doubles in DiscountedBuyInData. Times
 * are held as longs or strings.
 */
using System.Collections.Generic;
using NorneVel.TableEvents.Model;

namespace NorneVel.TourneyLobbyEvents.Model {
    public class TourneyDetailsBean : BaseBean {
        public string tournamentName { get; set; }
        public string tournamentStatus { get; set; }
        public string description { get; set; }
        public long startTime { get; set; }
        public long endTime { get; set; }
        public int userTournamentStatus { get; set; }
        public int tournmentRebuyInCount { get; set; }
        public int? lateRegistrationEndTimeSeconds { get; set; }
        
        public int registeredPlayerCount { get; set; }
        /// <summary>
        /// The late registration end appears both as the optional seconds count above and as this
        /// string; they are separate fields with no link between them here.
        /// </summary>
        public string lateRegistrationEndTimeStamp { get; set; }
        public int reentryRebuyPlayerCount { get; set; }
        /// <summary>
        /// addonAvailable and isAddOnAvailable are two independent nullable flags; this class does
        /// not relate them.
        /// </summary>
        public bool? addonAvailable { get; set; }
        public int addOnCount { get; set; }
        public int tournamentMinPlayers { get; set; }
        public string regStartTime { get; set; }
        public int startingStack { get; set; }
        public int averageStack { get; set; }
        
        public int? nextBreakMins { get; set; }
        public Level currentLevel { get; set; }
        public Level nextLevel { get; set; }
        public int? nextLevelInMins { get; set; }
        
        /// <summary>
        /// Metadata is kept as raw text; any structure inside it has to be parsed by the reader.
        /// </summary>
        public string metadata { get; set; }
        public decimal prizeAmount { get; set; }
        public bool promoBalanceAllowed { get; set; }
        public bool breakRunning { get; set; }
        public List<int> registerCoinTypes { get; set; }
        public SatelliteTournamentDetails satelliteTournamentDetails { get; set; }
        public bool userRegistered { get; set; }
        public string registrationAmount { get; set; }
        public string entryFee { get; set; }
        public string bountyAmount { get; set; }
        public string bountyFee { get; set; }
        public float? tournamentProgressivePercentage { get; set; }
        public bool isBounty { get; set; }
        public bool isProgressiveBounty { get; set; }
        public ParentTournamentData parentTournamentData { get; set; }
        public int? rebuyEndLevel { get; set; }
        
        public string registrationStartTime { get; set; }
        public bool isUserBurstOut { get; set; }
        /// <summary>
        /// Ticket data uses the Tickets type nested in ReBuyTimerBean, so changes to that type
        /// change what this field holds.
        /// </summary>
        public ReBuyTimerBean.Tickets tickets { get; set; }
        public bool? isAddOnAvailable { get; set; }
        public bool? isReentryAllowed { get; set; }
        public long? breakEndTimeStamp { get; set; }
        public bool? dealMakingEnabled { get; set; }
        public bool? dealMakingContinue { get; set; }
        public bool? dealMakingProcessed { get; set; }
        public bool subscriptionServiceEnabled { get; set; }
        public DiscountedBuyInData discountedBuyInData { get; set; }
        
        /// <summary>
        /// Small and big blind are required ints, while level, ante and time bank may be null.
        /// </summary>
        public class Level {
            public int smallBlind { get; set; }
            public int bigBlind { get; set; }
            public int? tournamentLevel { get; set; }
            public int? ante { get; set; }
            public int? timeBank { get; set; }
        }
        
        public class ParentTournamentData {
            public string tournamentName { get; set; }
            public int tournamentId { get; set; }
            public string roomName { get; set; }
            public long? startTime { get; set; }
            public string serverUrl { get; set; }
        }

        /// <summary>
        /// Here tournamentId is a string, unlike the int in ParentTournamentData. Amounts are
        /// doubles rather than the strings used on the outer bean.
        /// </summary>
        public class SatelliteTournamentDetail {
            public string tournamentName { get; set; }
            public string tournamentId { get; set; }
            public string roomName { get; set; }
            public double prizeAmount { get; set; }
            public double registrationAmount { get; set; }
            public double entryFee { get; set; }
            public string status { get; set; }
            public int playerCount { get; set; }
            public long startTime { get; set; }
            public string serverUrl { get; set; }
        }
        
        public class SatelliteTournamentDetails {
            public List<SatelliteTournamentDetail> satelliteTourResponseDataList { get; set; }
        }
        
        public class DiscountedBuyInData {
            public double buyIn { get; set; }
            public double totalBuyIn { get; set; }
            public double bountyAmount { get; set; }
            public double registerEntryFee { get; set; }
            public double bountyEntryFee { get; set; }
            public string initTimeStamp { get; set; }
        }
    }
}
