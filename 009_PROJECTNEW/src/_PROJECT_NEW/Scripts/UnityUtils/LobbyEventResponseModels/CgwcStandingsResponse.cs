/*
 * Models a standings API reply as a nested envelope. Status, version and code sit at the top, then
 * response, then data. Data holds the table id, stage type, cut-off hand count and the player
 * list. Each CgwcPlayer carries points, rank, a winner flag, hand counts and an OpponentBreakdown
 * keyed by string, holding capped EV, hand count and a completion flag per entry. Unlike the
 * leaderboard models, these JSON keys are camelCase.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels
{
    public class CgwcStandingsApiResponse
    {
        [JsonProperty("status")]
        public string Status { get; set; }
        
        [JsonProperty("api_version")]
        public string ApiVersion { get; set; }
        
        [JsonProperty("api_code")]
        public int ApiCode { get; set; }
        
        [JsonProperty("response")]
        public CgwcStandingsResponseWrapper Response { get; set; }
    }

    public class CgwcStandingsResponseWrapper
    {
        [JsonProperty("data")]
        public CgwcStandingsData Data { get; set; }
    }

    public class CgwcStandingsData
    {
        [JsonProperty("tableId")]
        public long TableId { get; set; }
        
        [JsonProperty("stageType")]
        public string StageType { get; set; }
        
        [JsonProperty("cutOffHands")]
        public int CutOffHands { get; set; }
        
        [JsonProperty("players")]
        public List<CgwcPlayer> Players { get; set; }
    }

    public class CgwcPlayer
    {
        [JsonProperty("userId")]
        public long UserId { get; set; }
        
        [JsonProperty("username")]
        public string Username { get; set; }
        
        [JsonProperty("points")]
        public double Points { get; set; }
        
        /// <summary>
        /// HandsCompleted is a flag, while HandsPlayed and the player's own CutOffHands hold
        /// counts; CutOffHands also appears once for the whole table in CgwcStandingsData.
        /// </summary>
        [JsonProperty("handsCompleted")]
        public bool HandsCompleted { get; set; }
        
        [JsonProperty("opponentBreakdown")]
        public Dictionary<string, CgwcOpponentBreakdown> OpponentBreakdown { get; set; }
        
        [JsonProperty("rank")]
        public int Rank { get; set; }
        
        [JsonProperty("isWinner")]
        public bool IsWinner { get; set; }
        
        [JsonProperty("handsPlayed")]
        public int HandsPlayed { get; set; }
        
        [JsonProperty("cutOffHands")]
        public int CutOffHands { get; set; }
    }

    public class CgwcOpponentBreakdown
    {
        [JsonProperty("cappedEv")]
        public double CappedEv { get; set; }
        
        [JsonProperty("handCount")]
        public int HandCount { get; set; }
        
        [JsonProperty("completed")]
        public bool Completed { get; set; }
    }
}
