/*
 * Holds shared UI colour values and manages the player's table settings: a JSON payload is parsed
 * into TableSettings, and each section is applied by a handler that stores it and notifies
 * listeners. InitDefaultTableSettings reads the bundled default settings and remembers a
 * completion callback, while OnTableSettingsRecv turns every non-null section into a deferred step
 * on operationStack. The steps run one at a time: each handler ends by calling FinishedOperation,
 * which pops and runs the next step, and when the stack is empty the remembered callback fires
 * once. Listeners subscribe to the On...Update hooks and read the stored settings through
 * CurrentTableSettings.
 */
using UnityEngine;
using static TableSettingsComponent;
using System;
using System.Collections.Generic;

/// <summary>
/// Mixes const strings, static fields and instance fields; the static Color and string fields are
/// not readonly, so any code can reassign them and every later reader sees the change.
/// </summary>
public class ColorConstants
{
    /// <summary>
    /// It can name NOTE_OUTLINE_COLOR_DEFAULT before that is declared because a const is a
    /// compile-time value; the array reference is readonly, but its elements can still be replaced.
    /// </summary>
    public static readonly string[] NOTE_COLORS_DEFAULT =
    { NOTE_OUTLINE_COLOR_DEFAULT, "#000000", "#FFFFFF", "#707070" }; 
    public const string NOTE_OUTLINE_COLOR_DEFAULT = "#393939"; 
    public const string NOTE_ICON_COLOR_DEFAULT = "#80828A"; 
    
    /// <summary>
    /// Channels are written in 0..255 and divided by 255f because Color takes floats in 0..1, e.g.
    /// 175 / 255f is about 0.686.
    /// </summary>
    public static Color WinningPercentageBlockRedColor = new Color(175 / 255f, 51 / 255f, 14 / 255f);
    public static Color WinningPercentBlockGreenColor = new Color(2 / 255f, 125 / 255f, 78 / 255f);
    /// <summary>
    /// This and ZeroAlphaWhiteColor both have alpha 0 and so draw nothing; they differ only in RGB,
    /// which matters when a tween or lerp moves toward them.
    /// </summary>
    public static Color TransparentColor = new Color(0 / 255f, 0 / 255f, 0 / 255f, 0 / 255f);
    public static Color CardsOutsBackgroundColor = new Color(0.06f, 0.23f, 0.39f, 1f);
    public static Color ZeroAlphaWhiteColor = new Color(1, 1, 1, 0); 
    /// <summary>
    /// Values are given as 0..255 bytes through Color32; they are instance fields,
    /// so each ColorConstants object has its own copy.
    /// </summary>
    public UnityEngine.Color VPIP_COLOR = new UnityEngine.Color32(44, 186, 149, 255);
    public UnityEngine.Color PFR_COLOR = new UnityEngine.Color32(242, 64, 76, 255);
    public UnityEngine.Color THREE_BET_COLOR = new UnityEngine.Color32(51, 174, 255, 255);
    public UnityEngine.Color CBET_COLOR = new UnityEngine.Color32(244, 140, 62, 255);
    
    /// <summary>
    /// Rich-text opening tags, not bare hex codes: text after one is coloured until a closing color
    /// tag.
    /// </summary>
    public const string WINNINGS_COLOR_RED = "<color=#DD5E4D>";
    public const string WINNINGS_COLOR_GREEN = "<color=#30A828>";

    public static string yellow = "#FFC533"; 
    public static string red = "#F2404C";
    public static string green = "#2CBA95";
    public static string white = "#FFFFFF";
    public static string NoPlayerNoteColor = "#707070";
    public static string timerGlowEdgeWarningColor { get { return "#FF9295"; } }
    public const string TEXT_HIGHLIGHT_PRIMARY_COLOR = "#FFC533";
}


