/*
 * Defines the classes that a JSON static app configuration is deserialized into with
 * Newtonsoft.Json. AppStaticConfig is the root, and each of its properties holds one feature
 * section. Newtonsoft fills these sections from the JSON and needs no call order beyond
 * deserializing before reading. The types hold data only and run no logic. A missing key leaves a
 * property at its initializer value if it has one, and otherwise at the type default: null for
 * sections, lists and strings, false or 0 for flags and numbers.
 */
using System.Collections.Generic;
using _PROJECT_NEW.ElveFen.Features.Ingress.Config;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace _PROJECT_NEW.Scripts.State.AppStaticConfig
{
    /// <summary>
    /// Root of the configuration graph. Each property is bound to the key named in its JsonProperty
    /// attribute, and that key may differ from the property name. Renaming a property therefore
    /// does not change parsing, but changing an attribute string does. Only IngressConfig starts
    /// non-null, so readers must null-check the other sections whenever the JSON may omit them.
    /// </summary>
    public class AppStaticConfig
    {
        [JsonProperty("allinOrFoldGameConfig")]
        public AllinOrFoldGameConfig AllinOrFoldGameConfig { get; set; }

        [JsonProperty("badBeatCounterConfig")]
        public BadBeatCounterConfig BadBeatCounterConfig { get; set; }

        /// <summary>
        /// The JSON key is "buyInInfo" while the property is BuyinInfo. Entries keep their JSON
        /// order, and duplicates are kept as they are.
        /// </summary>
        [JsonProperty("buyInInfo")]
        public List<BuyInInfo> BuyinInfo { get; set; }

        [JsonProperty("cashGameConfig")]
        public CashGameConfig CashGameConfig { get; set; }

        [JsonProperty("chatConfig")]
        public ChatConfig ChatConfig { get; set; }

        [JsonProperty("chipsOffloadConfig")]
        public ChipsOffloadConfig ChipsOffloadConfig { get; set; }

        [JsonProperty("gameSettingsConfig")]
        public GameSettingsConfig GameSettingsConfig { get; set; }

        [JsonProperty("evChopConfig")]
        public EvChopConfig EvChopConfig { get; set; }

        [JsonProperty("noLimpConfig")]
        public NoLimpConfig NoLimpConfig { get; set; }

        [JsonProperty("gameTableConfig")]
        public GameTableConfig GameTableConfig { get; set; }

        [JsonProperty("highlightCardsConfig")]
        public HighlightCardsConfig HighlightCardsConfig { get; set; }

        [JsonProperty("interactiveStraddleConfig")]
        public InteractiveStraddleConfig InteractiveStraddleConfig { get; set; }

        [JsonProperty("joinWaitListConfig")]
        public JoinWaitListConfig JoinWaitListConfig { get; set; }

        [JsonProperty("notesConfig")]
        public NotesConfig NotesConfig { get; set; }

        [JsonProperty("practiceGamesConfig")]
        public PracticeGamesConfig PracticeGamesConfig { get; set; }

        [JsonProperty("rabbitCardsConfig")]
        public RabbitCardsConfig RabbitCardsConfig { get; set; }

        [JsonProperty("showUserCardsOnTurnConfig")]
        public ShowUserCardsOnTurnConfig ShowUserCardsOnTurnConfig { get; set; }

        /// <summary>
        /// This key is capitalised, unlike its neighbours. Newtonsoft first tries an exact match
        /// and then falls back to a case-insensitive match when reading, so "sitAndGoConfig" would
        /// also bind here.
        /// </summary>
        [JsonProperty("SitAndGoConfig")]
        public SitAndGoConfig SitAndGoConfig { get; set; }

        [JsonProperty("splashThePotConfig")]
        public SplashThePotConfig SplashThePotConfig { get; set; }

        /// <summary>
        /// The key "bombPotConfig" fills a property whose type and name say BombThePot. Search by
        /// the key, not the property name, when tracing where this section comes from.
        /// </summary>
        [JsonProperty("bombPotConfig")]
        public BombThePotConfig BombThePotConfig { get; set; }

        [JsonProperty("superHoldemConfig")]
        public SuperHoldemConfig SuperHoldemConfig { get; set; }

        [JsonProperty("timeBankCounterConfig")]
        public TimeBankCounterConfig TimeBankCounterConfig { get; set; }

        [JsonProperty("warningConfig")]
        public WarningConfig WarningConfig { get; set; }

        [JsonProperty("zoomGameConfig")]
        public ZoomGameConfig ZoomGameConfig { get; set; }

        [JsonProperty("loaderConfig")]
        public LoaderConfig LoaderConfig { get; set; }

        [JsonProperty("tableLagMonitorConfig")]
        public TableLagMonitorConfig TableLagMonitorConfig { get; set; }

        /// <summary>
        /// The key is "systemAlertConfig", but the property and type are named SystemConfig.
        /// </summary>
        [JsonProperty("systemAlertConfig")]
        public SystemConfig SystemConfig { get; set; }

        [JsonProperty("trophiesCabinetsConfigV2")]
        public TrophyAwardConfig TrophyAwardConfig { get; set; }

        /// <summary>
        /// CanBeNull only feeds JetBrains code analysis and changes nothing at runtime. The three
        /// annotated sections behave exactly like the unannotated ones, which are also null when
        /// their key is absent.
        /// </summary>
        [JsonProperty("threeBetConfig")]
        [CanBeNull]
        public ThreeBetConfig ThreeBetConfigDetails { get; set; }

        [JsonProperty("missionsConfig")]
        [CanBeNull]
        public MissionsConfig MissionsConfigDetails { get; set; }

        [JsonProperty("leaderboardConfig")]
        [CanBeNull]
        public LeaderboardConfig LeaderboardConfig { get; set; }

        [JsonProperty("restrictedStateConfig")]
        public RestrictedStateConfig RestrictedStateConfig { get; set; }

        [JsonProperty("playerActionsLoaderConfig")]
        public PlayerActionsLoaderConfig PlayerActionsLoaderConfig { get; set; }

        [JsonProperty("dealerChatConfig")]
        public DealerChatConfig DealerChatConfig { get; set; }

        /// <summary>
        /// The key names a tourney config, while the property is named MultiDayGameTableConfig.
        /// Binding follows the key.
        /// </summary>
        [JsonProperty("multiDayTourneyConfig")]
        public MultiDayTourneyConfig MultiDayGameTableConfig { get; set; }

        [JsonProperty("newCashFeaturesConfig")]
        public NewCashFeaturesConfig NewCashFeaturesConfig { get; set; }

        [JsonProperty("ritBottomSheetInfoConfig")]
        public RitBottomSheetInfoConfig RitBottomSheetInfoConfig { get; set; }

        [JsonProperty("tournamentConfig")]
        public TournamentConfig TournamentConfig { get; set; }

        [JsonProperty("emojisConfig")]
        public EmojisConfig EmojisConfig { get; set; }

        [JsonProperty("throwablesConfig")]
        public ThrowablesConfig ThrowablesConfig { get; set; }

        [JsonProperty("myTicketsConfig")]
        public MyTicketsConfig MyTicketsConfig { get; set; }

        [JsonProperty("tourneyBreakSummaryConfig")]
        public TourneyBreakSummaryConfig TourneyBreakSummaryConfig { get; set; }

        [JsonProperty("responsibleGamingConfig")]
        public ResponsibleGamingConfig ResponsibleGamingConfig { get; set; }

        [JsonProperty("cashierConfig")]
        public CashierConfig CashierConfig { get; set; }

        [JsonProperty("redirectionConfig")]
        public RedirectionConfig RedirectionConfig { get; set; }

        [JsonProperty("betPotRaiseConfig")]
        public BetPotRaiseConfig BetPotRaiseConfig { get; set; }

        [JsonProperty("memoryHandlerConfig")]
        public MemoryHandlerConfig MemoryHandlerConfig { get; set; }

        [JsonProperty("mysteryBountyConfig")]
        public MysteryBountyConfig MysteryBountyConfig { get; set; }

        /// <summary>
        /// The property name is lowercase, unlike its siblings. Binding still uses the "cgwcConfig"
        /// key from the attribute.
        /// </summary>
        [JsonProperty("cgwcConfig")]
        public CGWCConfig cgwcConfig { get; set; }

        [JsonProperty("tournamentNudgeConfig")]
        public TournamentNudgeConfig TournamentNudgeConfig { get; set; }

        [JsonProperty("avatarConfig")]
        public AvatarConfig AvatarConfig { get; set; }

        /// <summary>
        /// The private setter lets only the deserializer assign this value, and JsonProperty on a
        /// property with a non-public setter is what allows Newtonsoft to set it. Other code can
        /// read the section but not replace it.
        /// </summary>
        [JsonProperty("hudStatsConfig")]
        public HudStatsConfig HudStatsConfig { get; private set; }

        [JsonProperty("specialPlayerTagConfig")]
        public SpecialPlayerTagConfig SpecialPlayerTagConfig { get; private set; }

        [JsonProperty("scrollWheelBetSizeConfig")]
        public ScrollWheelBetSizeConfig ScrollWheelBetSizeConfig { get; set; }

        [JsonProperty("kPokerConfig")]
        public KPokerConfig KPokerConfig { get; set; }

        [JsonProperty("fastTrackConfig")]
        public FastTrackConfig FastTrackConfig { get; set; }

        [JsonProperty("minVpipConfig")]
        public MinVpipConfig MinVpipConfig { get; set; }

        [JsonProperty("miniLobbyThemeConfig")]
        public MiniLobbyThemeConfig MiniLobbyThemeConfig { get; set; }

        [JsonProperty("anteConfig")]
        public AnteConfig AnteConfig { get; set; }

        [JsonProperty("holeCardSqueezeConfig")]
        public CardSqueezeConfig CardSqueezeConfig { get; set; }

        [JsonProperty("gameTableDynamicRakeConfig")]
        public DynamicRakeConfig DynamicRakeConfig { get; set; }

        [JsonProperty("studioGames")]
        public StudioGamesData StudioGames { get; set; }

        /// <summary>
        /// StudioGames and StudioGamesList are filled from two separate keys. Nothing here ties one
        /// to the other.
        /// </summary>
        [JsonProperty("studioGamesList")]
        public List<UniquesItem> StudioGamesList { get; set; }

        [JsonProperty("riverSqueezeAnimationConfig")]
        public RiverSqueezeAnimationConfig RiverSqueezeAnimationConfig { get; set; }

        [JsonProperty("bombPotAnimationConfig")]
        public BombPotAnimationConfig BombPotAnimationConfig { get; set; }

        [JsonProperty("electronImageDownloadConfig")]
        public ElectronImageDownloadConfig ElectronImageDownloadConfig { get; set; }

        /// <summary>
        /// This is the only section with an initializer, so it stays non-null when the key is
        /// missing. With default settings Newtonsoft populates this existing instance in place
        /// rather than creating a new one. An explicit JSON null still replaces it with null.
        /// </summary>
        [JsonProperty("ingressConfig")]
        public IngressConfig IngressConfig { get; set; } = new IngressConfig();
    }

    /// <summary>
    /// With no initializer, the flag is false whenever the JSON omits the key.
    /// </summary>
    public class BombPotAnimationConfig
    {
        [JsonProperty("isFeatureEnabled")]
        public bool IsFeatureEnabled { get; set; }
    }

    /// <summary>
    /// Gets InfoPopupMaxCounter from InfoPopupConfig, so a missing "infoPopupMaxCounter" key leaves
    /// it at 2. The two offsets below default to -24 and -32 when their keys are absent.
    /// </summary>
    public class MinVpipConfig : InfoPopupConfig
    {
        /// <summary>
        /// The attribute string is matched character for character against the JSON, and its
        /// spelling differs from the property name.
        /// </summary>
        [JsonProperty("xposPl06")]
        public float XPosPlo6 { get; set; } = -24f;

        [JsonProperty("yposAll")]
        public float YPosAll { get; set; } = -32f;
    }

    public class ElectronImageDownloadConfig
    {
        [JsonProperty("isFeatureEnabled")]
        public bool IsFeatureEnabled { get; set; }
    }

    public class DynamicRakeConfig
    {
        [JsonProperty("tableSpecIconUrl")]
        public string TableSpecIconUrl { get; set; }

        [JsonProperty("isEnabledInTableSpecs")]
        public bool IsEnabledInTableSpecs { get; set; }
    }

    /// <summary>
    /// The flag is read from "isBigAnteBBRatioThresholdEnabled", which is longer than the property
    /// name suggests.
    /// </summary>
    public class AnteConfig
    {
        [JsonProperty("isBigAnteBBRatioThresholdEnabled")]
        public bool IsBigAnteEnabled { get; set; }

        /// <summary>
        /// Stays at 0.2 unless the JSON supplies a value.
        /// </summary>
        [JsonProperty("bigAnteBBRatioThreshold")]
        public double BigAnteBbRatioThreshold { get; set; } = 0.2;
    }

    public class MiniLobbyThemeConfig
    {
        [JsonProperty("isFeatureEnabled")]
        public bool IsFeatureEnabled { get; set; }
    }

    /// <summary>
    /// Uses the same key and default as InfoPopupConfig but does not derive from it. A change to
    /// that base class will not reach this type.
    /// </summary>
    public class FastTrackConfig
    {
        [JsonProperty("infoPopupMaxCounter")]
        public int InfoPopupMaxCounter { get; set; } = 2;
    }

    /// <summary>
    /// Base for popup sections that share the "infoPopupMaxCounter" key. A derived class, such as
    /// MinVpipConfig, inherits both the key binding and the default of 2.
    /// </summary>
    public class InfoPopupConfig
    {
        [JsonProperty("infoPopupMaxCounter")]
        public int InfoPopupMaxCounter { get; set; } = 2;
    }

    public class ScrollWheelBetSizeConfig
    {
        [JsonProperty("isFeatureEnabled")]
        public bool IsFeatureEnabled { get; set; }
    }

    /// <summary>
    /// Unlike FastTrackConfig and InfoPopupConfig, this counter has no initializer. A missing key
    /// gives 0 here, not 2.
    /// </summary>
    public class KPokerConfig
    {
        [JsonProperty("infoPopupMaxCounter")]
        public int InfoPopupMaxCounter { set; get; }
    }

    public class HudStatsConfig
    {
        [JsonProperty("newHudStatsWindowEnabled")]
        public bool NewHudStatsWindowEnabled { get; private set; }

        /// <summary>
        /// Defaults to true, so practice-game stats stay allowed unless the JSON sends false. Both
        /// setters are private and are assigned only through deserialization.
        /// </summary>
        [JsonProperty("canOpenStatsForPracticeGame")]
        public bool CanOpenStatsForPracticeGame { get; private set; } = true;
    }

    public class CGWCConfig
    {
        [JsonProperty("tableLeaderboardBanner")]
        public string tableLeaderboardBanner { get; set; }

        /// <summary>
        /// Bound to "responseTime" even though the property is named ApiResponseTime. It is 0 when
        /// absent.
        /// </summary>
        [JsonProperty("responseTime")]
        public int ApiResponseTime { get; set; }
    }

    public class SpecialPlayerTagConfig
    {
        [JsonProperty("isSpecialPlayerTagEnabled")]
        public bool isEnabled { get; private set; }

        [JsonProperty("handCount")]
        public int HandCount { get; private set; } = 20;

        /// <summary>
        /// A shared, read-only instance with the same values as the initializers, for use when no
        /// section is available. The object initializer compiles only because it sits inside the
        /// class that owns the private setters. Every caller gets the same object.
        /// </summary>
        public static SpecialPlayerTagConfig Default { get; } = new()
        {
            isEnabled = false,
            HandCount = 20
        };
    }

    /// <summary>
    /// Four independent flags bound one-to-one to their keys. Each is false when absent.
    /// </summary>
    public class BetPotRaiseConfig
    {
        [JsonProperty("useServerBetOptionsCash")]
        public bool useServerBetOptionsCash { get; set; }

        [JsonProperty("useServerBetOptionsCashV2")]
        public bool useServerBetOptionsCashV2 { get; set; }

        [JsonProperty("useServerBetOptionsTournament")]
        public bool useServerBetOptionsTournament { get; set; }

        [JsonProperty("useServerBetOptionsTournamentV2")]
        public bool useServerBetOptionsTournamentV2 { get; set; }
    }

    /// <summary>
    /// Public fields without attributes are bound by their field names. Both default to true, so a
    /// missing key keeps the feature on.
    /// </summary>
    public class CashierConfig
    {
        public bool isAddCashEnabled = true;
        public bool isWithdrawEnabled = true;
    }

    public class RedirectionConfig
    {
        /// <summary>
        /// The same field-name binding applies here. All three default to true, so only an explicit
        /// false in the JSON turns one off.
        /// </summary>
        public bool isMoreStatsRedirection = true;
        public bool isPokerShotsRedirection = true;
        public bool isCareerTabRedirection = true;
    }

    public class ResponsibleGamingConfig
    {
        [JsonProperty("pokerBreakConfig")]
        public PokerBreakConfig PokerBreakConfig { get; set; }
    }

    public class PokerBreakConfig
    {
        [JsonProperty("isPokerBreakToastEnabledInFT")]
        public bool IsPokerBreakToastEnabledInFt { get; set; }

        /// <summary>
        /// An int with no initializer, so it is 0 when the key is missing, whether or not the limit
        /// flag below is set.
        /// </summary>
        [JsonProperty("maxPokerBreakRevertAllowed")]
        public int MaxPokerBreakRevertAllowed { get; set; }

        [JsonProperty("isPokerBreakRevertLimitEnabled")]
        public bool IsPokerBreakRevertLimitEnabled { get; set; }
    }

    public class MyTicketsConfig
    {
        [JsonProperty("isFeatureEnabled")]
        public bool IsFeatureEnabled { get; set; }

        [JsonProperty("showBackendMessage")]
        public bool ShowBackendMessage { get; set; }

        [JsonProperty("tableNudgeMessage")]
        public string TableNudgeMessage { get; set; }
    }

    public class EmojisConfig
    {
        /// <summary>
        /// Categories keep their JSON order. Each category and each emoji carries its own isActive
        /// flag, and the data model does not combine the two.
        /// </summary>
        [JsonProperty("emojiAssets")]
        public List<EmojiCategoryConfig> EmojiAssets { get; set; }
    }

    public class EmojiCategoryConfig
    {
        [JsonProperty("category")]
        public string Category { get; set; }

        [JsonProperty("isActive")]
        public bool IsActive { get; set; }

        [JsonProperty("emojis")]
        public List<EmojiAssetInfo> Emojis { get; set; }
    }

    public class EmojiAssetInfo
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("isActive")]
        public bool IsActive { get; set; }
    }

    public class ThrowablesConfig
    {
        /// <summary>
        /// The flat list and the categorised V2 list come from separate keys and share
        /// ThrowableAssetInfo. Either list, both, or neither may be present.
        /// </summary>
        [JsonProperty("throwableAssets")]
        public List<ThrowableAssetInfo> ThrowableAssets { get; set; }

        [JsonProperty("throwableAssetsV2")]
        public List<ThrowableCategoryConfig> ThrowableAssetsV2 { get; set; }
    }

    public class ThrowableCategoryConfig
    {
        [JsonProperty("category")]
        public string Category { get; set; }

        [JsonProperty("isActive")]
        public bool IsActive { get; set; }

        [JsonProperty("throwables")]
        public List<ThrowableAssetInfo> Throwables { get; set; }
    }

    public class ThrowableAssetInfo
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("isActive")]
        public bool IsActive { get; set; }
    }

    public class RitBottomSheetInfoConfig
    {
        [JsonProperty("headerText")]
        public string HeaderText { get; set; }

        [JsonProperty("titleText")]
        public string TitleText { get; set; }

        [JsonProperty("bottomSheetInfoDataList")]
        public List<BottomSheetInfoData> BottomSheetInfoDataList { get; set; }

        [JsonProperty("footerText")]
        public string FooterText { get; set; }

        [JsonProperty("buttonText")]
        public string ButtonText { get; set; }
    }

    /// <summary>
    /// Public fields carry JsonProperty here, and Newtonsoft binds attributed fields the same way
    /// as properties.
    /// </summary>
    public class BottomSheetInfoData
    {
        [JsonProperty("titleText")]
        public string TitleText;

        [JsonProperty("descriptionText")]
        public string DescriptionText;
    }

    public class TournamentConfig
    {
        [JsonProperty("wptIdentifier")]
        public string wptIdentifier { get; set; }

        [JsonProperty("wptTrophyIdentifiers")]
        public List<string> wptTrophyIdentifiers { get; set; }

        [JsonProperty("willPausePlaceholderLabel")]
        public string willPausePlaceholderLabel { get; set; }

        [JsonProperty("willResumePlaceholderLabel")]
        public string willResumePlaceholderLabel { get; set; }

        [JsonProperty("showPauseTourneyInListing")]
        public bool showPauseTourneyInListing { get; set; }

        [JsonProperty("showPauseDataFromConfig")]
        public bool showPauseDataFromConfig { get; set; }

        [JsonProperty("tournamentDataForPause")]
        public List<TournamentPauseData> tournamentDataForPause { get; set; }

        /// <summary>
        /// Each JSON object property name becomes a dictionary key. Each value is an object with a
        /// "message" field.
        /// </summary>
        [JsonProperty("tournamentLobbyDynamicMessage")]
        public Dictionary<string, TournamentLobbyDynamicMessage> tournamentLobbyDynamicMessage { get; set; }

        [JsonProperty("ftBreak")]
        public FTBreak ftBreak { get; set; }

        [JsonProperty("ftRollback")]
        public FTRollback ftRollback { get; set; }

        [JsonProperty("itmLottie")]
        public ItmLottie itmLottie { get; set; }

        [JsonProperty("bubbleLottie")]
        public BubbleLottie bubbleLottie { get; set; }

        [JsonProperty("ftExperience")]
        public FTExperience ftExperience { get; set; }

        /// <summary>
        /// It is 0 when the key is omitted, because the float has no initializer.
        /// </summary>
        [JsonProperty("tmtDetailedInfoHoverDelay")]
        public float tmtDetailedInfoHoverDelay { get; set; }
    }

    public class TournamentPauseData
    {
        [JsonProperty("tournamentName")]
        public string tournamentName { get; set; }

        [JsonProperty("tournamentMsg")]
        public string tournamentMsg { get; set; }
    }

    public class TournamentLobbyDynamicMessage
    {
        [JsonProperty("message")]
        public string message { get; set; }
    }

    public class FTBreak
    {
        [JsonProperty("featureEnabled")]
        public bool featureEnabled { get; set; }

        /// <summary>
        /// Nullable so that readers can tell an absent or null key, which gives null, from an
        /// explicit false.
        /// </summary>
        [JsonProperty("lottieEnabled")]
        public bool? lottieEnabled { get; set; }
    }

    public class FTRollback
    {
        [JsonProperty("featureEnabled")]
        public bool featureEnabled { get; set; }

        [JsonProperty("infoIconContent")]
        public string infoIconContent { get; set; }
    }

    public class ItmLottie
    {
        [JsonProperty("featureEnabled")]
        public bool featureEnabled { get; set; }
    }

    public class BubbleLottie
    {
        [JsonProperty("featureEnabled")]
        public bool featureEnabled { get; set; }
    }

    public class FTExperience
    {
        [JsonProperty("showPlayerLeftBadge")]
        public bool showPlayerLeftBadge { get; set; }

        [JsonProperty("showPlayerEliminationLottie")]
        public bool showPlayerEliminationLottie { get; set; }
    }

    public class NewCashFeaturesConfig
    {
        [JsonProperty("showNewFeatureIndicator")]
        public bool ShowNewFeatureIndicator { get; set; }

        [JsonProperty("newCashFeatureFlag")]
        public bool NewCashFeatureFlag { get; set; }
    }

    public class DealerChatConfig
    {
        /// <summary>
        /// The JSON key "showIngress" fills the field featureFlag. The two fields below have no
        /// attribute and are bound by their own names.
        /// </summary>
        [JsonProperty("showIngress")]
        public bool featureFlag;

        public bool showInTournamentTable;
        public bool showNudges;
    }


    public class BombThePotConfig
    {
        /// <summary>
        /// Only public fields are used here, without attributes, so each JSON key must match a
        /// field name, with case-insensitive fallback.
        /// </summary>
        public bool useNewAnimation;
        public int rulesModalMaxOpenCount;
        public RulesModalData rulesModalData;

        public class RulesModalData
        {
            public string title;
            public string primaryButtonText;
            public string footerDescription;
            /// <summary>
            /// Typed as object, so Newtonsoft stores a JSON object or array as a JToken and a
            /// primitive as its plain value. Readers must inspect the runtime type before using it.
            /// </summary>
            public object bodyContent;
        }
    }

    public class AllinOrFoldGameConfig
    {
        [JsonProperty("allinOrFoldGameEnabled")]
        public bool AllinOrFoldGameEnabled { get; set; }

        [JsonProperty("maxInfoPopUpCount")]
        public int MaxInfoPopUpCount { get; set; }

        [JsonProperty("tagsEnabled")]
        public bool TagsEnabled { get; set; }

        /// <summary>
        /// Each entry pairs a gameId and a bigBlind with image data. Nothing here enforces
        /// uniqueness of that pair.
        /// </summary>
        [JsonProperty("tagInfo")]
        public List<TagInfo> TagInfo { get; set; }
    }

    public class BadBeatCounterConfig
    {
        [JsonProperty("showBBCWindowIconOnLobby")]
        public bool ShowBBCWindowIconOnLobby { get; set; }

        [JsonProperty("bbcFAQs")]
        public List<BadBeatFAQ> BbcFaqs { get; set; }
    }

    public class BadBeatFAQ
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// The description is a list of strings rather than one string, so a single FAQ entry can
        /// hold several lines or paragraphs.
        /// </summary>
        [JsonProperty("description")]
        public List<string> Description { get; set; }

        [JsonProperty("show")]
        public bool Show { get; set; }
    }

    public class TagInfo
    {
        [JsonProperty("gameId")]
        public int GameId { get; set; }

        [JsonProperty("bigBlind")]
        public int BigBlind { get; set; }

        [JsonProperty("imageUrl")]
        public string ImageUrl { get; set; }

        [JsonProperty("imageWidth")]
        public int ImageWidth { get; set; }

        [JsonProperty("imageHeight")]
        public int ImageHeight { get; set; }
    }

    /// <summary>
    /// Pairs a gameId and a bigBlind with an integer buy-in percent, for example gameId 1, bigBlind
    /// 20 and buyInPercent 50. Duplicate pairs are all kept in the list.
    /// </summary>
    public class BuyInInfo
    {
        [JsonProperty("gameId")]
        public int GameId { get; set; }

        [JsonProperty("bigBlind")]
        public int BigBlind { get; set; }

        [JsonProperty("buyInPercent")]
        public int BuyInPercent { get; set; }
    }
}
