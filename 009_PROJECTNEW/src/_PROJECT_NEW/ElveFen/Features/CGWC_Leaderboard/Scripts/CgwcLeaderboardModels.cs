/*
 * Defines the leaderboard data shapes. Entries and result pages are mapped from JSON with
 * Newtonsoft.Json, and a serializable group holds the UI references for one tab button.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace _PROJECT_NEW.ElveFen.Features.CGWC_Leaderboard.Scripts
{
    [Serializable]
    public class CgwcLeaderboardEntry
    {
        [JsonProperty("rank")] public int Rank;
        [JsonProperty("userId")] public string UserId;
        [JsonProperty("username")] public string Username;
        [JsonProperty("avatarId")] public int AvatarId;
        [JsonProperty("evPoints")] public double EvPoints;
        [JsonProperty("hands")] public int Hands;
    }

    [Serializable]
    public class CgwcLeaderboardData
    {
        [JsonProperty("currentUser")] public CgwcLeaderboardEntry CurrentUser;
        /// <summary>
        /// The list starts empty, so when the JSON has no "standings" key, Standings is an empty
        /// list rather than null.
        /// </summary>
        [JsonProperty("standings")] public List<CgwcLeaderboardEntry> Standings = new List<CgwcLeaderboardEntry>();
        [JsonProperty("page")] public int Page;
        [JsonProperty("limit")] public int Limit;
        [JsonProperty("total")] public int Total;
        [JsonProperty("error")] public string Error;

        [JsonIgnore]
        public bool HasError => !string.IsNullOrEmpty(Error);
        /// <summary>
        /// JsonIgnore keeps this out of deserialization, so only code sets it.
        /// </summary>
        [JsonIgnore] public string RankingsInfoMessage;
    }

    [Serializable]
    public class CgwcLeaderboardTabView
    {
        public Button button;
        public TMP_Text label;
        public GameObject selectionBaseLine;
    }
}