/// <summary>
/// gets the TableSettings from resources
/// We give callbacks to update specific module when their corresponding setting changes
/// As gor the game Settings it is used throughout the code, while initializing the Table ui so we do not require any callbacks
/// </summary>
public static class TableSettingsComponent
{
    /// <summary>
    /// Holds the first payload OnTableSettingsRecv accepts; later payloads update it section by
    /// section through the handlers. It stays null until then, so CurrentTableSettings is null
    /// before any settings arrive.
    /// </summary>
    private static TableSettings tableSettings;
    public static TableSettings CurrentTableSettings { get { return tableSettings; } }
    #region TableSettingsEvents
    /// <summary>
    /// Each hook is called with the section after it has been stored; the betting hooks get the
    /// merged stored object, not the incoming one.
    /// </summary>
    public static Action<AvatarSettingsData> OnPlayerAvatarUpdate;
    public static Action<GameSettingsData> OnGameSettingsUpdate;
    public static Action<BuyInPreferenceData> OnBuyInPreferenceUpdate;
    public static Action<BettingOptionsData> OnBettingOptionsUpdate;
    public static Action<TournamentBettingOptions> OnTourneyBettingOptionsUpdate;
    #endregion

    /// <summary>
    /// Filled by Newtonsoft.Json from the msg entry, matching JSON names to these fields; any
    /// section absent from the JSON stays null.
    /// </summary>
    public class TableSettings
    {
        public ThemeSettingsData theme;
        public AvatarSettingsData avatar;
        public GameSettingsData game;
        public BuyInPreferenceData buyIn;
        public BettingOptionsData bettingOptions;
        public TournamentBettingOptions tournamentBettingOptions;
        public SoundSettingsData sound;
        /// <summary>
        /// Exact, case-sensitive match; with no betting options or no betSize it returns false,
        /// since Equals(null) is false.
        /// </summary>
        public bool IsSmallBlindBetSize()
        {
            return "Small Blind".Equals(bettingOptions?.betSize);
        }
    }

    public class ThemeSettingsData
    {
        public string tableTheme;
        public string cardBack;
        public string cardDeck;
        public int tableChipsId;
    }

    public class AvatarSettingsData
    {
        public int avatarID;
    }

    public class GameSettingsData
    {
        public bool performanceMode;
        public bool showHandsStrength;
        public bool autoMuck;
        public bool showStackInBBCashGames;
        public bool showStackInBBTournaments;
        public bool showFoldedCardsForSelf;
        public bool shouldHighlightWindowAnimation;
        public bool shouldRunItMultipleTimes;
        public bool disableThrowablesOnOthers;
        public bool disableThrowablesOnMe;
        public bool disableThrowables;
        public bool showThrowablesOnHover;
        public bool shouldFocusWindowOnTurn;
        public bool scrollUpIncrease;
        public bool holeCardSqueeze;
        public bool bombPotAnimation;
    }

    public class BuyInPreferenceData
    {
        public bool isAutoTopupAllowed;
        public bool isdefaultBuyinAllowed;
        public int buyInPercentage;
        public int autoTopMinPercentage;
        public int autoTopMaxPercentage;
    }
    
    public class BettingOptionsData
    {
        public BetSizeData[] openingBetSize;
        public BetSizeData[] normalBetSize;
        public string betSize;
    }

    public class BetSizeData
    {
        public string label;
        public string value;
    }
    
    public class TournamentBettingOptions
    {
        public BetSizeData[] openingBetSize;
        public BetSizeData[] normalBetSize;
        public string betSize;
    }

    public class SoundSettingsData
    {
        public int volumeLevel;
        public bool allSounds;
        public bool betRaise;
        public bool fold;
        public bool check;
        public bool betSlider;
        public bool cardsDealing;
        public bool communityCards;
        public bool flipCards;
        public bool winnings;
        public bool backgroundMusic;
        public bool onlyInHand;
        public bool turn;
        public bool dealerVoice;
        public bool splashDrop;
        public bool bombThePotDrop;
        public bool allInShowdown;
        public bool extraTimeActivation;
        public bool emoji;
        public bool blindsUp;
        public bool drawingDead;
    }
    
    /// <summary>
    /// Set by InitDefaultTableSettings and cleared once invoked, so it fires at most once per init
    /// call. If settings already exist and no scene reload is under way, it stays stored and fires
    /// the next time a payload's chain of steps drains.
    /// </summary>
    private static Action defaultTableSettingsLoadedCallback;
    
