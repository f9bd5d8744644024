/*
 * Defines the typed sections of a static app configuration that Newtonsoft.Json fills from JSON,
 * each class mapping JSON keys onto properties or fields through JsonProperty attributes. Sections
 * nest: a parent config holds child objects, lists and dictionaries that the deserializer creates
 * as it walks the matching JSON objects. Keys absent from the JSON leave members at their initial
 * values. Numbers become zero, flags false, and nullable flags, strings, objects, lists and
 * dictionaries null, except where an initializer sets a value. The only logic is
 * GameTableConfig.TryGetHandDetails, which turns a hand name into a dictionary key and checks the
 * short-deck override table before the general one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ElveFen.Localisation;
using Newtonsoft.Json;
using UnityEngine;

namespace _PROJECT_NEW.Scripts.State.AppStaticConfig
{
    /// <summary>
    /// Each enable flag and its list are separate keys, so a list is null whenever its key is
    /// absent, even if the matching flag is true; readers that trust the flag alone can meet a null
    /// list.
    /// </summary>
    public class CashGameConfig
    {
        [JsonProperty("tagsEnabled")]
        public bool TagsEnabled { get; set; }
        [JsonProperty("rightBanner")]
        public string RightBanner { get; set; }
        [JsonProperty("tagInfo")]
        public List<CashGameTagInfo> TagInfo { get; set; }
        [JsonProperty("buyInEnabled")]
        public bool BuyInEnabled { get; set; }
        [JsonProperty("buyInInfo")]
        public List<BuyInInfo> BuyInInfo { get; set; }
        [JsonProperty("beginnerTagsEnabled")]
        public bool BeginnerTagsEnabled { get; set; }
        [JsonProperty("beginnerTagInfo")]
        public List<BeginnerTagInfo> BeginnerTagInfo { get; set; }
    }

    /// <summary>
    /// Adds no members and takes every JSON field from TagInfo, giving the cash-game tag list its
    /// own element type.
    /// </summary>
    public class CashGameTagInfo : TagInfo
    {
    }

    public class BeginnerTagInfo
    {
        [JsonProperty("gameId")]
        public int GameId { get; set; }
        [JsonProperty("bigBlind")]
        public int BigBlind { get; set; }
        /// <summary>
        /// Nullable so an entry can leave it out: a missing or null "zoom" stays null, which
        /// callers can tell apart from an explicit false.
        /// </summary>
        [JsonProperty("zoom")]
        public bool? Zoom { get; set; }
    }

    public class ChatConfig
    {
        [JsonProperty("tableChatWindowEnabled")]
        public bool TableChatWindowEnabled { get; set; } = true;

        [JsonProperty("chatPhrases")]
        public List<string> ChatPhrases { get; set; }

        [JsonProperty("voiceMaxDuration")]
        public int VoiceMaxDuration { get; set; }
    }

    public class ChipsOffloadConfig
    {
        [JsonProperty("isChipsOffloadEnabled")]
        public bool IsChipsOffloadEnabled { get; set; }

        [JsonProperty("chipsInfoMaxCounter")]
        public int ChipsInfoMaxCounter { get; set; }

        [JsonProperty("chipsInfoTooltipMaxCounter")]
        public int ChipsInfoTooltipMaxCounter { get; set; }

        [JsonProperty("chipStackLimit")]
        public int ChipStackLimit { get; set; }

        [JsonProperty("chipsOffloadInfo")]
        public ChipsOffloadInfo ChipsOffloadInfo { get; set; }

        /// <summary>
        /// The attribute's false is also bool's own default, so it does not change what a missing
        /// key gives; Newtonsoft consults DefaultValue only under DefaultValueHandling settings
        /// such as Ignore or Populate.
        /// </summary>
        [JsonProperty("showOffloadedChipsInGameResults")]
        [DefaultValue(false)]
        public bool ShowOffloadedChipsInGameResults { get; set; }
    }

    public class ChipsOffloadInfo
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("note")]
        public string Note { get; set; }

        [JsonProperty("noteMsg")]
        public List<string> NoteMsg { get; set; }

        [JsonProperty("okay")]
        public string Okay { get; set; }
    }
    
    public class EvChopConfig
    {
        [JsonProperty("enabledForNGE")]
        public bool EnabledForNge { get; set; }

        /// <summary>
        /// The JSON key is "chipsInfoMaxCounter", not a name derived from the property, so renaming
        /// the key in either the JSON or the attribute breaks the mapping.
        /// </summary>
        [JsonProperty("chipsInfoMaxCounter")]
        public int EVChopInfoPopupMaxCounter { get; set; }
    }

    public class NoLimpConfig
    {
        [JsonProperty("noLimpInfoPopupMaxCounter")]
        public int NoLimpInfoPopupMaxCounter { get; set; }
    }

    public class GameSettingsConfig
    {
        [JsonProperty("autoTopUpEnabled")]
        public bool AutoTopUpEnabled { get; set; }
        
        [JsonProperty("defaultBuyinEnabled")]
        public bool DefaultBuyinEnabled { get; set; }  
    }

    public class GameTableConfig
    {
        [JsonProperty("showStraddleInMenu")]
        public bool ShowStraddleInMenu { get; set; }

        [JsonProperty("showWinnerPopups")]
        public bool ShowWinnerPopups { get; set; }

        /// <summary>
        /// JSON object keys are always text, so Newtonsoft converts each key to int; keys must be
        /// integer text such as "5", and a non-numeric key makes deserialization fail.
        /// </summary>
        [JsonProperty("winningBestHandRank")]
        public Dictionary<int, int> WinningBestHandRank { get; set; }

        [JsonProperty("minimumWinningsInBB")]
        public Dictionary<int, int> MinimumWinningsInBB { get; set; }

        /// <summary>
        /// Lookups go through TryGetHandDetails, so keys here must already be in its form, lower
        /// case with underscores such as "full_house"; with a default dictionary the match is
        /// case-sensitive.
        /// </summary>
        [JsonProperty("handDetails")]
        public Dictionary<string, HandDetails> HandDetails { get; set; }

        /// <summary>
        /// Consulted only for short-deck lookups and only ahead of HandDetails, so it needs just
        /// the hands whose entry differs; any hand it lacks falls back to the general table.
        /// </summary>
        [JsonProperty("shortDeckHandDetailsOverrides")]
        public Dictionary<string, HandDetails> ShortDeckHandDetailsOverrides { get; set; }

        [JsonProperty("winnerPopupSharingMessages")]
        public Dictionary<string, string> WinnerPopupSharingMessages { get; set; }

        [JsonProperty("showTournamentWinnerPopups")]
        public bool ShowTournamentWinnerPopups { get; set; }

        [JsonProperty("tournamentPrizePools")]
        public Dictionary<string, int> TournamentPrizePools { get; set; }

        /// <summary>
        /// Returns true with the found entry, or false with handDetail set to null; the short-deck
        /// table wins only when isShortDeck is true and it has the key.
        /// </summary>
        public bool TryGetHandDetails(string handStrength, bool isShortDeck, out HandDetails handDetail)
        {
            handDetail = null;
            // Lower-cases the name and turns spaces into underscores, so "Full House" becomes
            // "full_house". ToLower follows the current culture, and only the space character is
            // replaced, so tabs or other whitespace stay in the key. A null name gives a null key
            // through the null-conditional.
            var handKey = handStrength?.ToLower().Replace(' ', '_');

            // Null or empty names stop here and return false without touching either dictionary,
            // with handDetail still null.
            if (string.IsNullOrEmpty(handKey))
            {
                return false;
            }

            // An override hit returns at once. A miss, or a null override dictionary, falls
            // through to the general table; TryGetValue resets handDetail to null on a miss, so
            // the fallback starts clean.
            if (isShortDeck)
            {
                if (ShortDeckHandDetailsOverrides != null && ShortDeckHandDetailsOverrides.TryGetValue(handKey, out handDetail))
                {
                    return true;
                }
            }
            
            // A null HandDetails short-circuits to false. Example: "Flush" with isShortDeck true
            // and overrides holding only "straight" misses the override, then returns the "flush"
            // entry from HandDetails.
            return HandDetails != null && HandDetails.TryGetValue(handKey, out handDetail);
        }
    }

    public class HandDetails
    {
        [JsonProperty("rank")]
        public int Rank { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }

    public class HighlightCardsConfig
    {
        /// <summary>
        /// Null when the key is absent; no list here stands for all games.
        /// </summary>
        [JsonProperty("enabledGameIds")]
        public List<int> EnabledGameIds { get; set; }
    }

    public class InteractiveStraddleConfig
    {
        [JsonProperty("enableInteractiveStraddle")]
        public bool EnableInteractiveStraddle { get; set; }
    }

    public class JoinWaitListConfig
    {
        [JsonProperty("enabledForNGE")]
        public bool EnabledForNge { get; set; }
    }

    public class LoaderConfig
    {
        [JsonProperty("loaderMessages")]
        public List<string> LoaderMessages { get; set; }
    }

    public class NotesConfig
    {
        [JsonProperty("notesAPIenabled")]
        public bool NotesApiEnabled { get; set; }
    }

    /// <summary>
    /// Two server paths each have their own flag and game-type ID lists, and any list is null when
    /// its key is missing regardless of its server flag.
    /// </summary>
    public class PracticeGamesConfig
    {
        /// <summary>
        /// Kept as a string rather than a number, so callers must parse it before doing arithmetic.
        /// </summary>
        [JsonProperty("dailyClaimChips")]
        public string DailyClaimChips { get; set; }

        [JsonProperty("newServerEnabled")]
        public bool NewServerEnabled { get; set; }

        [JsonProperty("newServerActiveGameTypes")]
        public List<int> NewServerActiveGameTypes { get; set; }

        [JsonProperty("newServerActiveMiniGameTypes")]
        public List<int> NewServerActiveMiniGameTypes { get; set; }

        [JsonProperty("oldServerEnabled")]
        public bool OldServerEnabled { get; set; }

        [JsonProperty("oldServerActiveMiniGameTypes")]
        public List<int> OldServerActiveMiniGameTypes { get; set; }
    }

    public class RabbitCardsConfig
    {
        [JsonProperty("rabbitCardsEnabled")]
        public bool RabbitCardsEnabled { get; set; }
    }

    public class ShowUserCardsOnTurnConfig
    {
        [JsonProperty("enableShowUserCardsOnTurn")]
        public bool EnableShowUserCardsOnTurn { get; set; }
     
        [JsonProperty("showUserCardsOnTurnInfo")]
        public List<string> ShowUserCardsOnTurnInfo { get; set; }
    }
    public class SitAndGoConfig
    {
        [JsonProperty("showInTourneyListing")]
        public bool ShowInTourneyListing { get; set; }

        [JsonProperty("showInFreerollListing")]
        public bool ShowInFreerollListing { get; set; }

        /// <summary>
        /// Filters and Category share SitAndGoFilter as element type, so both lists accept the same
        /// fields per entry.
        /// </summary>
        [JsonProperty("filters")]
        public List<SitAndGoFilter> Filters { get; set; }
        
        [JsonProperty("category")]
        public List<SitAndGoFilter> Category { get; set; }
    }

    public class SitAndGoFilter
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }

        [JsonProperty("color")]
        public string Color { get; set; }

        [JsonProperty("isRipple")]
        public bool IsRipple { get; set; }

        [JsonProperty("variant")]
        public string Variant { get; set; }

        [JsonProperty("imageLabel")]
        public string ImageLabel { get; set; }
    }

    public class SplashThePotConfig
    {
        [JsonProperty("isFeatureEnabled")]
        public bool IsFeatureEnabled { get; set; }

        [JsonProperty("useFestiveTheme")]
        public bool UseFestiveTheme { get; set; }
        [JsonProperty("rulesModalMaxCount")]
        public int RulesModalMaxCount { get; set; }

        /// <summary>
        /// The property name differs from its JSON key "isHistoryViewBannerVisibleV2", so trace the
        /// flag by that key when checking where it comes from.
        /// </summary>
        [JsonProperty("isHistoryViewBannerVisibleV2")]
        public bool ShowBannerInHistoryView { get; set; }
        
        [JsonProperty("rulesModalIntroData")]
        public RulesModalIntroData RulesModalIntroData { get; set; }

        [JsonProperty("megaSplashFAQs")]
        public List<MegaSplashFAQ> MegaSplashFaqs { get; set; }

        [JsonProperty("splashBannerLottie")]
        public Dictionary<string, string> SplashBannerLottieDict { get; set; }

        /// <summary>
        /// Minimum MS notification threshold in BB  (Big Blinds)
        /// so minimum 100 BB in a game configuration
        /// </summary>
        [JsonProperty("megaSplashNotificationThresholdBB")]
        public int MegaSplashNotificationThresholdBB { get; set; } = 100;
    }

    public class RulesModalIntroData
    {
        [JsonProperty("rulesContent")]
        public List<RuleContent> RulesContent { get; set; }
        
        [JsonProperty("footerDescription")]
        public string FooterDescription { get; set; }
    }

    public class RuleContent
    {
        [JsonProperty("img")]
        public string ImgUrl { get; set; }
        
        [JsonProperty("description")]
        public string Description { get; set; }
    }

    public class MegaSplashFAQ
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("description")]
        public List<string> Description { get; set; }
        
        [JsonProperty("show")]
        public bool Show { get; set; }
    }

    public class SuperHoldemConfig
    {
        [JsonProperty("superHoldemEnabled")]
        public bool SuperHoldemEnabled { get; set; }
    }

    /// <summary>
    /// The restricted game IDs and lobby IDs are separate lists, and either may be null when its
    /// key is left out.
    /// </summary>
    public class TimeBankCounterConfig
    {
        [JsonProperty("isPreFlopEnabled")]
        public bool IsPreFlopEnabled { get; set; }

        [JsonProperty("maxTimeBankToolTipCounter")]
        public int MaxTimeBankToolTipCounter { get; set; }

        [JsonProperty("maxTimeBankModalCounter")]
        public int MaxTimeBankModalCounter { get; set; }

        [JsonProperty("preFlopDescription")]
        public string PreFlopDescription { get; set; }

        [JsonProperty("restrictedGameIds")]
        public List<int> RestrictedGameIds { get; set; }

        [JsonProperty("restrictedLobbyIds")]
        public List<int> RestrictedLobbyIds { get; set; }
    }

    public class WarningConfig
    {
        [JsonProperty("showWarning")]
        public bool ShowWarning { get; set; }

        [JsonProperty("warningMsg")]
        public string WarningMsg { get; set; }
    }

    public class ZoomGameConfig
    {
        [JsonProperty("zoomGameEnabled")]
        public bool ZoomGameEnabled { get; set; }

        [JsonProperty("showCarouselOnCashListing")]
        public bool ShowCarouselOnCashListing { get; set; }

        [JsonProperty("showCarouselOnPracticeListing")]
        public bool ShowCarouselOnPracticeListing { get; set; }
    }
     
    /// <summary>
    /// Holds latency sampling settings, thresholds and the per-quality display bands in
    /// NetworkQualityVsConfig; this class performs no checks between them.
    /// </summary>
    public class TableLagMonitorConfig
    {
        [JsonProperty("isEnabled")]
        public bool IsEnabled { get; set; }

        [JsonProperty("interval")]
        public int Interval { get; set; }

        [JsonProperty("tableLatencyThresholds")]
        public TableLatencyThresholds TableLatencyThresholds { get; set; }

        [JsonProperty("GaEventIntervalFactor")]
        public int GaEventIntervalFactor { get; set; }
        
        [JsonProperty("latencyRollingCount")]
        public int LatencyRollingCount { get; set; }
        
        [JsonProperty("benchmarkDescription")]
        public string BenchmarkDescription { get; set; }
        
        [JsonProperty("modalHeading")]
        public string ModalHeading { get; set; }

        [JsonProperty("networkQualityVsConfig")]
        public NetworkQualityVsConfig NetworkQualityVsConfig { get; set; }
        
        [JsonProperty("shouldMonitorLatency")]
        public bool ShouldMonitorLatency { get; set; }
        
        [JsonProperty("shouldShowNetworkIcon")]
        public bool ShouldShowNetworkIcon { get; set; }

        /// <summary>
        /// Kept as text, so any version comparison happens outside this class and needs parsing,
        /// not string ordering.
        /// </summary>
        [JsonProperty("minAppVersionRequired")]
        public string MinAppVersionRequired { get; set; }
    }
    public class TableLatencyThresholds
    {
        [JsonProperty("playable")]
        public int Playable { get; set; }
        	
        [JsonProperty("critical")]
        public int Critical { get; set; }
    }
    /// <summary>
    /// No JsonProperty attributes here: Newtonsoft maps by property name, matching
    /// case-insensitively, so "excellent" fills Excellent. A band missing from the JSON stays null.
    /// </summary>
    public class NetworkQualityVsConfig
    {
        public QualityConfig Excellent { get; set; }
        public QualityConfig Good { get; set; }
        public QualityConfig Average { get; set; }
        public QualityConfig Bad { get; set; }
    }

    public class QualityConfig
    {
        /// <summary>
        /// Min is a plain int and becomes 0 when absent.
        /// </summary>
        public int Min { get; set; }
        
        /// <summary>
        /// Max is nullable, so the JSON can omit an upper value and it stays null rather than 0.
        /// </summary>
        public int? Max { get; set; }
        public string Message { get; set; }
        public NetworkIconButtonStyle NetworkIconButtonStyle { get; set; }
        public BenchmarkRowStyle BenchmarkRowStyle { get; set; }

        public NotificationStyle NotificationStyle { get; set; }

        public string StatusBgColor {get; set;}
        public string Label {get; set;}
    }

    public class NetworkIconButtonStyle
    {
        [JsonProperty("color")]
        public string Color { get; set; }
        
        [JsonProperty("backgroundColor")]
        public string BackgroundColor { get; set; }
    }
    public class BenchmarkRowStyle
    {
        [JsonProperty("categoryColor")]
        public string CategoryColor { get; set; }

        [JsonProperty("borderColor")]
        public string BorderColor { get; set; }
        
        [JsonProperty("activeBorderColor")]
        public string ActiveBorderColor { get; set; }
        
        [JsonProperty("activeBackgroundColor")]
        public string ActiveBackgroundColor { get; set; }
    }
    
    public class NotificationStyle
    {
        [JsonProperty("iconBackgroundColor")]
        public string IconBackgroundColor { get; set; }

        [JsonProperty("backgroundColor")]
        public string BackgroundColor { get; set; }
        
    }

    /// <summary>
    /// The outer IsEnable and the one inside TableFPSConfig are distinct flags, each read from
    /// "isEnable" in its own JSON object.
    /// </summary>
    public class SystemConfig
    {
        [JsonProperty("isEnable")]
        public bool IsEnable { get; set; }

        /// <summary>
        /// JSON key "tableConfig" fills a property named TableFPSConfig.
        /// </summary>
        [JsonProperty("tableConfig")]
        public TableFPSConfig TableFPSConfig { get; set; }
    }

    public class TableFPSConfig
    {
        [JsonProperty("isEnable")]
        public bool IsEnable { get; set; }

        [JsonProperty("thresholdFPS")]
        public int ThresholdFPS { get; set; }

        /// <summary>
        /// This property and WindowThresholdFPS have names that differ from their keys,
        /// "macFPSThreshold" and "windowFPSThreshold".
        /// </summary>
        [JsonProperty("macFPSThreshold")]
        public int MacThresholdFPS { get; set; }

        [JsonProperty("windowFPSThreshold")]
        public int WindowThresholdFPS { get; set; }

        [JsonProperty("noOfTimesToastShown")]
        public int NoOfTimesToastShown { get; set; }

        [JsonProperty("timeIntervalForShowingToast")]
        public int TimeIntervalForShowingToast { get; set; }

        [JsonProperty("toastDuration")]
        public int ToastDuration { get; set; }

        [JsonProperty("fpsCheckInterval")]
        public int FpsCheckInterval { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }

    public class TrophyAwardConfig
    {
        [JsonProperty("isVisible")]
        public bool IsVisible { get; set; }
    }

    public class ThreeBetConfig
    {
        /// <summary>
        /// Nullable, unlike the two flags below, so a missing key stays null and can be told apart
        /// from an explicit false.
        /// </summary>
        [JsonProperty("isEnabled")]
        public bool? IsEnabled { get; set; }
        
        [JsonProperty("visibleToNonMembers")]
        public bool VisibleToNonMembers { get; set; }

        [JsonProperty("isEnabledForPrivateTable")]
        public bool IsEnabledForPrivateTable { get; set; }
    }
    
    public class MissionsConfig
    {
        [JsonProperty("isEnabledForPrivateTable")]
        public bool IsEnabledForPrivateTable { get; set; }
    }

    public class LeaderboardConfig
    {
        /// <summary>
        /// Nullable so absence stays distinguishable from false.
        /// </summary>
        [JsonProperty("showIngressOnTable")]
        public bool? ShowIngressOnTable { get; set; }
    }

    public class RestrictedStateConfig
    {
        [JsonProperty("isEnabled")]
        public bool IsEnabled { get; set; }

        [JsonProperty("toastMsgData")]
        public ToastMsgData ToastMsgData { get; set; }
        
        [JsonProperty("intervalTimers")]
        public IntervalTimers IntervalTimers { get; set; }
        
        /// <summary>
        /// JSON key "blackHours" fills RgBlackHours; null when absent.
        /// </summary>
        [JsonProperty("blackHours")]
        public RGBlackHours RgBlackHours { get; set; }
    }

    public class ToastMsgData
    {
        [JsonProperty("warningMode")]
        public WarningMode WarningMode { get; set; }
        
        [JsonProperty("restrictedMode")]
        public RestrictedMode RestrictedMode { get; set; }
    }

    public class WarningMode
    {
        [JsonProperty("icon")]
        public string Icon { get; set; }
        
        [JsonProperty("title")]
        public string Title { get; set; }
    }
    
    public class RestrictedMode
    {
        [JsonProperty("icon")]
        public string Icon { get; set; }
        
        [JsonProperty("title")]
        public string Title { get; set; }
    }
    
    /// <summary>
    /// Both values are plain ints read as given; nothing here checks that StartTime is before
    /// EndTime or in any range.
    /// </summary>
    public class RGBlackHours
    {
        [JsonProperty("startTime")]
        public int StartTime { get; set; }

        [JsonProperty("endTime")]
        public int EndTime { get; set; }
    }
    
    public class IntervalTimers
    {
        [JsonProperty("initialCheckTime")]
        public int InitialCheckTime { get; set; }

        [JsonProperty("intervalTimeout")]
        public int IntervalTimeout { get; set; }
    }

    /// <summary>
    /// Uses public fields rather than properties; Newtonsoft binds fields marked with JsonProperty
    /// the same way, and missing keys leave them at 0.
    /// </summary>
    public class PlayerActionsLoaderConfig
    {
        [JsonProperty("loaderShowDelay")] 
        public int LoaderShowDelay;
        
        [JsonProperty("loaderTimeout")] 
        public int LoaderTimeout;
    }

    public class MultiDayTourneyConfig
    {
        [JsonProperty("gameTable")]
        public MultiDayGameTableConfig GameTable { get; set; }
    }

    public class MultiDayGameTableConfig
    {
        [JsonProperty("multiDayLastLevel")]
        public string MultiDayLastLevel { get; set; }
    }
    
    public class TourneyBreakSummaryConfig
    {
        [JsonProperty("isEnable")]
        public bool IsEnable { get; set; }

        [JsonProperty("tourneyBreakSummaryUI")]
        public TourneyBreakSummaryUI TourneyBreakSummaryUI { get; set; }
    }

    public class TourneyBreakSummaryUI
    {
        [JsonProperty("oldUI")]
        public bool IsOldUI { get; set; }
    }
    
    /// <summary>
    /// The lower-case property names come from the JSON keys through the attributes; the C# names
    /// could change freely without affecting deserialization.
    /// </summary>
    public class LanguageLocalizationConfig
    {
        [JsonProperty("featureEnabled")]
        public bool featureEnabled { get; set; }

        [JsonProperty("languageId")]
        public string languageId { get; set; }
        
        /// <summary>
        /// Typed as object, so Newtonsoft fills it with a JToken (a JObject for a JSON object)
        /// under default settings; readers must cast or convert it.
        /// </summary>
        [JsonProperty("table")]
        public object Table { get; set; }
    }
    

    /// <summary>
    /// Serializable also lets Unity's serializer handle this class and the public fields of the
    /// nested struct.
    /// </summary>
    [System.Serializable]
    public class MemoryHandlerConfig
    {
        [JsonProperty("windowsConfig")]
        public Config WindowsConfig;
        
        [JsonProperty("macConfig")]
        public Config MacConfig;
        
        /// <summary>
        /// Config is a struct, so a missing "windowsConfig" or "macConfig" gives a default value
        /// with FeatureFlag false and ThresholdPercentage 0, never null.
        /// </summary>
        [System.Serializable]
        public struct Config
        {
            [JsonProperty("featureFlag")]
            public bool FeatureFlag;
            
            [JsonProperty("thresholdPercentage")]
            public float ThresholdPercentage;
        }
    }
    
    [System.Serializable]
    public class MysteryBountyMicroInteractionConfig
    {
        /// <summary>
        /// Used to enable/disable all mystery bounty microinteractions
        /// </summary>
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }
        
        /// <summary>
        /// Used to show item in top banner list for golden bounty
        /// </summary>
        [JsonProperty("goldenBounty")]
        public bool GoldenBounty { get; set; }
        
        /// <summary>
        /// Used to show you are in ITM item in top banner list
        /// </summary>
        [JsonProperty("showYouAreInITM")]
        public bool ShowYouAreInITM { get; set; }   
    }
    
    /// <summary>
    /// EnableFeature, EnableDrawerButton and the micro-interaction config's own Enabled are
    /// independent flags; none of them sets another.
    /// </summary>
    [System.Serializable]
    public class MysteryBountyConfig
    {
        [JsonProperty("enableFeature")]
        public bool EnableFeature { get; set; }
        
        // Shows or hides mystery bounty section in tournament drawer
        [JsonProperty("enableDrawerButton")]
        public bool EnableDrawerButton { get; set; }
        
        /// <summary>
        /// Null when "microInteractionConfig" is absent, so readers must check it before reading
        /// its flags.
        /// </summary>
        [JsonProperty("microInteractionConfig")]
        public MysteryBountyMicroInteractionConfig MicroInteractionConfig { get; set; }
    }

    /// <summary>
    /// Flags and counts here come straight from JSON; Duration and PaidPlacesAway are 0 when
    /// missing.
    /// </summary>
    public class TournamentNudgeConfig
    {
        [JsonProperty("duration")]
        public int Duration { get; set; }

        [JsonProperty("enabled")]
        public bool Enabled { get; set; }

        [JsonProperty("paidPlacesAway")]
        public int PaidPlacesAway { get; set; }

        [JsonProperty("showLateRegFinished")]
        public bool ShowLateRegFinished { get; set; }

        [JsonProperty("showStarPlayerJoined")]
        public bool ShowStarPlayerJoined { get; set; }

        [JsonProperty("showYouAreInITM")]
        public bool ShowYouAreInITM { get; set; }

        /// <summary>
        /// Keyed by the JSON property names of the "stages" object; the dictionary is null when the
        /// key is absent.
        /// </summary>
        [JsonProperty("stages")]
        public Dictionary<string, TournamentNudgeStageConfig> Stages { get; set; }
    }
}
