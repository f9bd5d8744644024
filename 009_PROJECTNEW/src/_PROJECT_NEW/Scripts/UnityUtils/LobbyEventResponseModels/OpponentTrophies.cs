/*
 * Models an opponent's trophy list for Newtonsoft.Json: a user id plus PlayerTrophy entries, each
 * with tournament name, date, rank and participant count.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels
{
    public class PlayerTrophy
    {
        [JsonProperty("img")] public string Img { get; set; }
        [JsonProperty("noOfParticipants")] public int NoOfParticipants { get; set; }
        [JsonProperty("rank")] public int Rank { get; set; }
        [JsonProperty("shortName")] public string ShortName { get; set; }
        [JsonProperty("tournamentDate")] public string TournamentDate { get; set; }
        [JsonProperty("tournamentName")] public string TournamentName { get; set; }
        [JsonProperty("trophyId")] public int TrophyId { get; set; }
        /// <summary>
        /// Nullable, so a trophy without winnings keeps null instead of 0.
        /// </summary>
        [JsonProperty("winnings")] public int? Winnings { get; set; }
    }
    
    public class OpponentTrophiesResponse
    {
        /// <summary>
        /// A string here, although PoyUser and User read userId as an int.
        /// </summary>
        [JsonProperty("userId")]
        public string UserId { get; set; }
        
        [JsonProperty("playerTrophyList")]
        public List<PlayerTrophy> PlayerTrophyList { get; set; }
    }
}