    public static void InitDefaultTableSettings(Action callback)
    {
        defaultTableSettingsLoadedCallback = callback;

        ResourceLoader.LoadText(AppConstants.defaultTableSettingsDir ?? "", (textFile) =>
        {
            // No text: it returns without parsing, and the stored callback is not invoked here.
            if (textFile == null) return;
            // Settings that already exist, for example kept in this static class across a scene
            // reload, are not overwritten by the defaults; only during a reload is the callback
            // released straight away.
            if (CurrentTableSettings != null)
            {
                if (_PROJECT_NEW.Prefabs.Components.TableEventHandler.GameState.isSceneReloading)
                {
                    InvokeDefaultSettingCallBack();
                }
                
                return;
            }
    
            OnTableSettingsRecv(Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(textFile.ToString()));
        });
    }
    public static void Reset()
    {
        //We have to apply default settings in the scene so we do not reset every time
    }

    /// <summary>
    /// Pending steps, run last in, first out. For a payload with every section, HandleThemeUpdate
    /// pushes its four theme loads first and sound is pushed last, so the run order is sound,
    /// tournament betting, betting, buy-in, game, avatar, then chips, card front, card back and
    /// table theme.
    /// </summary>
    private static Stack<Action> operationStack = new Stack<Action>();
    
    /// <summary>
    /// Runs exactly one step; the chain continues only because each step calls FinishedOperation
    /// when it is done, so a step that never reports completion holds back the remaining steps and
    /// the callback.
    /// </summary>
    private static void HandleOperationStack()
    {
        if (operationStack.Count > 0)
        {
            operationStack.Pop()?.Invoke();
        }
        else
        {
            operationStack.Clear();
            InvokeDefaultSettingCallBack();       
        }
    }

    private static void InvokeDefaultSettingCallBack()
    {
        if (defaultTableSettingsLoadedCallback != null)
        {
            defaultTableSettingsLoadedCallback?.Invoke();
            defaultTableSettingsLoadedCallback = null;
        }
    }
    
    /// <summary>
    /// Shared completion point for every step, including theme loads that report back through their
    /// callbacks, so the next step starts only after the previous one has finished.
    /// </summary>
    private static void FinishedOperation(string operationName)
    {
        HandleOperationStack();
    }

    /// <summary>
    /// Expects a message dictionary whose msg entry holds the settings. msgValue is turned into
    /// text with string.Format and parsed again, so a parsed JSON object becomes its JSON text; a
    /// missing key formats to empty text, which deserializes to null and ends the call.
    /// </summary>
    public static void OnTableSettingsRecv(Dictionary<string, object> data) 
    {
        data.TryGetValue("msg", out var msgValue);
        TableSettings tableSettingData = Newtonsoft.Json.JsonConvert.DeserializeObject<TableSettings>(string.Format("{0}", msgValue));
        if (tableSettingData == null) return;
        //This would be invoked onRecv so do not return
        if (tableSettings == null)
        {
            // The first payload is kept whole, so on that call each handler stores a section back
            // into the object it came from; later payloads are applied one section at a time.
            tableSettings = tableSettingData;
        }
        if (tableSettingData.theme != null)
        {
            // Theme is not deferred as a whole: its four loads are pushed now, beneath the
            // sections pushed after them, so they run last.
            HandleThemeUpdate(tableSettingData.theme);
        }
        if (tableSettingData.avatar != null)
        {
            operationStack.Push(() => HandleAvatarUpdate(tableSettingData.avatar));
        }

        if (tableSettingData.game != null)
        {
            operationStack.Push(() => HandleGameSettingsUpdate(tableSettingData.game));
        }

        if (tableSettingData.buyIn != null)
        {
            operationStack.Push(() => HandleBuyInPreferencesUpdate(tableSettingData.buyIn));
        }

        if (tableSettingData.bettingOptions != null)
        {
            operationStack.Push(() => HandleBettingOptionsUpdate(tableSettingData.bettingOptions));
        }

        if (tableSettingData.tournamentBettingOptions != null)
        {
            operationStack.Push(() => HandleTourneyBettingOptionsUpdate(tableSettingData.tournamentBettingOptions));
        }

        if (tableSettingData.sound != null)
        {
            operationStack.Push(() => HandleSoundSettingsUpdate(tableSettingData.sound));
        }

        // Starts the chain; if no section was pushed the stack is empty and the default-settings
        // callback fires at once.
        HandleOperationStack();
    }
    
