/*
 * Defines the Newtonsoft.Json models for a personalized target response and related tournament
 * data. The root, PersonalizedTargetDetailsResponse, holds active and claimed Milestone lists, the
 * single ActiveMilestone, game types and two PrizeSummary totals; each Milestone carries its own
 * Prize list. Most keys are snake_case, but a few root fields use camelCase, so each key string
 * has to keep its own style.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using JetBrains.Annotations;

namespace _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels
{
    /// <summary>
    /// Uses public fields with no JsonProperty, so Newtonsoft matches keys to the field names
    /// themselves, case-insensitively on read.
    /// </summary>
    public class ParentSattyResponse
    {
        public long tourneyId;
        public long startTime;
        public string tourneyName;
        public string tourneyShortName;
    }
    
    public class Prize
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// Decimal, so prize values keep exact fractional digits instead of binary floating-point
        /// rounding.
        /// </summary>
        [JsonProperty("value")]
        public decimal Value { get; set; }

        [JsonProperty("tournament")]
        public string Tournament { get; set; }
    }
    
    public class TournamentDetails
    {
        [JsonProperty("tournament_id")]
        public int TournamentId { get; set; }

        /// <summary>
        /// Nullable, unlike the other ids here, so a JSON null for server_id is accepted.
        /// </summary>
        [JsonProperty("server_id")]
        public int? ServerId { get; set; }

        [JsonProperty("server_url")]
        public string ServerUrl { get; set; }

        [JsonProperty("tournament_name")]
        public string TournamentName { get; set; }

        [JsonProperty("tournament_short_name")]
        public string TournamentShortName { get; set; }

        [JsonProperty("tournament_end_date")]
        public string TournamentEndDate { get; set; }

        [JsonProperty("lobby_id")]
        public int LobbyId { get; set; }

        [JsonProperty("buy_in")]
        public int BuyIn { get; set; }

        [JsonProperty("tournament_coin_type")]
        public int TournamentCoinType { get; set; }

        [JsonProperty("lobby_name")]
        public string LobbyName { get; set; }

        [JsonProperty("is_nge")]
        public bool IsNge { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }
    }
    
    /// <summary>
    /// One reward step; Prizes is null if the prizes key is absent, and ClaimCount and
    /// IsMultiClaimAllowed are taken as delivered with no checks here.
    /// </summary>
    public class Milestone
    {
        [JsonProperty("milestone_id")]
        public int MilestoneId { get; set; }

        [JsonProperty("hands")]
        public int Hands { get; set; }

        [JsonProperty("coins")]
        public int Coins { get; set; }

        [JsonProperty("prizes")]
        public List<Prize> Prizes { get; set; }

        [JsonProperty("is_mega_reward")]
        public bool IsMegaReward { get; set; }

        [JsonProperty("is_multi_claim_allowed")]
        public bool IsMultiClaimAllowed { get; set; }

        [JsonProperty("is_claimable")]
        public bool IsClaimable { get; set; }

        [JsonProperty("claim_count")]
        public int ClaimCount { get; set; }
    }

// ─── Game type ────────────────────────────────────────────────────────────

    public class GameType
    {
        [JsonProperty("minigames_type_id")]
        public int MiniGamesTypeId { get; set; }

        [JsonProperty("minigames_type_name")]
        public string MiniGamesTypeName { get; set; }
    }
    
    public class PrizeSummary
    {
        /// <summary>
        /// Amounts are doubles while TicketCount is an int; TotalPrize and TotalEarnedPrize both
        /// use this shape.
        /// </summary>
        [JsonProperty("ticket_amount")]
        public double TicketAmount { get; set; }

        [JsonProperty("cashback")]
        public double Cashback { get; set; }

        [JsonProperty("ticket_count")]
        public int TicketCount { get; set; }
    }

// ─── Root response ────────────────────────────────────────────────────────

    public class PersonalizedTargetDetailsResponse
    {
        /// <summary>
        /// Active and Claimed both hold Milestone objects; nothing in this model moves a milestone
        /// between them.
        /// </summary>
        [JsonProperty("active")]
        public List<Milestone> Active { get; set; }

        [JsonProperty("claimed")]
        public List<Milestone> Claimed { get; set; }

        [JsonProperty("target_id")]
        public int TargetId { get; set; }

        [JsonProperty("target_name")]
        public string TargetName { get; set; }

        [JsonProperty("stakes")]
        public string Stakes { get; set; }

        [JsonProperty("game_types")]
        public List<GameType> GameTypes { get; set; }

        [JsonProperty("from_date")]
        public string FromDate { get; set; }

        [JsonProperty("to_date")]
        public string ToDate { get; set; }

        [JsonProperty("is_withdraw_streak_enabled")]
        public bool IsWithdrawStreakEnabled { get; set; }

        /// <summary>
        /// Delivered as a string; CanBeNull is only a JetBrains analysis hint and does not change
        /// how Newtonsoft reads it.
        /// </summary>
        [CanBeNull]
        [JsonProperty("ofp_points")]
        public string OfpPoints { get; set; }

        [JsonProperty("total_prize")]
        public PrizeSummary TotalPrize { get; set; }

        [JsonProperty("total_earned_prize")]
        public PrizeSummary TotalEarnedPrize { get; set; }

        [JsonProperty("game_format")]
        public string GameFormat { get; set; }

        [JsonProperty("claimable_reward_count")]
        public int ClaimableRewardCount { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("target_type")]
        public string TargetType { get; set; }

        [JsonProperty("is_multiclaimable")]
        public bool IsMultiClaimable { get; set; }

        /// <summary>
        /// Earned and consumed totals are separate fields; no remaining balance is stored.
        /// </summary>
        [JsonProperty("total_coins_earned")]
        public double TotalCoinsEarned { get; set; }

        [JsonProperty("total_hands_played")]
        public int TotalHandsPlayed { get; set; }

        [JsonProperty("total_coins_consumed")]
        public double TotalCoinsConsumed { get; set; }

        [JsonProperty("total_hands_consumed")]
        public int TotalHandsConsumed { get; set; }

        /// <summary>
        /// Unlike the snake_case keys above, this key and isFirstSessionOfTheDay use camelCase; the
        /// value is null when no active milestone is sent.
        /// </summary>
        [JsonProperty("activeMilestone")]
        [CanBeNull]
        public Milestone ActiveMilestone { get; set; }

        /// <summary>
        /// Typed as string, not bool, so a reader has to interpret its text value.
        /// </summary>
        [CanBeNull]
        [JsonProperty("isFirstSessionOfTheDay")]
        public string IsFirstSessionOfTheDay { get; set; }
    }
}
