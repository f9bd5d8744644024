/*
 * Turns server table events into updates of the poker table scene. HandleEvent receives each event
 * through IUiEventHandler. Until GameState.TableInitialised is true, events outside a short
 * allow-list are held in _eventQueue, and the rest go to ProcessEvent, which dispatches by event
 * name to scoped table components. TableInit applies a full InitBean snapshot, marks the table
 * initialised and then drains the queue. Hand ids from init, reset and queued events decide when
 * the queue is dropped and when a synthetic reset is applied, while loader-error and ping codes
 * drive scene reloads or new init requests through TableInitHandler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElveFen.Contracts;
using ElveFen.DependencyInjection;
using ElveFen.Localisation;
using ElveFen.Overlays;
using Newtonsoft.Json;
using PBClient;
using NorneVel.TableEvents.Model;
using NorneVel.TableEvents.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using NorneVel.TableEvents.Enums;
using VGExtension;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.LobbyUtils.Params;
using _PROJECT_NEW.Scripts.TableEventHandlers;
using _PROJECT_NEW.Scripts.BridgeUtils;
using _PROJECT_NEW.Scripts.UnityUtils;
using _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels;
using _PROJECT_NEW.Overlays;
using _PROJECT_NEW.Managers;
using TournamentComponents;
using _PROJECT_NEW.Components.Player_Component;
using NorneVel.TourneyLobbyEvents.Model;
using _PROJECT_NEW.Scripts.State;
using _PROJECT_NEW.Scripts.MemoryOptimization;
using _PROJECT_NEW.Scripts.SkillScoreStats;

/// <summary>
/// Each table scene has one instance, and the client delivers events to whichever instance is held
/// in _registeredHandler. The per-instance flags below let TableInit and OnDestroy tell this
/// instance apart from a handler belonging to another scene instance, while GameState and the
/// static ping flag are shared between them.
/// </summary>
public class EventResponseHandler : GenericMonoSingleton<EventResponseHandler>, IUiEventHandler
{
    // The argument names are similar to the names in the JSON data sent from the server. Any change to any of
    // the variable names, property names or JSON property names should be in sync with the those in the server.

    private readonly string[] _eventsAllowedBeforeInit =
    {
        "table_loader_error", "table-init", "auto-quit-table",
        "server-lag-value", "table-tourney-room-properties",
    };

    /// <summary>
    /// Hand id of the most recently queued pre-init event. IsValidInitData compares it with the
    /// init's hand id, and HandleEvent compares it with each new queued event. It can become null
    /// when an event's Data is not a BaseBean, and an empty or null value skips the comparison in
    /// HandleEvent and parses as 0 in IsValidInitData.
    /// </summary>
    private string latestEventGameHandId = "";
    /// <summary>
    /// Hand id of the last ResetTable call, including synthetic resets built from gameHandIdInInit.
    /// While it is empty and an init has run, HandleEvent and ReconcileUIState may inject a
    /// synthetic reset, and once it holds any value that reconciliation stops for the life of this
    /// instance.
    /// </summary>
    private string gameHandIdInResetEvent = "";
    /// <summary>
    /// Hand id of the last successful TableInit. It is set just before ProcessQueuedEvents, so the
    /// reconciliation step there can build a synthetic ResetBean carrying this id.
    /// </summary>
    private string gameHandIdInInit = "";
    /// <summary>
    /// Counts init re-requests made because the InitBean arrived without roomProperties. With the
    /// limit of 2, the first two such inits re-request, and the third shows the table-closed popup
    /// instead. A later init that has roomProperties sets it back to 0.
    /// </summary>
    private int _roomPropertiesFetchRetryCount;
    /// <summary>
    /// Counts lag-triggered init requests made while no ping drop was flagged.
    /// CheckIfTableIsInitialisedAfterReconnection stops issuing them once this reaches 3, and a
    /// TableInit carrying roomProperties resets it to 0.
    /// </summary>
    private int _initDataFetchRetryCount;
    /// <summary>
    /// Once true, HandleEvent drops every event outside _eventsAllowedBeforeInit, a repeated
    /// TableInit returns at once, and ping and disconnection codes are ignored. It is set by the
    /// loader-error close and by the spectator-removal popup, and nothing in this class sets it
    /// back to false.
    /// </summary>
    private bool _isTableClosedByLoaderError;
    /// <summary>
    /// Pre-init event buffer, guarded by lock on the list itself. HandleEvent keeps at most one
    /// entry per event name. ProcessQueuedEvents empties it after TableInit, and ClearEventQueue
    /// empties it whenever a newer hand id makes the entries obsolete.
    /// </summary>
    private readonly List<IBaseUpdateEvent> _eventQueue = new();

    /// <summary>
    /// Init timestamp string from the last accepted InitBean. ProcessQueuedEvents parses it as a
    /// long and skips queued events whose initTimeStamp is numerically lower. If it does not parse,
    /// no event is skipped by age.
    /// </summary>
    public string timeStampInInit = "";

    /// <summary>
    /// Scene components assigned in the Inspector and used directly. The popups and panels further
    /// down are instead looked up through TableScope.
    /// </summary>
    [SerializeField] private NativeOverlayManager nativeOverlayManager;
    [SerializeField] private PlayerButtonsController playerButtonsController;
    [SerializeField] private PlayersComponent playersComponent;
    [SerializeField] private BankChipsComponent bankChipsComponent;
    [SerializeField] private TableOptionsController tableOptionsController;
    [SerializeField] private LoaderComponent loaderComponent;
    [SerializeField] private SplashThePotComponent splashThePotComponent;
    [SerializeField] private TableComponentAnim tableComponentAnim;

    /// <summary>
    /// Resolved through TableScope.Require on every access rather than cached, like the three
    /// properties after it.
    /// </summary>
    private TableClosedPopupComponent TableClosedPopup =>
        TableScope.Require<TableClosedPopupComponent>();

    private GameTableRulesComponent GameTableRules =>
        TableScope.Require<GameTableRulesComponent>();

    private EmojiPanelComponent EmojiPanel =>
        TableScope.Require<EmojiPanelComponent>();

    private WinnerModalComponent WinnerModal =>
        TableScope.Require<WinnerModalComponent>();

    /// <summary>
    /// Static, so its value survives the scene reload that PingDropped starts. The handler in the
    /// reloaded scene then reads it on Disconnection, on PingReceived and on a server-lag-value
    /// event, to choose between reloading again and requesting init.
    /// </summary>
    private static bool _isPingDropped;

    // Set when the table scene is being reloaded, so late events don't re-initialise it.
    private bool _isSceneUnloading;

    // Set once this handler finished TableInit. Distinguishes a repeated init from one that
    // another scene's handler already ran.
    private bool _sceneInitialised;

    // The handler PBClient was last registered with, shared across subscene scene instances.
    private static EventResponseHandler _registeredHandler;

    /// <summary>
    /// Stamps the time this table scene woke, in local time, into shared GameState.
    /// </summary>
    public void Awake()
    {
        GameState._tableAwakeTimeStamp = DateTime.Now;
    }

    /// <summary>
    /// Remembers which instance was registered with the client, so OnDestroy and
    /// ReapplyPBClientRegistration can act on it later.
    /// </summary>
    public static void OnRegisteredWithPBClient(EventResponseHandler handler) => _registeredHandler = handler;

    /// <summary>
    /// Registers the remembered handler with ClientEventHandler again. After the registered
    /// instance has been destroyed, this passes null.
    /// </summary>
    public static void ReapplyPBClientRegistration() =>
        ClientEventHandler.SetUiEventHandler(_registeredHandler);

    /// <summary>
    /// Only the instance that is currently registered clears the registration. An older scene's
    /// handler destroyed after a newer one registered therefore leaves the newer registration in
    /// place.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_registeredHandler != this) return;
        _registeredHandler = null;
        ClientEventHandler.SetUiEventHandler(null);
    }

    /// <summary>
    /// GameState.isSceneReloading makes repeated calls start only one load, and only a later
    /// successful TableInit clears it. Setting TableInitialised to false makes events that arrive
    /// during the reload queue again, and _isSceneUnloading makes this instance drop any table-init
    /// that still reaches it.
    /// </summary>
    public void ReloadCurrentScene()
    {
        if (GameState.isSceneReloading)
            return;

        _isSceneUnloading = true;
        GameState.TableInitialised = false;
        GameState.isSceneReloading = true;
        AppLevelEvents.OnTableSceneReloading?.Invoke();
        // Reloads the active scene by its build index, which destroys this instance and creates a
        // fresh handler with empty per-instance state.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    
    /// <summary>
    /// Method executed on Autoquit of room due to some reason and auto quit event
    /// Closes the table, hides tournament objectives and related features execution on close of the room
    /// </summary>
    public void ClearTable(TournamentComponents.TableClosedType tableClosedType = TournamentComponents.TableClosedType.RoomClosed)
    {
        // Hides the seated players and the action buttons first, then closes chat and the winner
        // modal.
        playersComponent.gameObject.SetActive(false);
        playerButtonsController.gameObject.SetActive(false);
        CloseChatPanel();
        
        //actions to take on close 
        WinnerModal.HideWinnerModal();
        AppLevelEvents.OnTableCenterActivity?.Invoke();
        
        if (tableComponentAnim != null)
        {
            tableComponentAnim.ToggleIcons(false);
        }
         
        //actions to take on close for Tournaments
        if (TableDataManager.IsTourney)
        {
            // With the default RoomClosed, and with every type except TournamentCancelled and
            // TournamentQualified, the generic tournament popup is hidden. For those two types it
            // is left as it is.
            if (tableClosedType != TournamentComponents.TableClosedType.TournamentCancelled && tableClosedType != TournamentComponents.TableClosedType.TournamentQualified)
            {
                TournamentGenericPopup.Instance.gameObject.SetActive(false);
            }
            
            // On tournament tables the break popup, bubble icon and final-table animation are
            // always hidden, whatever the close type.
            TournamentPopups tournamentPopups = Scoped.Get<TournamentPopups>();
            tournamentPopups.HideBreakPopup();
            tournamentPopups.ShowBubbleIcon(false);
            tournamentPopups.HideFTLottieAnimation();
        }
    }
    
    /// <summary>
    /// TryGet finds the panel only if the chat overlay exists, and otherwise this does nothing.
    /// </summary>
    private void CloseChatPanel()
    {
        if (OverlayAccess.TryGet(UIOverlayName.ChatPanel, out ChatPanelComponent chatPanel))
            chatPanel.HideChatPanel();
    }

    /// <summary>
    /// Reports a reconnect only after a disconnect timestamp has been recorded, which PingDropped
    /// does. The duration is measured from the first table load, and any exception is logged rather
    /// than thrown, so TableInit continues past this call.
    /// </summary>
    private void SendGaEventForTableReconnected()
    {
        try
        {
            if (GameState._tableDisconnectedTimeStamp.Equals(DateTime.MinValue))
                return;

            var currentTime = DateTime.Now;
            // For example, with a first load at 10:00:00 and a reconnect at 10:05:30, fromInitTime
            // is 330 seconds.
            var fromInitTime = (currentTime - GameState._tableInitialLoadedTimeStamp).TotalSeconds;
            LobbyTrackEventManager.TableReconnected(new TableReconnectedGAParams(GameState._tableDisconnectedTimeStamp, currentTime, fromInitTime));
        }
        catch (Exception e)
        {
            UnityLogger.Instance.ErrorWithFunctionName(e);
        }
    }

    // Reloads the scene when the snapshot is for a newer hand than the one the table shows.
    private void ReloadIfTableShowsStaleHand(string snapshotGameHandId)
    {
        // StaleHandSnapshot decides from three ids: the hand the table shows, the last reset's
        // hand, and the snapshot's hand. Only a snapshot judged newer leads to a reload.
        if (!StaleHandSnapshot.IsTableShowingStaleHand(
                GameState.GameHandId, gameHandIdInResetEvent, snapshotGameHandId))
            return;

        UnityLogger.Instance.LogWithFunctionName(
            $"Snapshot is for a newer hand than the table shows, reloading. table: {GameState.GameHandId}, last reset: {gameHandIdInResetEvent}, snapshot: {snapshotGameHandId}", isHandled: true);
        // The reconnecting label is set before the reload so the loader shows it while the scene
        // loads again.
        TableDataManager.ReloadingSceneTextKey = AppStringKey.Common_ReconnectingLabel;
        ReloadCurrentScene();
    }

    /// <summary>
    /// Both ids go through long.TryParse, and a failed parse leaves 0. For example, latest "" and
    /// init "105" give 0 and 105, so the queue is cleared and the result is true. Latest "110" and
    /// init "105" return false, and TableInit then requests a fresh init. Equal ids return true and
    /// keep the queue.
    /// </summary>
    private bool IsValidInitData(string initEventGameHandId)
    {
        _ = long.TryParse(latestEventGameHandId, out var latestEventGameHandIdLong);
        _ = long.TryParse(initEventGameHandId, out var initEventGameHandIdLong);

        // Clear event queue if new request is made after ping drop to avoid processing older events.
        if (latestEventGameHandIdLong < initEventGameHandIdLong)
            ClearEventQueue();

        return latestEventGameHandIdLong <= initEventGameHandIdLong;
    }

    /// <summary>
    /// A null bean is logged and ignored. Listeners on OnRiverSqueezeOffer are told before the
    /// board reacts.
    /// </summary>
    private void OnSqueezeOffer(SqueezeOfferBean bean)
    {
        if (bean == null)
        {
            UnityLogger.Instance.Log("[RiverSqueeze] OFFER received: bean was null");
            return;
        }

        UnityLogger.Instance.Log(
            $"[RiverSqueeze] OFFER received: riverCard= {bean.riverCard} squeezerName={bean.squeezerName} windowMs= {bean.windowMs}");

        AppLevelEvents.OnRiverSqueezeOffer?.Invoke(bean);

        // The local squeezer only has the river card held. Everyone else sees the squeeze
        // animation for the window converted to seconds, so windowMs 4500 plays for 4.5 seconds.
        var isSqueezer = TableDataManager.IsLocalUser(bean.squeezerName);
        var formattedCard = Cards.GetFormattedCard(bean.riverCard);

        if (!isSqueezer)
            playersComponent.mainBoardOpenCards.OpenRiverWithSqueeze(formattedCard, bean.windowMs / 1000f);
        else
            playersComponent.mainBoardOpenCards.HoldRiverForSqueeze(formattedCard);
    }

    /// <summary>
    /// A null bean is logged and ignored, matching OnSqueezeOffer.
    /// </summary>
    private void OnSqueezeReveal(SqueezeRevealBean bean)
    {
        if (bean == null)
        {
            UnityLogger.Instance.Log("[RiverSqueeze] REVEAL received: bean was null");
            return;
        }

        UnityLogger.Instance.Log(
            $"[RiverSqueeze] REVEAL received: riverCard={bean.riverCard} squeezerName={bean.squeezerName}");

        AppLevelEvents.OnRiverSqueezeReveal?.Invoke(bean);

        // The roles are reversed from the offer. The squeezer, whose card was held, now opens it
        // with a zero-length squeeze, and the other players fast-forward the animation already
        // running.
        var isSqueezer = TableDataManager.IsLocalUser(bean.squeezerName);
        var formattedCard = Cards.GetFormattedCard(bean.riverCard);

        if (isSqueezer)
            playersComponent.mainBoardOpenCards.OpenRiverWithSqueeze(formattedCard, 0f);
        else
            playersComponent.mainBoardOpenCards.FastForwardRiverReveal();
    }

    // Method to initialize the poker table
    private void TableInit(InitBean initBean)
    {
        // The overlay loader is hidden before validation, so it is gone even when this init is
        // rejected.
        nativeOverlayManager.HideOverlayLoader();
        // Must run before anything else reads the queue, because a newer init hand id clears the
        // events queued for older hands.
        var isValidInitData = IsValidInitData(initBean.gameHandId);

        // Report fraud with latest state
        BridgeEventManager.SendFraudReCheckEvent();
        // Logs the room properties as indented JSON, whether or not the init is valid.
        UnityLogger.Instance.LogWithFunctionName("MIN VPIP DATA roomProperties: " + JsonConvert.SerializeObject(initBean.roomProperties, Formatting.Indented), isHandled: false);
        if (isValidInitData)
        {
            // GameState is shared across scene instances. An already-initialised table only runs
            // the full init again when another handler did the first one, and this handler's own
            // repeat only triggers the stale-hand check.
            if (GameState.TableInitialised)
            {
                // A table closed by a loader error stays closed.
                if (_isTableClosedByLoaderError) return;

                if (_sceneInitialised)
                {
                    ReloadIfTableShowsStaleHand(initBean.gameHandId);
                    return;
                }

                UnityLogger.Instance.LogWithFunctionName(
                    $"Table initialised by another scene's handler, re-running init, gameHandId: {initBean.gameHandId}", isHandled: true);
            }

            UnityLogger.Instance.LogWithFunctionName(
                "Table Init Called", isHandled: true);

            // Snapshot state is applied without animations until the re-enable near the end of
            // this branch.
            Data.Instance.enableAnimations = false;

            // The user name from the snapshot is passed to the resolved ISentryConfiguration
            // before any table state is built.
            AppDI.Resolve<ISentryConfiguration>().ConfigureUserDetails(initBean.userName);

            if (initBean.roomProperties == null)
            {
                // A missing roomProperties triggers a fresh init request while fewer than two
                // retries have been made. For example, the counter goes 0 to 1 and then 1 to 2,
                // and the third missing snapshot shows the closed popup. Both paths return without
                // initialising.
                if (_roomPropertiesFetchRetryCount < 2)
                {
                    _roomPropertiesFetchRetryCount++;
                    TableInitHandler.TableInit();
                }

                else
                {
                    TableClosedPopup.TogglePopup(true);
                }

                return;
            }

            // Reached only with roomProperties present. The timestamp is stored for the queue age
            // filter, and both retry counters restart from zero.
            timeStampInInit = initBean.initTimeStamp;
            _roomPropertiesFetchRetryCount = 0;
            _initDataFetchRetryCount = 0;

            // Hands the snapshot's properties to TableDataManager before any of the UI steps below
            // run.
            TableDataManager.InitData(initBean.roomProperties, initBean.tourneyTableProperties, initBean.userName, initBean.userId,
                initBean.gameInitResponseData, initBean.tournamentThemeBean, initBean.potInfoResponseData);
            
            //Trigger Room Properties Event
            AppLevelEvents.OnRoomProperties?.Invoke(initBean.roomProperties);

            // Updates the Server Address on Menu Item
            TableDataManager.SetServerAddress(initBean.serverAddress);

            // Menus and overlays are refreshed only after TableDataManager holds the new data.
            TableScope.Require<HandHistoryMenu>()?.OnPostTableInit();

            //Pre-Warm Essential Overlays in Background
            TableScope.GetOrNull<OverlaySpawner>()?.PreWarm(OverlayPhase.PreWarmOnTableLoad);
            
            // The table is closed when no seat data arrived at all, or when a tournament table
            // reports zero seats. A cash table with an empty seat list continues.
            if (initBean.seatInfoRsponseData == null ||
                (initBean.seatInfoRsponseData.seatResponseDataList.Count == 0 && TableDataManager.IsTourney))
            {
                TableClosedPopup.TogglePopup(true);
                return;
            }
            
            TableDataManager.OnTableInit?.Invoke();
            
            // OverlayAccess.Use initialises the emoji picker panel through the provided factory.
            OverlayAccess.Use(UIOverlayName.EmojiPicker, () => EmojiPanel, panel => panel.Initialize());
            
            // The table theme is loaded here for Super Hold'em tables and for tournaments that do
            // not allow theme changes.
            if (TableDataManager.IsSuperHoldem() ||
                (TableDataManager.IsTourney && !TableDataManager.ThemeChangeAllowed()))
            {
                ThemeComponent.LoadTableTheme();
            }

            // Player slots are created for the table's player count before UpdateSeats fills them
            // with isInit set to true.
            GameState.CurrentPlayerName = initBean.userName;
            playersComponent.playersCount = TableDataManager.NumberOfPlayers;
            playersComponent.InitializePlayers();

            Scoped.Get<SeatInfo>().UpdateSeats(initBean.seatInfoRsponseData, isInit: true);
            
            // Chip buy-out must be initialized before OT check
            TableScope.Require<OffloadChipsComponent>().InitializeAutoOffload(initBean.handEndBuyoutResponseData);

            // HUD stats and the hover stat prompt are set up only when the game is not anonymous.
            if (!TableDataManager.IsAnonymousGame())
            {
                TableScope.Require<HudStatsView>().Initialize(TableDataManager.ListType);
                ScriptReferenceManager.Instance.gameStatPromptOnHover?.Initialize(TableDataManager.ListType);
            }
            Scoped.Get<GameModal>().SetTableSpecification(initBean.roomProperties);

            // A squeeze still running on join is replayed as an offer. When remainingMs is
            // positive it replaces the full window, so remainingMs 1200 gives a 1.2 second
            // animation, and 0 falls back to windowMs.
            if (initBean.squeezeResponseData != null)
            {
                var squeeze = initBean.squeezeResponseData;
                var offer = new SqueezeOfferBean
                {
                    riverCard = squeeze.riverCard,
                    squeezerName = squeeze.squeezerName,
                    windowMs = squeeze.remainingMs > 0 ? squeeze.remainingMs : squeeze.windowMs
                };
                OnSqueezeOffer(offer);
            }

            // Keep this before showing gameData to ensure that the turn time is updated
            // for current and upcoming players.
            var userTurnInfo = initBean.userTurnResponseData ?? initBean.userTurnResponseDataToOthers;
            // The local player's own turn data is preferred, and the copy sent to other players is
            // used when it is missing.
            if (userTurnInfo != null)
                ShowUserTurn(userTurnInfo);

            // When the local player is not in the hand, opponents get dealt cards for the table's
            // card count before the board is opened in init mode.
            if (initBean.gameInitResponseData != null)
            {
                if (!GameState.IsCurrentPlayerPlaying())
                    Scoped.Get<HoleCards>().DistributeCardsAmongOpponents(TableDataManager.NumberOfCards);

                var data = new DealerCardsBean
                {
                    dealerCards = initBean.gameInitResponseData.dealerCards,
                    dealerCardsRit = initBean.gameInitResponseData.dealerCardsRit,
                    dealerCardsDoubleBoard = initBean.gameInitResponseData.dealerCardsDoubleBoard
                };
                var boardCards = Scoped.Get<BoardCards>();
                // A missing BoardCards component is logged as handled and the board is not opened,
                // instead of stopping the init.
                if (boardCards != null)
                    boardCards.OpenTableCards(data, true);
                else
                    UnityLogger.Instance.Error("HANDLED: BoardCards missing, skipping init OpenTableCards", isHandled: true);
            }

            if (initBean.playerInfoResponseData != null)
            {
                var holeCardsData = new HoleCardsBean
                {
                    holeCards = initBean.playerInfoResponseData.playerCards
                };
                // Hole cards are dealt in init mode and tagged with the snapshot's hand id.
                Scoped.Get<HoleCards>().DealHoleCards(holeCardsData, true, initBean.gameHandId);

                if (initBean.playerInfoResponseData.userBestHand != null)
                {
                    var handStrengthBean = new HandStrengthBean
                    {
                        userBestHand = initBean.playerInfoResponseData.userBestHand,
                        userBestHandDoubleBoard = initBean.playerInfoResponseData.userBestHandDoubleBoard
                    };
                    Scoped.Get<UserAction>().ShowHandStrength(handStrengthBean);
                }

                // The timer shows whenever extraHandTime is 0 or more, so 0 still shows it and -1
                // hides it. Before the flop the preflop extra time is displayed instead.
                if (initBean.playerInfoResponseData.extraHandTime >= 0)
                {
                    var extraTime = GameState.IsPreFlop()
                        ? initBean.playerInfoResponseData.extraTimePreflop
                        : initBean.playerInfoResponseData.extraHandTime;
                    playersComponent.extraTimerComponent.Show(extraTime.ToString());
                }
            }

            // Seat ids are 1-based and converted to 0-based indexes, so seatId 3 maps to index 2.
            // Unknown seats are skipped. Every listed player's badge is hidden, but only other
            // players' cards are revealed here.
            if (initBean.showHoleCardResponseData?.userCardListMap != null)
            {
                foreach (var userCard in initBean.showHoleCardResponseData.userCardListMap)
                {
                    var player = playersComponent.GetPlayerBySeatNo(userCard.seatId - 1);
                    if (player == null) continue;

                    player.HideStatusBadge();
                    if (!string.Equals(TableDataManager.UserName, player.infoUsername))
                    {
                        player.dealCardsComponent.RevealHoleCardsForFinalShowdown(userCard.cards);
                    }
                }
            }

            if (initBean.advanceActionResponseData != null)
            {
                Scoped.Get<UserAction>().UpdateAdvanceAction(initBean.advanceActionResponseData);
                Scoped.Get<UserAction>().UpdateAdvanceActionSelection(initBean.advanceActionResponseData.advanceActionId);
            }

            // A positive splash drop amount fires OnSplashAnimEnd before the pot is restored in
            // init mode.
            if (initBean.potInfoResponseData != null)
            {
                // Trigger the animation event, if splashThePotDropAmount > 0
                if (initBean.potInfoResponseData.splashPotDropAmount > 0)
                    AppLevelEvents.OnSplashAnimEnd?.Invoke();

                Scoped.Get<Chips>().UpdatePotInfo(initBean.potInfoResponseData, true);
            }

            // The dealer seat is converted to a 0-based index. A null gameInitResponseData makes
            // the lifted comparison false, so no dealer icon is shown.
            if (initBean.gameInitResponseData?.dealerSeatId > 0)
                Scoped.Get<HoleCards>().ShowDealerIcon(initBean.gameInitResponseData.dealerSeatId - 1);

            if (initBean.evChopMessageResponseData != null)
                Scoped.Get<Messages>().ShowMessage(initBean.evChopMessageResponseData);

            // EV chop state is restored first, and decisions already taken are marked only when
            // that list has entries.
            if (initBean.evChopResponseData != null)
            {
                Scoped.Get<UserAction>().UpdateEvCashOut(initBean.evChopResponseData.evChopActionResponseData);
                if (initBean.evChopResponseData.processedEvChopPlayersList is { Count: > 0 })
                    Scoped.Get<UserAction>().ShowEVChopDecisionOnPlayer(initBean.evChopResponseData.processedEvChopPlayersList);
            }

            if (initBean.interactiveRitOptionsResponseData != null)
                Scoped.Get<UserAction>().ShowInteractiveRITOption(initBean.interactiveRitOptionsResponseData);

            if (initBean.interactiveRitMessageResponseData != null)
                Scoped.Get<UserAction>().ShowInteractiveRITMessageOnInit(initBean.interactiveRitMessageResponseData);

            // The post-blind button is restored only on non-tournament tables whose data asks for
            // it.
            if (initBean.autoPostBBResponseData is { showAutoPostBB: true } && !TableDataManager.IsTourney)
                Scoped.Get<PlayerSeatingControl>().TogglePostBlindButton(initBean.autoPostBBResponseData);

            // Straddle shows when isStraddle is true. Run it twice shows only when isRit is
            // explicitly false, the table is not a tournament and not all-in-fold, so a null isRit
            // hides it.
            tableOptionsController.ShowStraddleAndRITOptions(initBean.roomProperties?.isStraddle == true,
                                                             initBean.roomProperties?.isRit == false &&
                                                                 !TableDataManager.IsTourney &&
                                                                 !TableDataManager.IsAllInFold());

            if (initBean.straddleResponseData != null)
                tableOptionsController.UpdateStraddleToggle(initBean.straddleResponseData.straddle);

            if (initBean.runItTwiceResponseData != null)
                tableOptionsController.UpdateRunItTwiceBtnToggle(initBean.runItTwiceResponseData.runItTwice);
            // Sit-out toggles come from sitOutMap. Tournament options are refreshed only when
            // gameType equals the exact string "Tournament".
            if (initBean.sitoutResponseData != null)
            {
                tableOptionsController.UpdateSitoutToggle(initBean.sitoutResponseData.sitOutMap.sitOutNextHand);
                tableOptionsController.UpdateSitOutAllTablesNextHandToggle(initBean.sitoutResponseData.sitOutMap.sitOutAllClusters);
                tableOptionsController.UpdateSitOutAllTablesNextBBToggle(initBean.sitoutResponseData.sitOutMap.sitOutAllNextBB);
                if (initBean.roomProperties.gameType == "Tournament")
                    tableOptionsController.UpdateTournamentOptions();
            }

            if (initBean.waitingListResponseData != null)
                UpdateWaitingList(initBean.waitingListResponseData);

            // Tournament-only restore. It shows details, break, hand-for-hand, rebuy and deal
            // states from the snapshot, and the deal button is enabled only for a seated player
            // when dealButton is true.
            if (TableDataManager.IsTourney)
            {
                var tournamentEvents = Scoped.Get<TournamentEvents>();
                tournamentEvents.ShowTourneyDetails();

                if (initBean.breakData != null)
                    tournamentEvents.ShowTournamentBreak(initBean.breakData);
                if (initBean.handForHandTournamentResponseData != null)
                    tournamentEvents.HandleHandForHand(initBean.handForHandTournamentResponseData);

                tournamentEvents.ToggleDealButton(GameState.CurrentPlayerSeated && initBean.dealButton == true);

                if (initBean.RebuyTimerResponseData != null)
                    tournamentEvents.ShowRebuyModal(initBean.RebuyTimerResponseData);
                
                // While a deal is running, seated players also fetch the deal details, and every
                // viewer gets the deal-in-progress message with its start and acceptance times.
                if (initBean.dealInfoSpectatorResponseData != null && initBean.dealInfoSpectatorResponseData.isDealRunning)
                {
                    if (GameState.CurrentPlayerSeated)
                    {
                        DealMakingHandler.GetDetails();
                    }
                    var spectatorBean = new TournamentMessageBean
                    {
                        messageID = TourneyGameMessages.dealInProgress,
                        dealStartTime = initBean.dealInfoSpectatorResponseData.dealStartTime,
                        dealAcceptanceTime = initBean.dealInfoSpectatorResponseData.dealAcceptanceTime
                    };
                    tournamentEvents.ShowTournamentMessage(spectatorBean);
                }

                // A tournament paused for merge and balance shows the paused popup with a
                // translated message.
                if (initBean.commonTournamentResponseData is { isPausedForMergeAndBalance: true })
                {
                    TournamentGenericPopup.Instance.ShowPopup(TournamentPopupType.TournamentPaused, SyteNia.LanguageModule.GetTranslatedValue(AppStringKey.GameEngineMessages_TournamentMessage_TourneyPausedForMergeBalance), "", 0, false);
                }

                if (initBean.tournamentGameSettingResponseData != null)
                    tableOptionsController.UpdateAutoRebuyToggle(initBean.tournamentGameSettingResponseData.autoRebuyEnabled);

                // Multi-day qualifier tables request their parent data using the tournament id
                // from TableDataManager.
                if (TableDataManager.IsMultiDayQualifierTable())
                {
                    LobbyApiRequestManager.FetchParentSattyData(new FetchParentSattyDataParams(TableDataManager.TourneyRoomProperties.tournamentId.ToString()));
                }

                if (initBean.mysteryBountyNotif != null)
                {
                    tournamentEvents.ShowTournamentMessage(initBean.mysteryBountyNotif);
                }

                // Prize and rank lists are requested fresh on every tournament init.
                BridgeEventManager.SendPrizeListRequest();
                BridgeEventManager.SendRankListRequest();

                CheckTableIsPaused(initBean.pausedTournamentResponseData);
            }

            // Commit point. The hand id and both init flags are set together, the loader is
            // hidden, and the reload guard is cleared so a later disconnect can reload again.
            Data.Instance.enableAnimations = true;

            GameState.GameHandId = initBean.gameHandId;
            GameState.TableInitialised = true;
            _sceneInitialised = true;
            loaderComponent.ToggleLoader(false, AppStringKey.Common_ReconnectingLabel);
            GameState.isSceneReloading = false;
            
            // The first-load time is recorded once, on the first successful init, and later
            // reconnect durations are measured from it.
            if (GameState._tableInitialLoadedTimeStamp.Equals(DateTime.MinValue))
                GameState._tableInitialLoadedTimeStamp = DateTime.Now;
            
            // based on new requirement
            SendGaEventForTableReconnected();

            // To refresh Menu on Table init
            TableScope.Require<TableMenuIcons>()?.UpdateIcons();

            // Bomb-pot state from the snapshot goes to the same OnBombThePotInit event used by the
            // bomb-the-pot case.
            if (initBean.bombpotResponseData != null)
                AppLevelEvents.OnBombThePotInit?.Invoke(initBean.bombpotResponseData);

            // A missing dynamic-properties block is only warned about, and the splash-the-pot
            // toggle is then left unchanged.
            if (initBean.gameDynamicPropertiesResponseData == null)
                UnityLogger.Instance.Warn("Init Bean GameDynamicProperties is null");
            else
                AppLevelEvents.OnToggleSplashThePotAction?.Invoke(initBean.gameDynamicPropertiesResponseData.isSplashThePotEnabled);

            // Rule popups are shown by priority once the table state is in place.
            GameTableRules.ShowInfoPopupsBasedOnPriority();

            // this is used to track gameHandId for ktc initgamehandID vs reset event gameHandId
            gameHandIdInInit = initBean.gameHandId;

            // Must come after gameHandIdInInit and timeStampInInit are set, because the queue
            // filter and the synthetic reset both read them.
            ProcessQueuedEvents();
            ScriptReferenceManager.Instance.LeaderBoardGamification.ShowLeaderBoardIcon();

            if (initBean.tournamentStartTimerResponseData != null)
            {
                // A pending tournament start countdown is shown last, with its remaining countdown
                // time.
                Scoped.Get<TournamentEvents>().TournamentCountDown.ShowPopup(initBean.tournamentStartTimerResponseData.countDownTime);
            }
        }
        else
        {
            /* reload table when ping detected and important if we are joining at middle of hand */
            latestEventGameHandId = string.Empty;
            // With latestEventGameHandId emptied, the next IsValidInitData parses it as 0, so the
            // re-requested init is accepted whatever its hand id.
            ClearEventQueue();
            TableInitHandler.TableInit();
        }

        // Focus is requested after both the valid and the rejected path, but not after the early
        // returns above.
        WindowController.Instance.Focus();
    }

    // Marks a spectator's chat as unread when chat window is enabled.
    private void MarkSpectatorChatUnread(ChatBean chatBean)
    {
        // All five checks must pass before the unread marker is set. Chat config must be
        // explicitly enabled, and a sender counts as a spectator when isSpectator is true or
        // seatId is negative, so seatId -1 with isSpectator null qualifies.
        if (chatBean == null)
            return;
        
        if (TableDataManager.AppStaticConfig?.ChatConfig?.TableChatWindowEnabled != true)
            return;

        if (chatBean.isSpectator != true && !(chatBean.seatId < 0))
            return;

        // The local user's chat settings, muting spectators or all chats, suppress the marker.
        var settings = UserPrefs.GetChatSettings(TableDataManager.UserName);
        if (settings.muteSpectator || settings.muteAllChats)
            return;

        // Messages from the local user, by name or as "You", never mark chat unread.
        if (chatBean.userName == TableDataManager.UserName || chatBean.userName == "You")
            return;

        TableScope.Require<ChatUnreadIndicator>()?.OnSpectatorChatReceived();
    }

    private void ResetTable(ResetBean resetBean)
    {
        // Loaded resources are released before any table UI is reset.
        ResourceLoader.UnloadAllResources();
        // Keeping this on reset to know when lag occurs that time how gameHandId updated on reset event 
        gameHandIdInResetEvent = resetBean.gameHandId;

        // Bomb-pot flags and the card peek are cleared before OnTableReset listeners run, so they
        // see a clean hand state.
        playersComponent.HideCardPeakComp();

        TableDataManager.isBombpotHand = false;
        TableDataManager.IsBombPotInducesDoubleBoardHand = false;

        AppLevelEvents.OnTableReset?.Invoke();

        Scoped.Get<Winner>().ResetWinners();

        playersComponent.ResetBoardCards();
        bankChipsComponent.Reset();

        if (OverlayAccess.TryGet(UIOverlayName.ChatPanel, out ChatPanelComponent chatPanel))
            chatPanel.RemoveErrorMessages();

        playersComponent.preflopExtraTimerComponent.ToggleVisibility(false);

        // Null slots are skipped. Each player's coroutines are stopped first, so no running
        // routine acts on the chips, cards, timers and badges being reset after it.
        foreach (PlayerComponent playerComponent in playersComponent.playerComponents)
        {
            if (playerComponent == null)
            {
                continue;
            }
            playerComponent.StopAllCoroutines();

            playerComponent.SetToStartParentTransform();
            playerComponent.userChipsComponent.Reset();
            playerComponent.HideWinPercentage();
            playerComponent.dealCardsComponent.Reset();
            playerComponent.HideTimer();
            playerComponent.HideDealerIcon();
            playerComponent.HideWinner();
            playerComponent.handStrengthMeter.HideWinnerHandStrength();
            playerComponent.handStrengthMeter.ResetDataAndHighlight();
            playerComponent.handStrengthMeter.HideAndReset();
            playerComponent.HideStatusBadge();
            playerComponent.RemoveBlackoutForPlayingUsers();
        }

        // The previous dealer's icon is hidden through IsNull, in addition to the per-player
        // HideDealerIcon above.
        if (!playersComponent.CurrentDealer.IsNull())
        {
            playersComponent.CurrentDealer.HideDealerIcon();
        }

        playerButtonsController.ToggleStraddlePanel(false);

        // Shared GameState is reset after the UI, and the spotlight layer is turned off.
        GameState.Reset();
        playersComponent.ToggleSpotLightLayer(false);
        
        //Ensure Mega Splash Theme Gets removed on Table Reset
        if (TableDataManager.IsMegaSplashThemeLoaded)
        {
            // A loaded mega splash theme is replaced by reloading the regular table theme, and the
            // flag is then cleared whether or not it was set.
            ThemeComponent.LoadTableTheme();
        }
        
        TableDataManager.IsMegaSplashThemeLoaded = false;
        
        // Memory cleanup runs last, after every reset step has released its references.
        Scoped.Get<MemoryCleanupManager>().EvaluateAndCleanup();
    }

    private void AutoQuitTable(TableQuitBean tableQuitBean)
    {
        // Allowed before init, so this can run on a table that never finished loading.
        UnityLogger.Instance.Log($"Server:: Auto Quit Table, reason: {tableQuitBean.code}");
        switch (tableQuitBean.code)
        {
            // These two codes hide the loader and show the table-closed popup.
            case TableQuitReason.NoMoreTables:
            case TableQuitReason.ErrorInSeatStatusCheck:
                loaderComponent.ToggleLoader(false, AppStringKey.Common_ReconnectingLabel);
                TableClosedPopup.TogglePopup(true);
                break;
            // Maintenance quits straight away without a popup.
            case TableQuitReason.MaintenanceError:
                QuitManager.Quit();
                break;
            // Codes not listed here are only logged.
            case TableQuitReason.DueToSpectatorIdle:
                // Both spectator-guard codes go through the same removal popup, with different
                // descriptions.
                ShowSpectatorRemovedPopup(AppStringKey.SpectatorGuard_ObservingTimeEnded);
                break;
            case TableQuitReason.DueToMaxJoinedRooms:
                ShowSpectatorRemovedPopup(AppStringKey.SpectatorGuard_MaxTablesReached);
                break;
        }
    }

    private void ShowSpectatorRemovedPopup(AppStringKey description)
    {
        // The log records whether init had finished and how many queued events are about to be
        // discarded.
        UnityLogger.Instance.LogWithFunctionName(
            $"Table closed by server spectator guard, initialised: {_sceneInitialised}, queued events dropped: {_eventQueue.Count}", isHandled: true);
        loaderComponent.ToggleLoader(false, AppStringKey.Common_ReconnectingLabel);

        // Stops all events from dropping on this closed table
        GameState.TableInitialised = true;

        // Pending events would never be drained on a closed table.
        _isTableClosedByLoaderError = true;
        ClearEventQueue();

        if (_sceneInitialised)
            ClearTable(); // Hide UI only after successful initialisation

        // The only button returns to the lobby through QuitManager.Quit.
        PopupManager.ShowPopUp(new PopupData
        {
            Title = AppStringKey.PopupConstant_Alert,
            Description = description,
            PrimaryButton = AppStringKey.AppStaticConfig_MinVPIPConfig_KickedOutPopup_LobbyButtonText
        }, primaryButtonHandler: () => QuitManager.Quit());
    }

    private void HandleTableLoaderError(LoaderAndErrorBean loaderAndErrorBean)
    {
        // Every path below falls through to storing the code in GameState at the end, ignored
        // codes included.
        switch (loaderAndErrorBean.Code)
        {
            case LoadingErrorCode.CobraRetry:
                // A retry code asks for a fresh init without touching any flags.
                TableInitHandler.TableInit();
                break;

            case LoadingErrorCode.CobraTimeOut:
            case LoadingErrorCode.CobraNoTables:

                UnityLogger.Instance.LogWithFunctionName(
                    $"Table closed by loader error: {loaderAndErrorBean.Code}, queued events dropped: {_eventQueue.Count}", isHandled: true);
                // Closing works as in ShowSpectatorRemovedPopup, except that the table-closed
                // popup is shown and the table UI is not cleared.
                loaderComponent.ToggleLoader(false, AppStringKey.Common_ReconnectingLabel);

                // Stops all events from dropping on this closed table
                GameState.TableInitialised = true;

                // Pending events would never be drained on a closed table.
                _isTableClosedByLoaderError = true;
                ClearEventQueue();

                TableClosedPopup.TogglePopup(true);
                break;

            // Connection-state codes on an already-closed table have nothing to retry against.
            case LoadingErrorCode.Disconnection:
            case LoadingErrorCode.PingReceived:
            case LoadingErrorCode.PingDropped:
                // The inner switch handles only these three connection codes.
                if (_isTableClosedByLoaderError)
                {
                    UnityLogger.Instance.LogWithFunctionName(
                        $"Ignored {loaderAndErrorBean.Code} on a closed table", isHandled: true);
                    break;
                }

                switch (loaderAndErrorBean.Code)
                {
                    case LoadingErrorCode.Disconnection:
                        // Without an earlier ping drop, a disconnection reloads the scene. When
                        // PingDropped already reloaded it, the flag only suppresses this second
                        // reload and is cleared.
                        if (!_isPingDropped)
                        {
                            TableDataManager.ReloadingSceneTextKey = AppStringKey.Common_ReconnectingLabel;
                            ReloadCurrentScene(); // Reload the Full scene
                        }

                        _isPingDropped = false;
                        break;

                    case LoadingErrorCode.PingReceived:
                        // For example, PingDropped sets the flag and reloads. When the reloaded
                        // scene then receives PingReceived, it requests init once and clears the
                        // flag, and a PingReceived with no earlier drop does nothing.
                        if (_isPingDropped)
                        {
                            TableInitHandler.TableInit(); // Calls init
                            _isPingDropped = false;
                        }

                        break;

                    case LoadingErrorCode.PingDropped:
                        // The disconnect time is stamped here, and SendGaEventForTableReconnected
                        // later reports the reconnect against it.
                        _isPingDropped = true;
                        TableDataManager.ReloadingSceneTextKey = AppStringKey.Common_ReconnectingLabel;
                        GameState._tableDisconnectedTimeStamp = DateTime.Now;
                        ReloadCurrentScene();
                        break;
                }
                break;
        }

        // Stores the numeric code of every loader error in GameState, including codes ignored
        // above.
        GameState.loaderErrorCode = (int)loaderAndErrorBean.Code;
    }

    public void HandleEvent(IBaseUpdateEvent updateEvent)
    {
        // Unity's overloaded equality treats a destroyed object as null, so events delivered after
        // destruction are logged and dropped.
        if (this == null) // Unity null, the handler was destroyed.
        {
            UnityLogger.Instance.LogWithFunctionName(
                $"Dropped {updateEvent.EventName} on destroyed table handler", isHandled: true);
            return;
        }

        // During unloading only table-init is dropped here. Other events continue to the checks
        // below.
        if (_isSceneUnloading && updateEvent.EventName == "table-init")
        {
            UnityLogger.Instance.LogWithFunctionName(
                $"Dropped {updateEvent.EventName} on unloading table scene", isHandled: true);
            return;
        }

        // Before init, events outside the allow-list are queued instead of dispatched.
        if (!GameState.TableInitialised && !_eventsAllowedBeforeInit.Contains(updateEvent.EventName))
        {
            lock (_eventQueue)
            {
                // Keeps only the latest event of each name until TableInit.
                var duplicateIndex = _eventQueue.FindIndex(item => item.EventName == updateEvent.EventName);
                // Removing the earlier entry and appending the new one keeps only the latest event
                // of a name, at the end of the queue. Two pot-info events before init leave just
                // the second.
                if (duplicateIndex >= 0)
                    _eventQueue.RemoveAt(duplicateIndex);

                // A newer hand id empties the queue before the new event is added. For example,
                // latest 200 and incoming 201 leave the queue holding only the 201 event, while an
                // event with no parsable id reads as 0 and clears nothing.
                if (!string.IsNullOrEmpty(latestEventGameHandId))
                {
                    _ = long.TryParse(latestEventGameHandId, out var latestEventGameHandIdLong);
                    _ = long.TryParse((updateEvent.Data as BaseBean)?.gameHandId, out var gameHandIdInTable);

                    // Clear event queue if new event is received after ping drop to avoid processing older events.
                    if (latestEventGameHandIdLong < gameHandIdInTable)
                        ClearEventQueue();
                }

                _eventQueue.Add(updateEvent);
                // Becomes null when Data is not a BaseBean, and the next event then skips the
                // comparison above.
                latestEventGameHandId = (updateEvent.Data as BaseBean)?.gameHandId;
            }

            return;
        }

        // Once closed, only the allow-listed events get past this point.
        if (_isTableClosedByLoaderError && !_eventsAllowedBeforeInit.Contains(updateEvent.EventName)) return;
        
        // Same rule as ReconcileUIState, applied to live events. For example, init hand 500 with
        // no reset seen and an event for hand 501 injects a reset for 500, which sets
        // gameHandIdInResetEvent and stops later checks. A table-seats-update with isGameStarted
        // false triggers it even when the ids are equal.
        if (gameHandIdInResetEvent == "" && gameHandIdInInit != "")
        {
            // Resets reconciliation: if no reset yet but init ran with a stale id, emit synthetic reset
            _ = long.TryParse(gameHandIdInInit, out var initHandId);
            _ = long.TryParse((updateEvent.Data as BaseBean)?.gameHandId, out var eventHandId);
        
            // Trigger if init handId is behind event handId (missed resets during catch-up)
            if (eventHandId > 0 && (initHandId < eventHandId || 
                (updateEvent.EventName == "table-seats-update" && (updateEvent.Data as SeatInfoBean)?.isGameStarted == false)))
            {
                var fixTimestamp = (updateEvent.Data as BaseBean)?.initTimeStamp;
                var syntheticReset = new ResetBean
                {
                    gameHandId = gameHandIdInInit,
                    initTimeStamp = fixTimestamp,
                    timestamp = fixTimestamp
                };

                ResetTable(syntheticReset);
            }
        }

        // The synthetic reset, when applied, runs before the event so the event lands on a reset
        // table.
        ProcessEvent(updateEvent);
    }

    /// <summary>
    /// Called only from server-lag-value while the table is not initialised.
    /// </summary>
    private void CheckIfTableIsInitialisedAfterReconnection(LagValueBean lagValueBean)
    {
        UnityLogger.Instance.LogWithFunctionName(
            $"ping drop? {_isPingDropped}, retry Count: {_initDataFetchRetryCount}, scene unloading: {_isSceneUnloading}", isHandled: true);

        // A scene that is unloading requests nothing.
        if (_isSceneUnloading) return;

        // A lag value above 700 makes no init request. The first lag value at or below that
        // threshold does.
        if(lagValueBean.lagValue > 700) return;
        
        // After a ping drop the request is always made and not counted. Otherwise the counter
        // allows three requests, at counts 0, 1 and 2, and then stops until a successful init
        // resets it.
        if (_isPingDropped || _initDataFetchRetryCount < 3)
        {
            TableInitHandler.TableInit();
            // Only retry on network/Ping drops (when _isPingDropped is true)
            // Don't count non-network failures as retry attempts
            if (!_isPingDropped)
            {
                _initDataFetchRetryCount++;
            }
            _isPingDropped = false;
        }
    }

    // Only trigger when GameHandId Of Init Event is behind the GameHandId Of Event Bean
    // Ensures that for table events gameHandId doesn't go unset because of empty ResetBean
    private static readonly object reconcilationLock = new object();
    /// <summary>
    /// The check from HandleEvent, made under a static lock. ProcessQueuedEvents calls it with the
    /// first queued event that passes the age filter, so at most one synthetic reset comes from the
    /// queue.
    /// </summary>
    private void ReconcileUIState(IBaseUpdateEvent updateEvent)
    {
        lock(reconcilationLock)
        {
            // Skipped once any reset has been seen or before any init has set gameHandIdInInit.
            if (!string.IsNullOrEmpty(gameHandIdInResetEvent) || gameHandIdInInit == "")
                return;

            _ = long.TryParse(gameHandIdInInit, out var initHandId);
            _ = long.TryParse((updateEvent.Data as BaseBean)?.gameHandId, out var eventHandId);

            // Ids that are missing, unparsable or 0 never trigger a reset.
            if (eventHandId <= 0)
                return;

            // Skip reset if init already at/ahead of event, unless game not started.
            if (initHandId < eventHandId || (updateEvent.EventName == "table-seats-update" && (updateEvent.Data as SeatInfoBean)?.isGameStarted == false))
            {
                {
                    UnityLogger.Instance.LogWithFunctionName(
                        $"Reset Event Issue - {gameHandIdInInit} {eventHandId}", isHandled: false);

                    var updatedTimeStamp = (updateEvent.Data as BaseBean)?.initTimeStamp;

                    // Set a dummy reset bean with the existing gameHandId, initTimeStamp and timestamp
                    var resetBean = new ResetBean
                    {
                        gameHandId = gameHandIdInInit,
                        initTimeStamp = updatedTimeStamp,
                        timestamp = updatedTimeStamp
                    };

                    // The synthetic reset keeps the init's hand id but takes its timestamps from
                    // the triggering event.
                    ResetTable(resetBean);
                }
            }
        }
    }

    /// <summary>
    /// Two passes under the queue lock. The first reconciles at most once with the first eligible
    /// event, and the second dispatches every eligible event in queue order. Events with a missing
    /// or unparsable initTimeStamp, or one older than timeStampInInit, are skipped and then
    /// discarded by Clear. For example, with init timestamp 1000, queued events at 990 and 1005
    /// result only in 1005 being processed.
    /// </summary>
    private void ProcessQueuedEvents()
    {
        lock (_eventQueue)
        {
            var isValidTimeStamp = long.TryParse(timeStampInInit, out var tableOccupiedTimeStamp);

            // Stops at the first eligible event. When a reset is already known, that event causes
            // no reconciliation.
            for (var i = 0; i < _eventQueue.Count; i++)
            {
                var queueEvent = _eventQueue[i];
                var eventTimeStampString = (queueEvent.Data as BaseBean)?.initTimeStamp;

                if (string.IsNullOrEmpty(eventTimeStampString)) continue;

                if (!long.TryParse(eventTimeStampString, out var eventTimeStamp)) continue;

                if (isValidTimeStamp && eventTimeStamp < tableOccupiedTimeStamp) continue;

                // Do not call reconcile if gameHandId is already set
                if (!string.IsNullOrEmpty(gameHandIdInResetEvent)) break;

                ReconcileUIState(queueEvent);
                break;
            }

            // The loop rechecks Count on every step, so it ends early if a dispatched event
            // empties the queue. C# locks are re-entrant on the same thread.
            for (var i = 0; i < _eventQueue.Count; i++)
            {
                var queueEvent = _eventQueue[i];
                var eventTimeStampString = (queueEvent.Data as BaseBean)?.initTimeStamp;

                if (string.IsNullOrEmpty(eventTimeStampString)) continue;

                if (!long.TryParse(eventTimeStampString, out var eventTimeStamp)) continue;

                if (isValidTimeStamp && eventTimeStamp < tableOccupiedTimeStamp) continue;

                ProcessEvent(queueEvent);
            }

            // Everything left, skipped events included, is dropped.
            _eventQueue.Clear();
            return;
        }
    }

    /// <summary>
    /// Takes the same lock as HandleEvent and ProcessQueuedEvents.
    /// </summary>
    private void ClearEventQueue()
    {
        lock (_eventQueue)
        {
            _eventQueue.Clear();
        }
    }

    /// <summary>
    /// Null events and null payloads are logged and dropped. Names with no matching case fall
    /// through the switch and do nothing, and Data is cast with as, so a payload of the wrong type
    /// reaches its handler as null.
    /// </summary>
    private void ProcessEvent(IBaseUpdateEvent updateEvent)
    {
        if (updateEvent == null)
        {
            UnityLogger.Instance.Log("WARNING ProcessEvent : updateEvent is null");
            return;
        }

        if (updateEvent.Data == null)
        {
            UnityLogger.Instance.Log("WARNING ProcessEvent : eventData is null for Event name -> " + updateEvent.EventName);
            return;
        }

        switch (updateEvent.EventName)
        {
            case "table-init":
                TableInit(updateEvent.Data as InitBean);
                break;

            case "table-game-ready":
                Scoped.Get<TournamentEvents>().GameReady(updateEvent.Data as GameReadyBean);
                break;

            // Besides starting the hand, this fetches deal details when dealButton is true, sets
            // the deal button for seated players, and hides any pause message.
            case "table-game-start":
                // Distribute cards to active players
                UnityLogger.Instance.Log("Server:: Game Started");
                Scoped.Get<HoleCards>().GameStart(updateEvent.Data as GameStartBean);
                if ((updateEvent.Data as GameStartBean)?.dealButton == true)
                    DealMakingHandler.GetDetails();
                Scoped.Get<TournamentEvents>().ToggleDealButton(GameState.CurrentPlayerSeated && (updateEvent.Data as GameStartBean)?.dealButton == true);
                // Hide Pause Tournament Message if shown
                Scoped.Get<TournamentEvents>().HidePauseTournamentMessage();
                break;

            case "table-seats-update":
                // Seat payloads are logged as indented JSON before the seats update in non-init
                // mode.
                UnityLogger.Instance.LogWithFunctionName("MIN VPIP DATA SeatInfoBean: " + JsonConvert.SerializeObject(updateEvent.Data, Formatting.Indented), isHandled: false);
                Scoped.Get<SeatInfo>().UpdateSeats(updateEvent.Data as SeatInfoBean, false);
                break;

            case "table-player-extra-timer":
                Scoped.Get<UserAction>().ToggleExtraTimer(updateEvent.Data as PlayerInfoBean);
                break;

            // Opens board cards in non-init mode, with the same missing-BoardCards guard as
            // TableInit.
            case "table-open-cards-open":
                var data = updateEvent.Data as DealerCardsBean;
                var boardCards = Scoped.Get<BoardCards>();
                if (boardCards != null)
                    boardCards.OpenTableCards(data, false);
                else
                    UnityLogger.Instance.Error("HANDLED: BoardCards missing, skipping open cards", isHandled: true);
                break;

            case "table-squeeze-offer":
                OnSqueezeOffer(updateEvent.Data as SqueezeOfferBean);
                break;
            case "table-squeeze-reveal":
                OnSqueezeReveal(updateEvent.Data as SqueezeRevealBean);
                break;

            case "table-deal-cards-deal-cards":
                Scoped.Get<HoleCards>().DealHoleCards(updateEvent.Data as HoleCardsBean, false);
                break;

            case "table-update-pot-info":
                // Board positions are updated before the pot info is applied.
                playersComponent.UpdateBoardPositions();
                Scoped.Get<Chips>().UpdatePotInfo(updateEvent.Data as PotInfoBean, false);
                break;

            case "table-show-user-turn":
                ShowUserTurn(updateEvent.Data as UserTurnBean);
                break;

            case "table-user-action":
                Scoped.Get<UserAction>().UpdateUserAction(updateEvent.Data as SeatActionBean);
                break;

            case "table-player-advance-action":
                Scoped.Get<UserAction>().UpdateAdvanceAction(updateEvent.Data as AdvanceActionBean);
                break;

            case "table-rabbit-cards":
                var rabbitBoardCards = Scoped.Get<BoardCards>();
                if (rabbitBoardCards != null)
                    rabbitBoardCards.HandleRabbitCards(updateEvent.Data as RabbitRunCardsBean);
                else
                    UnityLogger.Instance.Error("HANDLED: BoardCards missing, skipping rabbit cards", isHandled: true);
                break;

            case "table-show-winners":
                Scoped.Get<Winner>().ShowWinners(updateEvent.Data as WinnerInfoBean);
                // Hide EV Chop decision icons on players when winners are shown
                Scoped.Get<UserAction>().HideEVChopDecisionOnPlayer();
                break;

            // Both win-percentage events share one handler, and the event name picks the
            // double-board variant.
            case "table-win-percentage":
            case "table-win-percentage-double-board":
                Scoped.Get<Winner>().ShowWinPercentage(updateEvent.Data as WinningPercentageBean, updateEvent.EventName == "table-win-percentage-double-board");
                break;

            case "table-reveal-cards":
                Scoped.Get<HoleCards>().RevealCardsFinalShowdown(updateEvent.Data as RevealCardsBean);
                break;

            case "table-show-users-reveal-cards":
                Scoped.Get<HoleCards>().UserSelectedRevealCards(updateEvent.Data as ShowCardsBean);
                break;

            // A real reset also sets gameHandIdInResetEvent, which ends synthetic reconciliation.
            case "table-reset":
                ResetTable(updateEvent.Data as ResetBean);
                break;

            case "table-user-profit-loss":
                Scoped.Get<GameModal>().ShowProfitLossData(updateEvent.Data as UserProfitLossBean);
                break;
            // The message is shown first, then the spectator unread marker is considered.
            case "table-chat-message":
                ChatBean chatBean = updateEvent.Data as ChatBean;
                Scoped.Get<GameModal>().ShowChatMessage(chatBean);
                MarkSpectatorChatUnread(chatBean);
                break;

            case "table-chat-viewing":
                {
                    TableChatViewingBean bean = updateEvent.Data as TableChatViewingBean;
                    if (bean != null)
                        TableScope.Require<ChatUnreadIndicator>()?.SetChatWindowViewing(bean.isViewing);
                }
                break;

            // Listeners on OnReserveSeat are told before the buy-in modal opens, and the seat join
            // attempt is tracked afterwards.
            case "table-buy-in-open":
                UnityLogger.Instance.Log("Server:: Opened Buy In Popup");
                
                ReserveSeatBean reserveResponse = updateEvent.Data as ReserveSeatBean;
                UnityLogger.Instance.LogWithFunctionName("MIN VPIP DATA ReserveSeatBean: " + JsonConvert.SerializeObject(updateEvent.Data, Formatting.Indented), isHandled: false);
                AppLevelEvents.OnReserveSeat?.Invoke(reserveResponse);
                Scoped.Get<GameModal>().ShowBuyInModal(reserveResponse);
                LobbyTrackEventManager.SeatJoinAttempt(reserveResponse);
                break;

            case "table-take-seat":
                TakeSeatBean takeSeatResponse = updateEvent.Data as TakeSeatBean;
                Scoped.Get<GameModal>().HandleTakeSeatResponse(takeSeatResponse);
                break;

            case "table-top-up":
                UnityLogger.Instance.Log("Server:: Top Up Request Received");
                TopupBean topupResponse = updateEvent.Data as TopupBean;

                NotificationHandler.ShowTopUpNotification(topupResponse);
                break;

            case "table-top-up-open":
                UnityLogger.Instance.Log("Server:: Opened Top Up Popup");
                TopUpLoadBean topUpLoadBean = updateEvent.Data as TopUpLoadBean;
                Scoped.Get<GameModal>().ShowTopUpModal(topUpLoadBean);
                break;

            case "table-post-blinds":
                AutoPostBbBean autoPostBbBean = updateEvent.Data as AutoPostBbBean;
                Scoped.Get<PlayerSeatingControl>().TogglePostBlindButton(autoPostBbBean);
                break;

            case "table-emoji-show":
                var emojiBean = updateEvent.Data as EmojiBean;
                Scoped.Get<Emoji>().ShowEmoji(emojiBean);
                break;

            case "table-throw-objects-show":
                var throwableBean = updateEvent.Data as ThrowableBean;
                Scoped.Get<Emoji>().ShowThrowable(throwableBean);
                break;

            case "table-straddle-button":
                StraddleBean straddleBean = updateEvent.Data as StraddleBean;
                Scoped.Get<PlayerSeatingControl>().Straddle(straddleBean);
                break;

            // Updates the waiting list through the same helper TableInit uses, then logs the
            // payload.
            case "table-waiting-list":
                UpdateWaitingList(updateEvent.Data as JoinWaitListBean);
                UnityLogger.Instance.LogWithFunctionName("MIN VPIP DATA JoinWaitListBean: " + JsonConvert.SerializeObject(updateEvent.Data, Formatting.Indented), isHandled: false);
                break;

            case "table-sit-out":
                var sitOutBean = updateEvent.Data as SitOutBean;
                var playerSeatingControl = Scoped.Get<PlayerSeatingControl>();
                playerSeatingControl.HandleSitOut(sitOutBean);
                break;

            // Allowed before init, so the quit handling runs even on a table still loading.
            case "auto-quit-table":
                AutoQuitTable(updateEvent.Data as TableQuitBean);
                break;

            case "table-player-hand-strength-meter-show":
                Scoped.Get<UserAction>().ShowHandStrength(updateEvent.Data as HandStrengthBean);
                break;

            case "auto-buy-out-enabled":
                UnityLogger.Instance.Log("Server:: Auto Buy Out Enabled");
                OffloadChipsBean offloadChipsBean = updateEvent.Data as OffloadChipsBean;
                Scoped.Get<GameModal>().HandleEnabledAutoBuyOut(offloadChipsBean);
                break;

            case "update-remove-chips":
                Scoped.Get<GameModal>().HandleRemoveChips(updateEvent.Data as RemoveChipsBean);
                break;

            case "update-top-up-arrow":
                UnityLogger.Instance.Log("Server:: Update Top Up Arrow");
                Scoped.Get<GameModal>().UpdateTopUpArrow(updateEvent.Data as TransactionWinningBean);
                break;

            case "offload-chips-eligibility-message":
                UnityLogger.Instance.Log("Server:: Offload Chips Eligibility Message");
                NotificationHandler.ShowOffloadChipsEligibleNotification(updateEvent.Data as OffloadChipsMessageBean);
                break;

            case "show-message":
                Scoped.Get<Messages>().ShowMessage(updateEvent.Data as MessageBean);
                break;

            case "shared-splash-details":
                GenericMonoSingleton<ScriptReferenceManager>.Instance.SplashWinnerAnimation.DistributeSplashPrizeToPlayers(updateEvent.Data as SplashInfoSharedBonusBean);
                break;
            case "splash-the-pot":
                splashThePotComponent.SplashPot(updateEvent.Data as SplashThePotBean);
                break;
            case "mega-splash":
                splashThePotComponent.MegaSplash(updateEvent.Data as MegaSplashBean);
                break;
            case "game-dynamic-properties":
                splashThePotComponent.UpdateGameDynamicProperties(updateEvent.Data as GameDynamicPropertiesBean);
                break;

            case "table-user-balance":
                Scoped.Get<GameModal>().ShowWaitListBuyInModal(updateEvent.Data as UserBalanceBean);
                break;

            // Allowed before init, so loader errors are handled even while events are queued.
            case "table_loader_error":
                UnityLogger.Instance.Log($"Server:: Table Loader Error");
                HandleTableLoaderError(updateEvent.Data as LoaderAndErrorBean);
                break;
            

            // Tournament specific events

            case "table-update-blinds":
                Scoped.Get<TournamentEvents>().UpdateBlinds(updateEvent.Data as UpdateBlindsBean);
                break;
            case "hand-for-hand":
                //This event marks Hand for Hand table

                Scoped.Get<TournamentEvents>().HandleHandForHand(updateEvent.Data as HandForHandBean);
                break;
            case "tournament-message":
                Scoped.Get<TournamentEvents>().ShowTournamentMessage(updateEvent.Data as TournamentMessageBean);
                break;
            case "table-rebuy-timer":
                Scoped.Get<TournamentEvents>().ShowRebuyModal(updateEvent.Data as ReBuyTimerBean);
                break;
            case "table-rebuy":
                UnityLogger.Instance.Log("Server:: Display Rebuy Message");
                Scoped.Get<TournamentEvents>().ShowRebuyMessage(updateEvent.Data as ReBuyBean);
                break;
            case "tournament-break":
                Scoped.Get<TournamentEvents>().ShowTournamentBreak(updateEvent.Data as TournamentBreakBean);
                break;
            

            // Both list events pass the raw Data, uncast, to the same tournament handler.
            case "table-tourney-prize-list":
            case "table-tourney-rank-list":
                Scoped.Get<TournamentEvents>().UpdateTourneyDetails(updateEvent.Data);
                break;
            
            case "bounty_winnings_data":
                //Update Bounty Details
                Scoped.Get<TournamentEvents>().TourneyBountyCheck(updateEvent.Data as BountyWinnerBean);

                break;
            
            case "mystery-bounty-distribution":
                //Update Mystery Bounty Ranges 
                Scoped.Get<TournamentEvents>().HandleMysteryBountyDistribution(updateEvent.Data as MysteryBountyDistributionBean);
                break;
            
            case "bomb-the-pot":
                AppLevelEvents.OnBombThePotInit?.Invoke(updateEvent.Data as BombThePotBean);
                break;
            
            case "winner-hand-strength-info":
                Scoped.Get<Winner>().ShowUserBestHandCards(updateEvent.Data as WinnerHandStrengthInfoBean);
                break;

            // After init the lag only updates the latency monitor. Before init it may request a
            // new init.
            case "server-lag-value":
                // This method only used for reporting server lag when connection get bad
                // Below mechanism is only used for locking up table when it's loading
                if (GameState.TableInitialised)
                    ScriptReferenceManager.Instance.networkLatencyMonitor.UpdateLatency(updateEvent.Data as LagValueBean);
                else
                    CheckIfTableIsInitialisedAfterReconnection(updateEvent.Data as LagValueBean);
                break;
            # region RIT
            
            case "show-interactive-rit-options":
                Scoped.Get<UserAction>().ShowInteractiveRITOption(updateEvent.Data as InteractiveRITOptionsBean);
                break;

            case "show-rit-info":
                Scoped.Get<UserAction>().ShowRITInfo(updateEvent.Data as RitInfoBean);
                break;
            
            case "return-chips":
                Scoped.Get<Chips>().ReturnRemainingChipsToPlayer(updateEvent.Data as ReturnChipsBean);
                break;
            # endregion
            
            case "pre-hand-info":
                // Prehand will stop all running timers of available players if they havent acted yet during a Tournament
                Scoped.Get<TournamentEvents>().ResetOnPrehand(updateEvent.Data as PreHandStartInfoBean);
                break;
            case "deal-details":
                Scoped.Get<TournamentEvents>().HandleDealDetails(updateEvent.Data as DealDetailsBean);
                break;
            
            // Centrifuge
            case "tournament-dynamic-lobby-data":
            {
                Scoped.Get<TournamentEvents>().UpdateMiniLobbyData(updateEvent.Data as DynamicLobbyDataBean);
                break;
            }
            case "tournament-user-dynamic-lobby-data":
            {
                Scoped.Get<TournamentEvents>().UpdateUserData(updateEvent.Data as UserDynamicLobbyDataBean);
                break;
            }
            
            case "table-player-ev-chop-action":
                Scoped.Get<UserAction>().UpdateEvCashOut(updateEvent.Data as EvChopBean);
                break;
            
            case "table-ev-chop-player-list":
                Scoped.Get<UserAction>().ShowEVChopDecisionOnPlayer(updateEvent.Data as EvChopOptedActionBean);
                break;
            
            // Allowed before init, so tournament room properties reach TableDataManager before the
            // snapshot does. Null payloads are ignored.
            case "table-tourney-room-properties":
                TourneyRoomPropertiesBean tournamentPropertiesBean = updateEvent.Data as TourneyRoomPropertiesBean;
                if (tournamentPropertiesBean != null)
                {
                    UnityLogger.Instance.Log("Server::Received tour room properties");
                    TableDataManager.SetTourneyRoomPropertyBean(tournamentPropertiesBean);
                }
                break;
            
            // Null payloads are ignored. Otherwise the game room properties are updated in
            // TableDataManager.
            case "table-game-room-properties":
                RoomPropertiesBean gamePropertiesBean = updateEvent.Data as RoomPropertiesBean;
                if (gamePropertiesBean != null)
                {
                    TableDataManager.UpdateGameRoomProperty(gamePropertiesBean);
                }

                break;
        }
    }

    /// <summary>
    /// The seating control is updated before listeners on OnWaitListStatus are told.
    /// </summary>
    private void UpdateWaitingList(JoinWaitListBean joinWaitListBean)
    {
        Scoped.Get<PlayerSeatingControl>().UpdateWaitingList(joinWaitListBean);
        AppLevelEvents.OnWaitListStatus?.Invoke(joinWaitListBean);
    }

    /// <summary>
    /// Shared by TableInit and the show-user-turn event. The UI is updated first, then OnUserTurn
    /// fires.
    /// </summary>
    private void ShowUserTurn(UserTurnBean userTurnBean)
    {
        Scoped.Get<UserAction>().ShowUserTurn(userTurnBean);
        AppLevelEvents.OnUserTurn?.Invoke(userTurnBean);
    }

    /// <summary>
    /// Notes are stored in TableDataManager before the players redraw them.
    /// </summary>
    public void UpdatePlayerNotes(UserNote data)
    {
        TableDataManager.UpdatePlayerNotes(data);
        playersComponent.RefreshNotes();
    }

    /// <summary>
    /// Empty input or a null first key is ignored, and only the first key decides the path. If the
    /// HUD is enabled and that user already has stats, the data is either reloaded, after a
    /// days-dropdown change, or appended per key. Otherwise the stored users data is replaced, with
    /// its container created when null.
    /// </summary>
    public void UpdateGameStatsResponse(Dictionary<string, Type> usersData)
    {
        if (usersData == null || usersData.Count == 0) return;
        if (usersData.Keys.First() == null) return;

        var hudStatsView = TableScope.Require<HudStatsView>();
        if (hudStatsView.isEnabled &&
            TableDataManager.UsersData != null &&
            TableDataManager.UsersData.msg != null &&
            TableDataManager.UsersData.msg.ContainsKey(usersData.Keys.First()))
        {
            var tempUserData = new HudStatsResponse();
            tempUserData.msg = usersData;

            if (hudStatsView.isDaysDropdownChanged)
            {
                hudStatsView.ReloadStatsFromResponse(tempUserData);
            }
            else
            {
                foreach (var item in usersData)
                {
                    TableDataManager.AppendUsersData(item.Key, item.Value);
                }

                playersComponent.RefreshStatsData();
                hudStatsView.SetStatsFromActivePlayer(false);
            }
        }
        else
        {
            TableDataManager.UsersData ??= new HudStatsResponse();
            TableDataManager.UpdateUsersData(usersData);
            playersComponent.RefreshStatsData();
            hudStatsView.SetStatsFromActivePlayer();
        }
    }

    public void UpdateBadBeatUI(Dictionary<string, BadBeatResponse> badBeatData)
    {
        // Only the first bad-beat entry in the dictionary is shown.
        TableScope.Require<HudStatsView>().UpdateBadBeats(badBeatData.Values.First());
    }

    public void UpdateActionMultiplierUI(ActionMultiplierResponse actionMultiplierData)
    {
        TableScope.Require<HudStatsView>().UpdateActionMultiplierData(actionMultiplierData);
    }
    
    public void UpdatePracticeChips(string practiceChips)
    {
        TransactionModalComponent.onUpdatePracticeChips?.Invoke(practiceChips);
    }
    
    /// <summary>
    /// Skill score data is applied only when a HUD stats view exists, and AIC data is then
    /// refreshed from the same payload.
    /// </summary>
    public void UpdateSkillScoreStat(SkillScoreDataPojo.Root data)
    {
        if(data.IsNull()) return;
        var hudStatsView = TableScope.GetOrNull<HudStatsView>();
        
        if (hudStatsView != null)
        {
            hudStatsView.SetSkillScoreDataPojo(data);
            UpdateAICData(data);
        }
    }

    public void UpdateAICData(SkillScoreDataPojo.Root data)
    {
        // Does nothing unless AIC is enabled for the table.
        if (data.IsNull()) return;
        var aicEnabled = TableDataManager.IsAICEnabled();
        if (!aicEnabled) return;
        
        foreach (var (userId, playerSkillData) in data)
        {
            // The local user is skipped, and other ids are converted to int to find the seated
            // opponent.
            if (TableDataManager.UserId == userId) continue;
            var opponent = playersComponent.GetPlayerByUserId(Convert.ToInt32(userId));
            if (opponent != null && opponent.aicPlayerComponent != null)
            {
                // Missing membership or power flags are treated as false.
                var aicMemberData = new AicMemberData
                {
                    aicActiveMember = playerSkillData.AicMember ?? false,
                    membershipExpiryDate = playerSkillData.MembershipExpiryDate,
                    isPowerActive = playerSkillData.IsPowerActive ?? false,
                    powerUpEndTime = playerSkillData.PowerUpEndTime
                };
                // After the data is stored, the badge is toggled from the stored copy and the HUD
                // refreshes for every opponent updated.
                var aicPlayer = opponent.aicPlayerComponent;
                aicPlayer.SetAicMemberData(aicMemberData);
                aicPlayer.ToggleAICStatus(aicPlayer.playerAicMemberData.aicActiveMember, aicPlayer.playerAicMemberData.isPowerActive);
                var hudStatsView = TableScope.GetOrNull<HudStatsView>();
                if (hudStatsView != null)
                {
                    hudStatsView.SetHudStatsAICData();
                }
            }
        }
    }
    
    /// <summary>
    /// Wraps the bulk payload and hands it to listeners on SkillScoreBulkDataLoadedCallback.
    /// </summary>
    public void UpdateSkillScoreStatBulk(SkillScoreBulkDataPojo.Root data)
    {
        if(data.IsNull()) return;
        var skillScoreBulkData = new SkillScoreBulkDataImplementation
        {
            SkillScoreBulkDataPojo = data
        };
        AppLevelEvents.SkillScoreBulkDataLoadedCallback?.Invoke(skillScoreBulkData);
    }

    public void UpdateTrophyCabinet(OpponentTrophiesResponse data)
    {
        TableScope.Require<HudStatsView>().SetTrophyCabinetData(data);
    }

    public void UpdatePOYLeaderboard(PoyLeaderboardUserInfo poyLeaderboardUserInfo)
    {
        SkillScoreLeaderBoard.UpdatePoyLeaderboardInfo?.Invoke(poyLeaderboardUserInfo);
    }

    public void UpdateSkillScoreBoard(_PROJECT_NEW.ElveFen.Utility.SkillScoreBoard.SkillScoreDataVO data)
    {
        CPSkillScoreLeaderBoard.OnUpdateSkillScoreBoard?.Invoke(data);
    }

    /// <summary>
    /// Updates one opponent from a live AIC event. It returns early on missing details, on the
    /// local user, on an unknown player name or on a missing AIC component.
    /// </summary>
    public void HandleAICDetails(CentrifugeAICDetails aicData)
    {
        if (aicData?.AicDetails == null)
        {
            UnityLogger.Instance.Log("Class : " + GetType().Name + " aicData / AicDetails is null");
            return;
        }
        if (aicData.AicDetails.userId.ToString() == TableDataManager.UserId) return;
        if (playersComponent == null) return;
        
        var player = playersComponent.GetPlayerByName(aicData.AicDetails.userName);
        if (player == null) return;
        var playerAICComponent = player.aicPlayerComponent;
        if (playerAICComponent == null)
        {
            UnityLogger.Instance.Log("Class : " + GetType().Name + " playerComponent / aicPlayerComponent is null");
            return;
        }

        var aicMemberData = playerAICComponent.playerAicMemberData;
        // Shared by every case. It re-applies the badge from the component's stored member data.
        Action updateOpponentAICStatus = () =>
        {
            playerAICComponent.ToggleAICStatus(playerAICComponent.playerAicMemberData.aicActiveMember, playerAICComponent.playerAicMemberData.isPowerActive);
        };
        
        switch (aicData.type)
        {
            // Membership Expired/activated
            case "aicMembership":
            case "aicMembershipExpired":
                {
                    aicMemberData.aicActiveMember = aicData.AicDetails.aicActiveMember ?? false;
                    aicMemberData.membershipExpiryDate = aicData.AicDetails.aicExpiryDate;
                    playerAICComponent.SetAicMemberData(aicMemberData);
                    updateOpponentAICStatus();
                }
                break;
            
            // Power Up started
            case "aicPowerUp":
                {
                    aicMemberData.isPowerActive = aicData.AicDetails.powerUpActive ?? false;
                    aicMemberData.powerUpEndTime = aicData.AicDetails.powerUpExpiryTime;
                    playerAICComponent.SetAicMemberData(aicMemberData);
                    // When a power-up starts, the emoji is hidden and the badge changes in the
                    // activation animation's callback. An inactive power-up updates the badge at
                    // once.
                    if (playerAICComponent.playerAicMemberData.isPowerActive)
                    {
                        player.ToggleEmoji(false);
                        playerAICComponent.PlayOpponentPlayerActivateAnimation(updateOpponentAICStatus);    
                    }
                    else
                    {
                        updateOpponentAICStatus();
                    }
                }
                break;
            
            // Power Up ended
            case "aicPowerUpEnded":
                {
                    aicMemberData.isPowerActive = aicData.AicDetails.powerUpActive ?? false;
                    aicMemberData.powerUpEndTime = aicData.AicDetails.powerUpExpiryTime;
                    playerAICComponent.SetAicMemberData(aicMemberData);
                    updateOpponentAICStatus();
                }
                break;
            
            // Unknown types re-apply the component's current member data unchanged and refresh the
            // badge.
            default:
                UnityLogger.Instance.Log(
                    "Class : " + GetType().Name +
                    " unhandled AIC centrifuge event type '" + aicData.type + "' " +
                    $"for user {aicData.AicDetails.userId} — timestamps re-validated, status may change");
                playerAICComponent.SetAicMemberData(aicMemberData);
                updateOpponentAICStatus();
                break;
        }
        // The HUD's AIC view is refreshed after any handled case.
        var hudStatsView = TableScope.GetOrNull<HudStatsView>();
        if (hudStatsView != null)
        {
            hudStatsView.SetHudStatsAICData();
        }
    }

    /// <summary>
    /// Only a tournamentPaused message is shown, and any other message id or a null bean is
    /// ignored.
    /// </summary>
    private void CheckTableIsPaused(TournamentMessageBean data)
    {
        if (data == null) return;
        if (data.messageID == TourneyGameMessages.tournamentPaused)
            Scoped.Get<TournamentEvents>().ShowTournamentMessage(data);
    }
}
