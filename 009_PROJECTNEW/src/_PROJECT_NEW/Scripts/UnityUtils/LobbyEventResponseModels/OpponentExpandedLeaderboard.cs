/*
 * Models a Poy leaderboard page for Newtonsoft.Json: a list of PoyUser rows, the current user's
 * row and an end date string.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels
{
    public class PoyLeaderboardUserInfo
    {
        [JsonProperty("userList")]
        public List<PoyUser> UserList { get; set; }
        
        [JsonProperty("currentUserData")]
        public PoyUser CurrentUserData { get; set; }
        
        [JsonProperty("endDate")]
        public string EndDate { get; set; }
    }

    public class PoyUser
    {
        [JsonProperty("userId")]
        public int UserId { get; set; }
        
        [JsonProperty("username")]
        public string Username { get; set; }
        
        [JsonProperty("location")]
        public string Location { get; set; }
        
        /// <summary>
        /// Img is a nullable int here, while PlayerTrophy reads img as a string.
        /// </summary>
        [JsonProperty("img")]
        public int? Img { get; set; }
        
        [JsonProperty("points")]
        public int Points { get; set; }
        
        [JsonProperty("rank")]
        public int Rank { get; set; }
        
        [JsonProperty("prize")]
        public string Prize { get; set; }
        
        /// <summary>
        /// Uses camelCase rankJump and scoreJump, whereas User reads rank_jump and score_jump; both
        /// are non-nullable, so a missing key gives 0.
        /// </summary>
        [JsonProperty("rankJump")]
        public int RankJump { get; set; }
        
        [JsonProperty("scoreJump")]
        public int ScoreJump { get; set; }
    }
}