    private static void HandleThemeUpdate(ThemeSettingsData themeData)
    {
        if (themeData == null) return;
        tableSettings.theme = themeData;
        // LoadTableTheme takes no theme argument and runs after tableSettings.theme has been set
        // above; each load reports completion through FinishedOperation.
        operationStack.Push(()=> ThemeComponent.LoadTableTheme(() => FinishedOperation("LoadTableTheme")));
        operationStack.Push(()=> ThemeComponent.LoadCardBackTheme(themeData.cardBack, () => FinishedOperation("LoadCardBackTheme")));
        operationStack.Push(()=> ThemeComponent.LoadCardFrontTheme(themeData.cardDeck, () => FinishedOperation("LoadCardFrontTheme")));
        operationStack.Push(()=>ThemeComponent.UpdateCurrentChipsTheme(themeData.tableChipsId, () => FinishedOperation("UpdateCurrentChipsTheme")));
    }

    private static void HandleAvatarUpdate(AvatarSettingsData avatarData)
    {
        if (avatarData == null) return;
        tableSettings.avatar = avatarData;
        OnPlayerAvatarUpdate?.Invoke(avatarData);
        FinishedOperation("Avatar Updated");
    }

    private static void HandleGameSettingsUpdate(GameSettingsData gameSettings)
    {
        if (gameSettings == null) return;
        tableSettings.game = gameSettings;
        OnGameSettingsUpdate?.Invoke(gameSettings);
        FinishedOperation("Game Settings Updated");
    }

    private static void HandleBuyInPreferencesUpdate(BuyInPreferenceData buyInPreference)
    {
        if (buyInPreference == null) return;
        
        tableSettings.buyIn = buyInPreference;
        OnBuyInPreferenceUpdate?.Invoke(buyInPreference);
        FinishedOperation("BuyInPrefrences Updated");
    }

    private static void HandleBettingOptionsUpdate(BettingOptionsData bettingOptions)
    {
        if (bettingOptions == null) return;

        // Merges rather than replaces: a null or empty array keeps the stored sizes, e.g. an
        // update carrying only betSize changes that value and leaves both size lists; betSize is
        // always overwritten, even with null.
        tableSettings.bettingOptions ??= new BettingOptionsData();
        if (bettingOptions.openingBetSize != null && bettingOptions.openingBetSize.Length > 0)
            tableSettings.bettingOptions.openingBetSize = bettingOptions.openingBetSize;

        if (bettingOptions.normalBetSize != null && bettingOptions.normalBetSize.Length > 0)
            tableSettings.bettingOptions.normalBetSize = bettingOptions.normalBetSize;

        tableSettings.bettingOptions.betSize = bettingOptions.betSize;
        OnBettingOptionsUpdate?.Invoke(tableSettings.bettingOptions);
        FinishedOperation("Bet Options Updated");
    }
    
    private static void HandleTourneyBettingOptionsUpdate (TournamentBettingOptions bettingOptions)
    {
        if (bettingOptions == null) return;

        tableSettings.tournamentBettingOptions ??= new TournamentBettingOptions();
        // Same merge rule as the cash-game options, written as property patterns: { Length: > 0 }
        // is false for both null and empty arrays.
        if (bettingOptions.openingBetSize is { Length: > 0 })
            tableSettings.tournamentBettingOptions.openingBetSize = bettingOptions.openingBetSize;

        if (bettingOptions.normalBetSize is { Length: > 0 })
            tableSettings.tournamentBettingOptions.normalBetSize = bettingOptions.normalBetSize;

        tableSettings.tournamentBettingOptions.betSize = bettingOptions.betSize;
        OnTourneyBettingOptionsUpdate?.Invoke(tableSettings.tournamentBettingOptions);
        FinishedOperation("Tourney Bet Options Updated");
    }

