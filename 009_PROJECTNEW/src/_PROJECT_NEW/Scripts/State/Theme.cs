/*
 * Newtonsoft.Json models for theme configuration and per-user table data. ThemeData holds lists of
 * Theme entries and a set of URL strings, most paired with a cache-prefixed counterpart. It also
 * nests a MiniLobbyThemeUrls, whose arbitrary JSON members are collected and turned into typed
 * MiniLobbyStageTheme entries once deserialization completes. UserSpecificTableData groups
 * optional sections for responsible gaming, membership, benefits and stored settings. Apart from
 * that post-deserialization step the classes hold no logic, and dates, durations and timestamps
 * stay strings as delivered.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace _PROJECT_NEW.Scripts.State
{
    /// <summary>
    /// Key, Table and CachePath carry no CanBeNull annotation while every other member does; the
    /// annotation only informs analyzers and deserialization does not enforce it, so readers should
    /// null-check the optional members.
    /// </summary>
    public class Theme
    {
        [JsonProperty("key")] public string Key { get; set; }
        [JsonProperty("table")] public string Table { get; set; }
        [JsonProperty("cachePath")] public string CachePath { get; set; }

        [JsonProperty("tourneyTable")]
        [CanBeNull]
        public string TourneyTable { get; set; }

        /// <summary>
        /// The C# name drops the Path suffix that the JSON key "cacheTourneyTablePath" carries; the
        /// other Cache*Table members below do the same, so match payloads by JSON key.
        /// </summary>
        [JsonProperty("cacheTourneyTablePath")]
        [CanBeNull]
        public string CacheTourneyTable { get; set; }

        [JsonProperty("cgwcTable")]
        [CanBeNull]
        public string CgwcTable { get; set; }

        [JsonProperty("cacheCgwcTablePath")]
        [CanBeNull]
        public string CacheCgwcTable { get; set; }

        [JsonProperty("cgwcTourneyTable")]
        [CanBeNull]
        public string CgwcTourneyTable { get; set; }

        [JsonProperty("cacheCgwcTourneyTablePath")]
        [CanBeNull]
        public string CacheCgwcTourneyTable { get; set; }

        [JsonProperty("arenaTable")]
        [CanBeNull]
        public string ArenaTable { get; set; }

        [JsonProperty("cacheArenaTablePath")]
        [CanBeNull]
        public string CacheArenaTable { get; set; }

        [JsonProperty("arenaTourneyTable")]
        [CanBeNull]
        public string ArenaTourneyTable { get; set; }

        [JsonProperty("cacheArenaTourneyTablePath")]
        [CanBeNull]
        public string CacheArenaTourneyTable { get; set; }

        [JsonProperty("tablePreview")]
        [CanBeNull]
        public string TablePreview { get; set; }

        [JsonProperty("tableThumbnail")]
        [CanBeNull]
        public string TableThumbnail { get; set; }

        [JsonProperty("cacheThumbnailPath")]
        [CanBeNull]
        public string CacheThumbnailPath { get; set; }

        [JsonProperty("name")]
        [CanBeNull]
        public string Name { get; set; }
    }

    /// <summary>
    /// Root of the theme payload; Themes and CustomThemes stay null if the JSON omits them.
    /// </summary>
    public class ThemeData
    {
        [JsonProperty("themes")] public List<Theme> Themes { get; set; }
        [JsonProperty("customThemes")] public List<Theme> CustomThemes { get; set; }
        [JsonProperty("customThemeUrl")] public string CustomThemeUrl { get; set; }
        [JsonProperty("aofThemeUrl")] public string AofThemeUrl { get; set; }
        [JsonProperty("cacheAofThemeUrl")] public string CacheAofThemeUrl { get; set; }
        [JsonProperty("superHoldemThemeUrl")] public string SuperHoldemThemeUrl { get; set; }
        [JsonProperty("cacheSuperHoldemThemeUrl")] public string CacheSuperHoldemThemeUrl { get; set; }
        [JsonProperty("kpokerThemeUrl")] public string KpokerThemeUrl { get; set; }
        [JsonProperty("cacheKpokerThemeUrl")] public string CacheKpokerThemeUrl { get; set; }
        [JsonProperty("cashSplashThemeUrl")] public string CashSplashThemeUrl { get; set; }
        [JsonProperty("cacheCashSplashThemeUrl")] public string CacheCashSplashThemeUrl { get; set; }
        [JsonProperty("aofSplashThemeUrl")] public string AofSplashThemeUrl { get; set; }
        [JsonProperty("cacheAofSplashThemeUrl")] public string CacheAofSplashThemeUrl { get; set; }
        /// <summary>
        /// The JSON key contains "HS", which the property name leaves out.
        /// </summary>
        [JsonProperty("cgwcHSHoldemThemeUrl")] public string CgwcHoldemThemeUrl { get; set; }
        [JsonProperty("cacheCgwcHSHoldemThemeUrl")] public string CacheCgwcHoldemThemeUrl { get; set; }
        [JsonProperty("assetsUpdatedTimestamp")] public string AssetsUpdatedTimestamp { get; set; }
        /// <summary>
        /// The JSON key is fixed by the attribute, so renaming this lower-case property does not
        /// change the payload.
        /// </summary>
        [JsonProperty("miniLobbyThemeUrls")] public MiniLobbyThemeUrls miniLobbyThemeUrls { get; set; }
    }

    public class MiniLobbyThemeUrls
    {
        /// <summary>
        /// Receives every JSON member of this object, because the class declares no other bound
        /// property; WriteData = false keeps these members out of serialized output, so serializing
        /// emits no stage entries.
        /// </summary>
        [JsonExtensionData(WriteData = false)] 
        private System.Collections.Generic.IDictionary<string, Newtonsoft.Json.Linq.JToken> stageData;

        /// <summary>
        /// Runs after Newtonsoft finishes populating the object, converting each captured member to
        /// MiniLobbyStageTheme under its JSON name and overwriting any existing key. Example:
        /// {"a":{"headerUrl":"h"}} gives Stages["a"].HeaderUrl == "h". When nothing was captured
        /// the field is null and Stages stays empty.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserialized(System.Runtime.Serialization.StreamingContext context) {
            if(stageData == null) return;
            foreach (var item in stageData)
                this.Stages[item.Key] = item.Value.ToObject<MiniLobbyStageTheme>();
        }

        /// <summary>
        /// Created at construction and get-only, so it is never null; it is filled by
        /// OnDeserialized, not by JSON binding.
        /// </summary>
        [JsonIgnore] public Dictionary<string, MiniLobbyStageTheme> Stages { get; } = new Dictionary<string, MiniLobbyStageTheme>();
    }

    public class MiniLobbyStageTheme
    {
        [JsonProperty("headerUrl")] public string HeaderUrl { get; set; }
        /// <summary>
        /// The JSON key is spelled "detailedBgurl" with a lower-case u, unlike the property name.
        /// </summary>
        [JsonProperty("detailedBgurl")] public string DetailedBgUrl { get; set; }
        [JsonProperty("cacheHeaderPath")] public string CacheHeaderPath { get; set; }
        [JsonProperty("cacheDetailedBgPath")] public string CacheDetailedBgPath { get; set; }
    }

    /// <summary>
    /// These members have no JsonProperty attribute, so under Newtonsoft's default naming their
    /// JSON keys follow the C# names exactly, lower-case first letters included.
    /// </summary>
    public class UserSpecificTableData 
    {
        /// <summary>
        /// Nullable, so a missing or null value stays distinct from an explicit false.
        /// </summary>
        public bool? isPracticeChipsClaimed { get; set; }
        
        public ResponsibleGamingData responsibleGamingData { get; set; }
        
        public AicMemberData aicMemberData { get; set; }
        public AicBenefitsData aicBenefitsData { get; set; }
        public UserFireStoreSetting userFireStoreSetting { get; set; }
    }
    
    public class AicMemberData
    {
        public bool aicActiveMember { get; set; }
        public bool aicMember { get; set; }
        public ExcludedBigBlindRanges excludedBigBlindRanges { get; set; }
        public bool isPowerActive { get; set; }
        public int lastMonthBenefits { get; set; }
        public string membershipExpiryDate { get; set; }
        public string powerUpEndTime { get; set; }
        public int powerUpUsedCount { get; set; }
        public double totalBenefits { get; set; }
        public int totalPowerupCount { get; set; }
        /// <summary>
        /// Nullable, so an absent ratio stays null instead of becoming 0.
        /// </summary>
        public double? rakeBackPowerUpRatio { get; set; }
    }

    public class AicBenefitsData
    {
        /// <summary>
        /// A public field rather than a property; Newtonsoft's default contract still binds it, and
        /// the duration stays a string.
        /// </summary>
        public string powerUpDurationInHours;
    }

    public class ExcludedBigBlindRanges 
    {
        public double min { get; set; }
        public double max { get; set; }
    }

    public class ResponsibleGamingData
    {
        public bool isPokerBreakActive { get; set; }
        public bool isUserBlocked { get; set; }
        [JsonProperty("pokerBreakEndDate")] public string pokerBreakEndDate { get; set; }
        [JsonProperty("isStateBanned")] public bool IsStateBanned { get; set; }
        /// <summary>
        /// The type is nested under AppStaticConfig and is reached through a global:: qualified
        /// name.
        /// </summary>
        [JsonProperty("blackHours")] public global::_PROJECT_NEW.Scripts.State.AppStaticConfig.RGBlackHours RgBlackHours { get; set; }
        [JsonProperty("pokerBreakRevertCount")] public int PokerBreakRevertCount { get; set; }
        [JsonProperty("revertAllowedAfter")] public string RevertAllowedAfter { get; set; }
    }

    public class UserFireStoreSetting
    {
        public bool isEVChopNewFeatureDisplayed { get; set; }
        public bool isRITNewFeatureDisplayed { get; set; }
    }
}
