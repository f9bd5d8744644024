/*
 * Models a leaderboard's full standings for Newtonsoft.Json: header fields, a list of User rows,
 * the current user's row and a TopUsers block holding ranks one to three. TopUsers and
 * CurrentUserData reuse the User type, so the same fields describe every row.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels
{
    public class LeaderboardUserInfo
    {
        [JsonProperty("promotionName")]
        public string PromotionName { get; set; }
        
        [JsonProperty("stakesGroup")]
        public string StakesGroup { get; set; }
        
        [JsonProperty("paidPlaces")]
        public int PaidPlaces { get; set; }
        
        [JsonProperty("prizePool")]
        public int PrizePool { get; set; }
        
        /// <summary>
        /// This list and the objects below are null when their key is absent, so readers should
        /// check before use.
        /// </summary>
        [JsonProperty("userList")]
        public List<User> UserList { get; set; }
        
        [JsonProperty("currentUserData")]
        public User CurrentUserData { get; set; }
        
        [JsonProperty("topUsers")]
        public TopUsers TopUsers { get; set; }
        
        [JsonProperty("info")]
        public string Info { get; set; }
        
        [JsonProperty("updateNote")]
        public string UpdateNote { get; set; }
        
        [JsonProperty("startDate")]
        public string StartDate { get; set; }
        
        [JsonProperty("updateDate")]
        public string UpdateDate { get; set; }
        
        /// <summary>
        /// Nullable, so an absent or null isPodium is distinguishable from false.
        /// </summary>
        [JsonProperty("isPodium")]
        public bool? IsPodium { get; set; }
        
        [JsonProperty("isDummyList")]
        public bool IsDummyList { get; set; }
        
        [JsonProperty("howItWorks")]
        public string HowItWorks { get; set; }
        
        /// <summary>
        /// Kept as a string here, although LeaderboardInfo reads leaderboardId as an int.
        /// </summary>
        [JsonProperty("previousLeaderboardId")]
        public string PreviousLeaderboardId { get; set; }
    }

    /// <summary>
    /// One leaderboard row; most numeric fields are nullable so rows missing stats still
    /// deserialize.
    /// </summary>
    public class User
    {
        [JsonProperty("rank")]
        public int? Rank { get; set; }
        
        [JsonProperty("fullName")]
        public string FullName { get; set; }
        
        [JsonProperty("mobile")]
        public string Mobile { get; set; }
        
        [JsonProperty("location")]
        public string Location { get; set; }
        
        [JsonProperty("regDate")]
        public string RegDate { get; set; }
        
        [JsonProperty("gameName")]
        public string GameName { get; set; }
        
        [JsonProperty("totalWinnings")]
        public double? TotalWinnings { get; set; }
        
        [JsonProperty("tournamentsWon")]
        public int? TournamentsWon { get; set; }
        
        [JsonProperty("tournamentsCashed")]
        public int? TournamentsCashed { get; set; }
        
        [JsonProperty("tournamentsPlayed")]
        public int? TournamentsPlayed { get; set; }
        
        [JsonProperty("username")]
        public string Username { get; set; }
        
        [JsonProperty("userId")]
        public int? UserId { get; set; }
        
        [JsonProperty("points")]
        public double? Points { get; set; }
        
        [JsonProperty("prize")]
        public string Prize { get; set; }
        
        /// <summary>
        /// Uses snake_case keys and non-nullable ints, unlike the camelCase fields above, so a
        /// missing value reads as 0 and a JSON null throws.
        /// </summary>
        [JsonProperty("rank_jump")]
        public int RankJump { get; set; }
        
        [JsonProperty("score_jump")]
        public int ScoreJump { get; set; }
    }

    /// <summary>
    /// Holds the top three as separate named properties rather than a list; each is null if its key
    /// is missing.
    /// </summary>
    public class TopUsers
    {
        [JsonProperty("rank1")]
        public User Rank1 { get; set; }
        
        [JsonProperty("rank2")]
        public User Rank2 { get; set; }
        
        [JsonProperty("rank3")]
        public User Rank3 { get; set; }
    }
}