    private static void HandleSoundSettingsUpdate(SoundSettingsData soundSettings)
    {
        if (soundSettings == null) return;
        tableSettings.sound = soundSettings;
        SoundComponent soundComponent = _PROJECT_NEW.Scripts.Composition.Scoped.Get<SoundComponent>();
        soundComponent.SetAudioVolumeLevel(soundSettings.volumeLevel);
       
        // Each flag means enabled, so it is negated to get the mute state; several types share one
        // flag, e.g. winnings drives the self, opponent and AOF winner sounds.
        soundComponent.ToggleMuteSoundType(SoundType.PlayerBetSound, !soundSettings.betRaise);
        soundComponent.ToggleMuteSoundType(SoundType.PlayerAllInSound, !soundSettings.dealerVoice); // mapping dealer voice sound to all sounds on dealer
        soundComponent.ToggleMuteSoundType(SoundType.PlayerCheckSound, !soundSettings.check);
        soundComponent.ToggleMuteSoundType(SoundType.PlayerFoldSound, !soundSettings.fold);
        soundComponent.ToggleMuteSoundType(SoundType.PlayerFoldDealerSound, !soundSettings.dealerVoice);
        soundComponent.ToggleMuteSoundType(SoundType.CardDealSound, !soundSettings.cardsDealing);
        soundComponent.ToggleMuteSoundType(SoundType.CardDealRiverSound, !soundSettings.communityCards);
        soundComponent.ToggleMuteSoundType(SoundType.CardDealTurnSound, !soundSettings.communityCards);
        soundComponent.ToggleMuteSoundType(SoundType.CardDealFlipSound, !soundSettings.flipCards);
        soundComponent.ToggleMuteSoundType(SoundType.WinnerSelfSound, !soundSettings.winnings);
        soundComponent.ToggleMuteSoundType(SoundType.WinnerOpponentSound, !soundSettings.winnings);
        soundComponent.ToggleMuteSoundType(SoundType.WinnerAOFSound, !soundSettings.winnings);
        soundComponent.ToggleMuteSoundType(SoundType.PlayerTurnActSound, !soundSettings.turn);
        soundComponent.ToggleMuteSoundType(SoundType.BetRaiseSlider, !soundSettings.betSlider);
        soundComponent.ToggleMuteSoundType(SoundType.PlayerTurnExtraTimeSound, !soundSettings.turn);
        soundComponent.ToggleMuteSoundType(SoundType.BlindsUp, !soundSettings.blindsUp);
        soundComponent.ToggleMuteSoundType(SoundType.BombThePotSound, !soundSettings.bombThePotDrop);
        soundComponent.ToggleMuteSoundType(SoundType.NormalSplashThePotSound , !soundSettings.splashDrop);
        soundComponent.ToggleMuteSoundType(SoundType.MegaSplashThePotSound, !soundSettings.splashDrop);
        soundComponent.ToggleMuteSoundType(SoundType.PlayerExtraTimerThrowSound, !soundSettings.extraTimeActivation);
        soundComponent.ToggleMuteSoundType(SoundType.PlayerTurnExtraTimeSound, !soundSettings.extraTimeActivation);
        soundComponent.ToggleMuteSoundType(SoundType.Equity, !soundSettings.allInShowdown);
        soundComponent.ToggleMuteSoundType(SoundType.CardOutsDead, !soundSettings.drawingDead);
        
        soundComponent.ToggleGlobalMute(!soundSettings.allSounds); // include all in mute instead of in the beginning of enable/disable
        FinishedOperation("Sound Settings Updated");
    }

    /// <summary>
    /// Requests the opposite of the current BB-stack flag for the active game type, e.g.
    /// showStackInBBCashGames true at a cash table sends false. tableSettings itself is not changed
    /// here, and CurrentTableSettings with its game section must already be set.
    /// </summary>
    public static void ToggleStackConversion()
    {
        bool isStackInBB = TableDataManager.IsTourney
            ? CurrentTableSettings.game.showStackInBBTournaments
            : CurrentTableSettings.game.showStackInBBCashGames;

        _PROJECT_NEW.Scripts.LobbyUtils.LobbyActionManager.UpdateTableSettings(
            new _PROJECT_NEW.Scripts.LobbyUtils.Models.TableSettingsUpdateParams(
            TableDataManager.IsTourney,
            !isStackInBB));
    }
}
