/*
 * Carries a tournament message to a table: a TourneyGameMessages id, text and a show flag, plus
 * rank, prize, bounty and participant figures, tournament and server details, parent-tournament
 * data, deal timing, user details and other extras. Apart from messageID, message and
 * isShowMessage, every member starts as null. Many members are marked NullValueHandling.Ignore, so
 * they vanish from written JSON when null. parentTournamentData reuses the type nested inside
 * TourneyDetailsBean from the tourney lobby model.
 */
using Newtonsoft.Json;
using NorneVel.TableEvents.Enums;
using NorneVel.TourneyLobbyEvents.Model;

namespace NorneVel.TableEvents.Model
{
    public class TournamentMessageBean : BaseBean
    {
        /// <summary>
        /// Defaults to TourneyGameMessages.NONE, so a payload without messageID reads as NONE.
        /// </summary>
        [JsonProperty("messageID")]
        public TourneyGameMessages messageID { get; set; } = TourneyGameMessages.NONE;

        [JsonProperty("message")]
        public string message { get; set; } = "";

        [JsonProperty("isShowMessage")]
        public bool isShowMessage { get; set; } = false;

        [JsonProperty("rank", NullValueHandling = NullValueHandling.Ignore)]
        public int? rank { get; set; } = null;

        [JsonProperty("prize", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? prize { get; set; } = null;

        [JsonProperty("totalUserBounty", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? totalUserBounty { get; set; }

        [JsonProperty("totalTournamentParticipants", NullValueHandling = NullValueHandling.Ignore)]
        public int? totalTournamentParticipants { get; set; }

        [JsonProperty("prizeCoinTypeId", NullValueHandling = NullValueHandling.Ignore)]
        public int? prizeCoinTypeId { get; set; }

        [JsonProperty("isSattyTicketRefund", NullValueHandling = NullValueHandling.Ignore)]
        public bool? isSattyTicketRefund { get; set; }

        /// <summary>
        /// tournamentName, tournamentTimestamp, serverUrl and serverId carry no NullValueHandling
        /// setting, unlike rank or prize above, so they follow the serializer's default treatment
        /// of nulls.
        /// </summary>
        [JsonProperty("tournamentName")]
        public string? tournamentName { get; set; }

        [JsonProperty("tournamentTimestamp")]
        public string? tournamentTimestamp { get; set; }

        [JsonProperty("serverUrl")]
        public string? serverUrl { get; set; }

        [JsonProperty("serverId")]
        public string? serverId { get; set; }
        /// <summary>
        /// Kept as a string defaulting to null; with Ignore, it is omitted from written JSON until
        /// set.
        /// </summary>
        [JsonProperty("parentTournamentId", NullValueHandling = NullValueHandling.Ignore)]
        public string parentTournamentId { get; set; } = null;

        [JsonProperty("parentTournamentData", NullValueHandling = NullValueHandling.Ignore)]
        public TourneyDetailsBean.ParentTournamentData parentTournamentData { get; set; } = null;

        [JsonProperty("isPlayerBubbleProtected", NullValueHandling = NullValueHandling.Ignore)]
        public bool? isPlayerBubbleProtected { get; set; } = null;

        /// <summary>
        /// dealStartTime and countDownTime are long?, while dealAcceptanceTime is int?. This class
        /// fixes no units for them, so combining them relies on the sender's convention.
        /// </summary>
        [JsonProperty("dealStartTime")]
        public long? dealStartTime { get; set; }

        [JsonProperty("dealAcceptanceTime")]
        public int? dealAcceptanceTime { get; set; }

        [JsonProperty("countDownTime")]
        public long? countDownTime { get; set; }

        [JsonProperty("avatarId", NullValueHandling = NullValueHandling.Ignore)]
        public int? avatarId { get; set; }

        /// <summary>
        /// long? here, but userId is int in UserSeatBean and SpectatorEntry, so moving this value
        /// there needs an explicit narrowing cast and a decision for null.
        /// </summary>
        [JsonProperty("userId", NullValueHandling = NullValueHandling.Ignore)]
        public long? userId { get; set; }

        [JsonProperty("userName", NullValueHandling = NullValueHandling.Ignore)]
        public string? userName { get; set; }

        [JsonProperty("averageStackInBB", NullValueHandling = NullValueHandling.Ignore)]
        public int? averageStackInBB { get; set; }
        /// <summary>
        /// A bool? without an Ignore setting, while UpdateBlindsBean carries isBlindRollback as a
        /// plain bool defaulting to false.
        /// </summary>
        [JsonProperty("blindRollback")]
        public bool? blindRollback { get; set; }
        [JsonProperty("data")]
        public string? data { get; set; }
        [JsonProperty("ticketId")]
        public int? ticketId { get; set; }
        [JsonProperty("locId", NullValueHandling = NullValueHandling.Ignore)]
        public int? locId { get; set; }
    }
}
