/*
 * Takes tournament table events that arrive as bean objects and turns them into table state and
 * UI. Blind updates write the new blinds into TableDataManager, refresh the window title and show
 * a popup. Tournament messages are routed by message ID to popups, notifications, lotties, rank
 * screens and stage changes. Break, rebuy, deal, lobby and bounty beans each go to their own
 * handler. Most UI goes through the shared TournamentGenericPopup singleton, and some handlers
 * read its current popup type before hiding it, so the order in which events arrive matters. Two
 * private flags and SummaryBreakPopupShown carry break state from one event to the next.
 */
using System;
using System.Collections.Generic;
using _PROJECT_NEW.Components.Player_Component;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Overlays;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.State.AppStaticConfig;
using _PROJECT_NEW.Scripts.UnityUtils;
using CustomTitlebar;
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NorneVel;
using NorneVel.TableEvents.Constants;
using NorneVel.TableEvents.Enums;
using NorneVel.TableEvents.Model;
using NorneVel.TourneyLobbyEvents.Model;
using SyteNia;
using UnityEngine;
using Utils;
using VGExtension;
using static TournamentComponents.TournamentMessageData;

namespace _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI
{
    /// <summary>
    /// Singleton handler for tournament table events. The serialized components are set in the
    /// inspector, while the rebuy, countdown, deal and final-table lottie components are looked up
    /// through TableScope.
    /// </summary>
    public class TournamentEvents : GenericMonoSingleton<TournamentEvents>
    {
        [SerializeField] private PlayersComponent playersComponent;
        [SerializeField] private TournamentComponents.TournamentRankManager tournamentRankManager;
        [SerializeField] private TournamentComponents.TournamentNotificationComponent notificationComponent;
        [SerializeField] private TournamentComponents.ITMLottieComponent itmLottieComponent;
        [SerializeField] private TournamentComponents.BubbleLottieComponent bubbleLottieComponent;


        /// <summary>
        /// Looked up through TableScope.Require on every access and not stored in a field, so each
        /// use gets whatever component the current table scope holds.
        /// </summary>
        private TournamentComponents.TournamentRebuyComponent RebuyPopup =>
            TableScope.Require<TournamentComponents.TournamentRebuyComponent>();

        private TournamentComponents.TournamentCountDown CountDown =>
            TableScope.Require<TournamentComponents.TournamentCountDown>();

        private TournamentComponents.TournamentDealComponent DealPopup =>
            TableScope.Require<TournamentComponents.TournamentDealComponent>();

        private TournamentComponents.FTLottieComponent FinalTableLottie =>
            TableScope.Require<TournamentComponents.FTLottieComponent>();

        /// <summary>
        /// Holds the last bean passed to HandleMysteryBountyDistribution. Each call replaces it,
        /// including with null if null is passed.
        /// </summary>
        public MysteryBountyDistributionBean MysteryBountyDistributionBeanUpdated { get; private set; }

        /// <summary>
        /// Public access to the scope-resolved countdown. The handEndTimer message case uses it to
        /// start its timer.
        /// </summary>
        public TournamentComponents.TournamentCountDown TournamentCountDown => CountDown;

        /// <summary>
        /// Set to true once the break summary popup has been shown during a running break. It goes
        /// back to false when a break event arrives with a status other than RUNNING or
        /// BEFORE_START, so the summary appears at most once per break even when RUNNING events
        /// repeat.
        /// </summary>
        public bool SummaryBreakPopupShown
        {
            get;
            set;
        }
        
        /// <summary>
        /// Set when a scheduled-break pause popup is shown. HidePauseTournamentMessage acts only
        /// while this is true, and it clears the flag.
        /// </summary>
        private bool _isTournamentPause;
        /// <summary>
        /// True while the running break is a final-table break. While it is set,
        /// IsSummaryBreakEnable returns false.
        /// </summary>
        private bool _isFinalTableBreak;
        public static Action OnPrizeUpdate;
        public static Action OnRankUpdate;
        private int secondsInMinute = 60;
        /// <summary>
        /// Rich-text size used for the ante part of the blinds-up popup, which produces text like
        /// "&lt;size=10&gt;(ante)".
        /// </summary>
        private float anteFontSize = 10;

        protected override void OnSingletonAwake()
        {
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Picks the translated text by winner count. One name fills the single-player text and two
        /// names fill the two-player text. Any other count, including zero or a null list, uses the
        /// multi-player text with the count in place of names. For example, three winners give the
        /// multi-player text with 3 and the formatted amount. The notification shows for three
        /// seconds.
        /// </summary>
        private void ShowSpecialBountyNudge(List<string> winnerNames, double amount)
        {
            var formattedAmount = amount.Taxonomy(Conversions.CURRENCY.INTERNATIONAL, false, false, "DEFAULT", true);
            var nameCount = winnerNames?.Count ?? 0;
            var message = nameCount switch
            {
                1 => LanguageModule.GetTranslatedValue(
                    AppStringKey.TournamentMiniLobbyNotification_WonGoldenBounty_SinglePlayer, "", winnerNames[0], formattedAmount),
                2 => LanguageModule.GetTranslatedValue(
                    AppStringKey.TournamentMiniLobbyNotification_WonGoldenBounty_TwoPlayerPlayer, "", winnerNames[0], winnerNames[1],
                    formattedAmount),
                _ => LanguageModule.GetTranslatedValue(
                    AppStringKey.TournamentMiniLobbyNotification_WonGoldenBounty_MultiPlayerPlayer, "", nameCount, formattedAmount)
            };
            notificationComponent.ShowNotification(TournamentComponents.NotificationType.SpecialBountyAlert, message,
                duration: 3f);
        }

        public void GameReady(GameReadyBean gameReadyBean)
        {
        }

        /// <summary>
        /// Writes the new blinds into TableDataManager before anything else, so that
        /// UpdateTableTitle and the stack-in-big-blinds refresh both read the new values. The popup
        /// text is built afterwards. The sound plays on every update, including rollbacks.
        /// </summary>
        public void UpdateBlinds(UpdateBlindsBean updateBlindsBean)
        {
            Scoped.Get<SoundComponent>().PlayAudioClip(SoundType.BlindsUp, isTableEvent: true);

            TableDataManager.GameBigBlind = updateBlindsBean.bigBlind;
            TableDataManager.GameSmallBlind = updateBlindsBean.smallBlind;
            TableDataManager.Ante = updateBlindsBean.ante;
            UpdateTableTitle();

            // Stacks shown in big blinds depend on the big blind, so they are recomputed, but only
            // when that display setting is on.
            if (TableDataManager.IsShowStackInBB())
            {
                playersComponent.UpdateStackFromSettings();
            }

            string sb = updateBlindsBean.smallBlind.TaxonomyNoPrefix(Conversions.CURRENCY.INTERNATIONAL_SHORT);
            string bb = updateBlindsBean.bigBlind.TaxonomyNoPrefix(Conversions.CURRENCY.INTERNATIONAL_SHORT);
            // The ante is added only when it is positive. With ante 0 the popup text is just the
            // blinds; otherwise it becomes "sb/bb<size=10>(ante)". The ante part has no leading
            // space and no closing size tag.
            string ante = updateBlindsBean.ante > 0
                ? $"<size={anteFontSize}>({updateBlindsBean.ante.TaxonomyNoPrefix(Conversions.CURRENCY.INTERNATIONAL_SHORT)})"
                : string.Empty;

            // skip the always-shown "blinds +1" popup when blind was rolled back — the BlindRollBack popup
            // triggered by FT_BLIND_ROLLBACK already covers the message; double-stacking creates a queue race
            if (!updateBlindsBean.isBlindRollback)
            {
                var message = GetBlindsMessage(sb, bb, ante);
                var messagePopup = string.Empty;
                // The rebuy-last-level text becomes the popup's second line.
                if (updateBlindsBean.isRebuyLastlevel)
                {
                    messagePopup = LanguageModule.GetTranslatedValue(AppStringKey.TournamentConstant_RebuyLastLevelMessage);
                }

                // This assignment comes after the rebuy one, so when both flags are set the
                // multi-day final-level text replaces the rebuy text. It is skipped when the
                // multi-day event finishes by player count.
                if (updateBlindsBean.multiDayFinalLevel && !TableDataManager.IsMultiDayFinishByPlayerCount())
                {
                    var gameTable = TableDataManager.AppStaticConfig?.MultiDayGameTableConfig?.GameTable;
                    // Uses the config-driven key from MultiDayLastLevel when the game table config
                    // exists. If the config is missing, or that translation returns null, it falls
                    // back to the default final-level key.
                    messagePopup = (gameTable != null
                        ? LanguageModule.GetTranslatedValue(gameTable.MultiDayLastLevel.GetInAppStaticFormat(AppStringKey.TournamentConstant_MultiDayFinalLevelMessage))
                        : null) ?? LanguageModule.GetTranslatedValue(AppStringKey.TournamentConstant_MultiDayFinalLevelMessage);
                }



                // With no second line the popup shows only the blinds. In both branches the popup
                // lasts three seconds.
                if (string.IsNullOrEmpty(messagePopup))
                {
                    TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(TournamentComponents.TournamentPopupType.BlindsUp, message, seconds: 3f);
                }
                else
                {
                    TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(TournamentComponents.TournamentPopupType.BlindsUp, message, messagePopup, 3f);
                }
            }
        }
        
        /// <summary>
        /// Builds "GameName TableId - blinds" from the values stored in TableDataManager. The title
        /// is set only when it differs from the current one, so repeated dynamic-data updates with
        /// the same blinds leave the title bar alone.
        /// </summary>
        private static void UpdateTableTitle()
        {
             var sb = TableDataManager.GameSmallBlind.TaxonomyNoPrefix(Conversions.CURRENCY.INTERNATIONAL_SHORT);
             var bb = TableDataManager.GameBigBlind.TaxonomyNoPrefix(Conversions.CURRENCY.INTERNATIONAL_SHORT);
             // In the title the ante has a leading space and no size tag, unlike the popup text.
             var ante = TableDataManager.Ante > 0 ? $" ({TableDataManager.Ante.TaxonomyNoPrefix(Conversions.CURRENCY.INTERNATIONAL_SHORT)})" : string.Empty;
             var title = $"{TableDataManager.GameName} {TableDataManager.TableId} - {GetBlindsMessage(sb, bb, ante)}";
             if (TitlebarHandler.CurrentTitle != title)
             {
                 TitlebarHandler.SetTitle(title);
             }
        }
        /// <summary>
        /// Short-deck tables show only the big blind followed by the ante. All other tables show
        /// "sb/bb" followed by the ante. For example, sb "a", bb "b" and an empty ante give "a/b",
        /// or just "b" on short deck.
        /// </summary>
        private static string GetBlindsMessage(string sb, string bb, string ante)
        {
            if (TableDataManager.IsShortDeck())
            {
                return bb + ante;
            }

            return sb + "/" + bb + ante;
        }

        /// <summary>
        /// Always records the live stage. The felt is themed only when canUpdateFelt is true and a
        /// stage map exists; then the stage is mapped to a theme index and the theme reloads after
        /// both writes. ResetOnPrehand passes false, and so does the final-table break when its
        /// lottie is enabled.
        /// </summary>
        private static void AdvanceTournamentStage(TournamentStages stage, bool canUpdateFelt = true)
        {
            var shouldUpdateFelt = canUpdateFelt && TableDataManager.TourneyThemeProperties != null &&
                                   TableDataManager.TourneyThemeProperties.Stage != null;

            if (shouldUpdateFelt)
            {
                // If the stage is not in the map, TryGetValue sets the out value to 0, so
                // CurrentTournamentStage becomes 0.
                TableDataManager.TourneyThemeProperties.Stage.TryGetValue(stage,
                    out int currentTournamentStage);
                TableDataManager.CurrentTournamentStage = currentTournamentStage;
            }

            TableDataManager.SetTournamentLiveStage(stage);

            if (shouldUpdateFelt)
            {
                ThemeComponent.LoadTableTheme();
            }
        }
        
        /// <summary>
        /// Applies blinds taken from lobby data without any popup or sound, and ignores a null
        /// level. Stacks are refreshed only when the big blind actually changes.
        /// </summary>
        public void UpdateBlindsFromDynamicData(BlindLevel currentBlind)
        {
            if (currentBlind == null)
            {
                return;
            }
            if (TableDataManager.GameBigBlind != currentBlind.bigBlind)
            {
                TableDataManager.GameBigBlind = currentBlind.bigBlind;
                if (TableDataManager.IsShowStackInBB())
                {
                    playersComponent.UpdateStackFromSettings();
                }
            }

            if (TableDataManager.GameSmallBlind != currentBlind.smallBlind)
            {
                TableDataManager.GameSmallBlind = currentBlind.smallBlind;
            }

            // The ante is overwritten only when it is positive, so a level with ante 0 keeps the
            // previous ante in place.
            if (currentBlind.ante > 0)
            {
                TableDataManager.Ante = currentBlind.ante;
            }

            // Called every time; UpdateTableTitle itself skips the write when the text is
            // unchanged.
            UpdateTableTitle();
        }

        /// <summary>
        /// When the table pauses, this shows the final-table hand-for-hand popup only if the
        /// final-table flag is set and the table is not on a multi-day qualifier bubble; otherwise
        /// it shows the plain hand-for-hand popup. When the table is not pausing, it calls
        /// HidePopup with the Default type.
        /// </summary>
        public void HandleHandForHand(HandForHandBean handForHandBean)
        {
            if (handForHandBean.toPauseTable)
            {
                var popupType = handForHandBean.isHandForHandFinalTable && !handForHandBean.multiDayQualifierBubble
                    ? TournamentComponents.TournamentPopupType.HandForHandFinalTable
                    : TournamentComponents.TournamentPopupType.HandForHand;
                TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(popupType, AppStringKey.key_table_pause_msg_hand_for_hand);
            }
            else
            {
                TournamentComponents.TournamentGenericPopup.Instance.HidePopup(TournamentComponents.TournamentPopupType.Default);
            }
        }

        /// <summary>
        /// Routes each message by ID. Several cases resolve their text the same way: if locId maps
        /// to a key in TournamentTableMessage, the translated key is shown; otherwise the raw
        /// message is shown. Durations of 3 are used for short popups and -1 for the others.
        /// </summary>
        public void ShowTournamentMessage(TournamentMessageBean tournamentMessageBean)
        {
            UnityLogger.Instance.Log("TournamentEvents, ShowTournamentMessageBean: messageID: " + tournamentMessageBean.messageID + ", message: " + tournamentMessageBean.message);
            switch (tournamentMessageBean.messageID)
            {
                case TourneyGameMessages.eliminated:
                    return; //handled in Player Component 
                case TourneyGameMessages.disconnectedPlayerEliminated:
                    return; // handled in Beep and disconnect event 
                // Hides the deal button first. On multi-day qualifier tables the player gets a
                // qualifier-completed popup and the table is cleared as qualified. On all other
                // tables the finished popup opens.
                case TourneyGameMessages.bustedFromTable:
                {
                     ToggleDealButton(false);
                    if (TableDataManager.IsMultiDayQualifierTable())
                    {
                        if (TableDataManager.ParentTourneyDetails == null)
                        {
                            TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(
                                TournamentComponents.TournamentPopupType.Finished, AppStringKey.TournamentConstant_QualifierCompleted, null, -1f);
                            Scoped.Get<EventResponseHandler>().ClearTable(TournamentComponents.TableClosedType.TournamentQualified); // For backward compatibility
                        }
                        else
                        {
                            
                            string prefix = LanguageModule.GetTranslatedValue(AppStringKey.TournamentConstant_WillResumeOn) ;
                            // The resume text joins the parent tournament name, the translated
                            // prefix and the parent start time converted to local time.
                            var message = $"{TableDataManager.ParentTourneyDetails.tournamentName} {prefix} {GameUtils.ConvertTimestampToLocalTime(TableDataManager.ParentTourneyDetails.startTime.ToString())}";
                            TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(
                                TournamentComponents.TournamentPopupType.Finished, AppStringKey.TournamentConstant_QualifierCompleted, message, -1f);
                            Scoped.Get<EventResponseHandler>().ClearTable(TournamentComponents.TableClosedType.TournamentQualified); // For backward compatibility   
                        }
                    }
                    else
                    {
                    Scoped.Get<TournamentPopups>().ToggleFinishedPopup(true);
                    }
                    break;
                }
                // Chooses the end screen. The ticket path wins over the prize path. Then a
                // positive prize or bounty leads to bubble protection or a rank screen. Otherwise
                // the bust-out screen shows. For example, rank 2 with prize 100 and no protection
                // gives SetWinnerRank, rank 5 gives SetInTheMoneyRank, and prize 0, bounty 0 and
                // no ticket give SetBurstOutRank.
                case TourneyGameMessages.winner:
                {
                    ToggleDealButton(false);
                    // Celebrate when the prize coin type is a tournament ticket, the ticket ID is
                    // present and positive, or the satellite-refund flag is true. A null ticketId
                    // does not match "is > 0".
                    var shouldCelebrate = (tournamentMessageBean.prizeCoinTypeId == (int)CoinType.TOURNEYTICKET ||
                                          tournamentMessageBean.ticketId is > 0) ||
                                          tournamentMessageBean.isSattyTicketRefund == true;
                    // Ranks 1 to 3 count as top ranks; for example, rank 4 does not.
                    var isTopRank = tournamentMessageBean.rank is 1 or 2 or 3;
                    var isPlayerBubbleProtected = tournamentMessageBean.isPlayerBubbleProtected;

                    if (shouldCelebrate)
                    {
                        if(TableDataManager.IsMultiDayQualifierTable())
                            SetMultiDay(tournamentMessageBean, isTopRank);
                        else
                            SetRankForTicket(tournamentMessageBean, isTopRank);

                    }
                    else if (tournamentMessageBean.prize > 0 || tournamentMessageBean.totalUserBounty > 0)
                    {
                        // Only a true value takes the bubble-protection screen.
                        if (isPlayerBubbleProtected is true)
                        {
                            SetBubbleProtection(tournamentMessageBean);
                        }
                        else
                        {
                            SetRankForPrize(tournamentMessageBean, isTopRank);
                        }
                    }
                    else
                    {
                        tournamentRankManager.SetBurstOutRank(tournamentMessageBean);
                    }
                    break;
                }
                // Except on multi-day qualifier tables, the ITM lottie plays only when mystery
                // bounty is off, the lottie feature is on and no rank popup is open. The bubble
                // lottie is stopped first. In every other case a notification with a sound is
                // shown instead. The stage always advances to IN_THE_MONEY, qualifier tables
                // included.
                case TourneyGameMessages.moneyBubble:
                {
                    bool? isItmLottieFeatureEnabled = TableDataManager.AppStaticConfig?.TournamentConfig?.itmLottie?.featureEnabled;
                    // A missing config at any level counts as disabled.
                    bool isItmLottieFeatureEnabledLocal = isItmLottieFeatureEnabled ?? default;
                    bool isMBEnabled = TableDataManager.IsMysteryBountyEnable();
                    if (!TableDataManager.IsMultiDayQualifierTable())
                    {
                        if (!isMBEnabled && isItmLottieFeatureEnabledLocal && !GameState.IsRankPopupActive)
                        {
                            bubbleLottieComponent.StopLottie();
                            itmLottieComponent.ShowLottie(true);
                        }
                        else
                        {
                            // The text is chosen in this order: the mystery-bounty ITM text when
                            // that setting is on, then the key mapped from locId, then the raw
                            // message.
                            var message = TableDataManager.IsMysteryBountyShowYouAreInITMEnabled()
                                ? LanguageModule.GetTranslatedValue(AppStringKey.TournamentMiniLobbyNotification_InTheMoneyGoldenBounty)
                                : (tournamentMessageBean.locId is { } locId && GameEngineLocalizationSupport.TournamentTableMessage.TryGetValue(locId, out var itmMessageKey)
                                    ? LanguageModule.GetTranslatedValue(itmMessageKey)
                                    : tournamentMessageBean.message);
                            notificationComponent.ShowNotification(TournamentComponents.NotificationType.InTheMoney, message);
                            Scoped.Get<SoundComponent>().PlayAudioClip(SoundType.UserRewardAchievementSound, isTableEvent: true);
                        }
                    }
                    AdvanceTournamentStage(TournamentStages.IN_THE_MONEY);
                    break;
                }
                case TourneyGameMessages.congratulationTicket:
                    // The table is cleared as cancelled before the popup is shown. An empty
                    // message falls back to the default cancelled text.
                    Scoped.Get<EventResponseHandler>().ClearTable(TournamentComponents.TableClosedType.TournamentCancelled);  
                    if (string.IsNullOrEmpty(tournamentMessageBean.message))
                    {
                        TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(
                            TournamentComponents.TournamentPopupType.TournamentCancelled, AppStringKey.TournamentConstant_TournamentCancelledMessgae);
                    }
                    else
                    {
                        TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(
                            TournamentComponents.TournamentPopupType.TournamentCancelled, tournamentMessageBean.message);
                    }
                    break;
                // All three deal messages clear the default popup, the deal popup and the break
                // popup, then show the deal popup for three seconds.
                case TourneyGameMessages.dealNotification:
                case TourneyGameMessages.dealRejected:
                case TourneyGameMessages.dealFinalize:
                    TournamentComponents.TournamentGenericPopup.Instance.HidePopup(TournamentComponents.TournamentPopupType.Default);
                    DealPopup.TogglePopUp(false);
                    Scoped.Get<TournamentPopups>().HideBreakPopup();
                    if (tournamentMessageBean.locId is { } dealLocId && GameEngineLocalizationSupport.TournamentTableMessage.TryGetValue(dealLocId, out AppStringKey key))
                    {
                        TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(TournamentComponents.TournamentPopupType.Deal, key, seconds: 3f);
                    }
                    else
                    {
                        TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(TournamentComponents.TournamentPopupType.Deal, tournamentMessageBean.message, seconds: 3f);
                    }

                    // The deal button is hidden for finalize and notification messages, but not
                    // for rejected ones.
                    if (tournamentMessageBean.messageID == TourneyGameMessages.dealFinalize || tournamentMessageBean.messageID == TourneyGameMessages.dealNotification)
                    {
                        ToggleDealButton(false);
                    }

                    break;
                case TourneyGameMessages.dealInProgress:
                {
                    // The bean must carry both the deal start time and the acceptance time; both
                    // are read through the null-forgiving operator.
                    int time = DealPopup.GetDealMakingTime(tournamentMessageBean.dealStartTime!.Value, tournamentMessageBean.dealAcceptanceTime!.Value);
                    Scoped.Get<TournamentPopups>().ShowDealInProgressPopup(time);
                    break;
                }
                case TourneyGameMessages.handEndTimer:
                    // The bean must carry countDownTime. The value is cast to int before the
                    // countdown starts.
                    TournamentCountDown.ShowPopup((int) tournamentMessageBean.countDownTime!.Value);
                    break;
                case TourneyGameMessages.starPlayerRegistration:
                {
                    string msg = LanguageModule.GetTranslatedValue(AppStringKey.TournamentMiniLobbyNotification_JoinedTournament);
                    // The player name is wrapped in a gradient tag and placed before the
                    // translated "joined" text.
                    notificationComponent.ShowNotification(TournamentComponents.NotificationType.StarPlayerRegistration,
                        "<gradient>" + tournamentMessageBean.userName + "</gradient> " + msg);

                    break;
                }
                case TourneyGameMessages.tournamentPaused:
                    TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(TournamentComponents.TournamentPopupType.TournamentPaused, AppStringKey.TournamentConstant_TournamentPausedMessage);
                    break;
                // A resume message takes no action in this method.
                case TourneyGameMessages.tournamentResumed:
                    break;
                case TourneyGameMessages.forHand:
                case TourneyGameMessages.forHandTable:
                     TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(
                    TournamentComponents.TournamentPopupType.HandForHand,
                    AppStringKey.TournamentConstant_HandForHand, null, -1f);
                        break;   
                case TourneyGameMessages.tournamentBreakScheduled:
                {
                    // The data is JSON that deserializes to TablePauseData. Null data or a null
                    // result ends the case without a popup.
                    if (tournamentMessageBean.data == null) break;
                    var tableData = JsonConvert.DeserializeObject<TablePauseData>(tournamentMessageBean.data);
                    if (tableData == null) break;

                    // Should not show pause notification for same time break to long
                    var datetimeToResume = DateTimeOffset.FromUnixTimeMilliseconds(tableData.NextPauseData.EpochTimeToResume).ToLocalTime().DateTime;
                    // The popup is skipped when the resume time has already passed and there is no
                    // resume location. A break scheduled with a location is still shown even when
                    // its time has passed.
                    if (datetimeToResume < DateTime.Now && string.IsNullOrEmpty(tableData.ResumeLocation))
                    {
                        break;
                    }

                    var time = GameUtils.ToFriendlyDateTimeString(datetimeToResume);
                    if (!string.IsNullOrEmpty(tableData.ResumeLocation) ){ // scheduled breaks message need to be here , send by admin
                        var adminStaticMsg = LanguageModule.GetTranslatedValue(AppStringKey.TournamentConstant_TournamentPaused);
                        var pausedMessage = $"{adminStaticMsg} {time}";
                        // The location is appended as " in {location}." and is not translated.
                        pausedMessage = pausedMessage + $" in {tableData.ResumeLocation}.";
                        TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(TournamentComponents.TournamentPopupType.TournamentPaused, pausedMessage, seconds: -1);
                    }else{ // else it's scheduled by the user itself 
                        TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(TournamentComponents.TournamentPopupType.TournamentPaused, AppStringKey.TournamentConstant_TournamentPausedWithTime, string.Empty, seconds: -1, args: time);
                    }
                    // Setting this lets a later non-final-table running break clear the pause
                    // popup through HidePauseTournamentMessage.
                    _isTournamentPause = true;
                    break;
                }
                case TourneyGameMessages.blindRollback:
                {
                    bool? featureEnabled = TableDataManager.AppStaticConfig?.TournamentConfig?.ftRollback?.featureEnabled;
                    // The case ends unless the ftRollback feature is explicitly true in config.
                    if (featureEnabled != true)
                        break;

                    // Only a true blindRollback gives rollback text; false or null gives the
                    // blind-forward popup. The average stack in big blinds is passed as the popup
                    // argument. UpdateBlinds skips its own popup for rollbacks, so only this popup
                    // describes the change.
                    bool isBlindRollback = tournamentMessageBean.blindRollback == true;
                    var messageKey = isBlindRollback ? AppStringKey.TournamentConstant_BlindRollBackMessage : AppStringKey.TournamentConstant_BlindForwardMessage;
                    var popupType = isBlindRollback ? TournamentComponents.TournamentPopupType.BlindRollBack : TournamentComponents.TournamentPopupType.BlindForward;

                    TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(popupType, messageKey, string.Empty, -1f, true, tournamentMessageBean.averageStackInBB);
                    break;
                }
                // Both registration messages advance the stage with the felt theme reload allowed.
                case TourneyGameMessages.acceptedPlayerRegisteredToThisTable:
                    AdvanceTournamentStage(TournamentStages.TOUR_START);
                    break;
                case TourneyGameMessages.ongoingPlayerRegisteredToThisTable:
                    AdvanceTournamentStage(TournamentStages.LATE_REG_FINISHED);
                    break;
                case TourneyGameMessages.finalTableBreak:
                {
                    // Marks the table as the final table. When the final-table lottie is enabled,
                    // the felt is not updated here; the running-break path loads the final-table
                    // theme one second later instead.
                    TableDataManager.IsTournamentFinalTable = true;
                    bool? isLottieEnabled = TableDataManager.AppStaticConfig?.TournamentConfig?.ftBreak?.lottieEnabled;
                    bool isLottieEnabledLocal = isLottieEnabled ?? default;
                    AdvanceTournamentStage(TournamentStages.FINAL_TABLE, !isLottieEnabledLocal);
                    break;
                }
                case TourneyGameMessages.bubbleLottiePlay:
                {
                    bool? isBubbleLottieFeatureEnabled =
                        TableDataManager.AppStaticConfig?.TournamentConfig?.bubbleLottie?.featureEnabled;
                    // A missing or false feature flag skips the bubble lottie, and so does an ITM
                    // lottie that is already playing, so the two never play together.
                    if (!isBubbleLottieFeatureEnabled.GetValueOrDefault() || itmLottieComponent.IsPlaying) break;
                    UnityLogger.Instance.Log($"TournamentEvents: Bubble lottie play triggered from case : {tournamentMessageBean.messageID.ToString()}");
                    bubbleLottieComponent.ShowLottie(true);
                    break;
                }
                case TourneyGameMessages.itmLottieHide:
                    // Shows a three-second popup of the final-table hand-for-hand type, using the
                    // mapped key or the raw text.
                    if (tournamentMessageBean.locId is { } lottieLocId && GameEngineLocalizationSupport.TournamentTableMessage.TryGetValue(lottieLocId, out var summaryKeyTreatement))
                    {
                        TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(TournamentComponents.TournamentPopupType.HandForHandFinalTable, summaryKeyTreatement, seconds: 3f);
                    }
                    else
                    {
                        TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(TournamentComponents.TournamentPopupType.HandForHandFinalTable, tournamentMessageBean.message, seconds: 3f);
                    }
                    break;
                case TourneyGameMessages.moveYourSelf:
                        // Shows a Default-type popup with a duration of -1, using the mapped key
                        // or the raw text.
                        if (tournamentMessageBean.locId is { } moveLocId && GameEngineLocalizationSupport.TournamentTableMessage.TryGetValue(moveLocId, out var textKey))
                        {
                            TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(TournamentComponents.TournamentPopupType.Default, textKey, seconds: -1f);
                        }
                        else
                        {
                            TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(TournamentComponents.TournamentPopupType.Default, tournamentMessageBean.message, seconds: -1f);
                        }
                        break;
                case TourneyGameMessages.specialBountyWon:
                case TourneyGameMessages.specialBountyLost:
                {
                    // The data must deserialize to SpecialBountyAlertData. The app-level event
                    // receives the raw bean, and the golden-bounty nudge is shown only when that
                    // feature is enabled.
                    if (tournamentMessageBean.data == null) break;
                    var parsed = JsonConvert.DeserializeObject<SpecialBountyAlertData>(tournamentMessageBean.data);
                    if (parsed == null) break;
                    AppLevelEvents.OnSpecialBountyAlert?.Invoke(tournamentMessageBean);
                    if (TableDataManager.IsMysteryBountyGoldenBountyEnabled())
                        ShowSpecialBountyNudge(parsed.WinnerNames, parsed.BountyAmount);
                    break;
                }

                case TourneyGameMessages.mysteryBountyNotification:
                    // An empty message ends the case before locId is checked, so a mappable locId
                    // alone does not show the popup.
                    if (string.IsNullOrEmpty(tournamentMessageBean.message)) break;
                    if (tournamentMessageBean.locId is { } mbPauseLocId && GameEngineLocalizationSupport.TournamentTableMessage.TryGetValue(mbPauseLocId, out var mbPauseKey))
                    {
                        TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(TournamentComponents.TournamentPopupType.TablePausedForMysteryBounty, mbPauseKey, seconds: -1f);
                    }
                    else
                    {
                        TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(TournamentComponents.TournamentPopupType.TablePausedForMysteryBounty, tournamentMessageBean.message, seconds: -1f);
                    }
                    break;
                case TourneyGameMessages.mysteryBountyReconnectionNotification:
                    // The event is raised before the empty-message check, so listeners get it even
                    // when no popup is shown.
                    AppLevelEvents.MysteryBountyReconnectionNotification?.Invoke(tournamentMessageBean);
                    if (string.IsNullOrEmpty(tournamentMessageBean.message)) break;
                    if (tournamentMessageBean.locId is { } mbLocId && GameEngineLocalizationSupport.TournamentTableMessage.TryGetValue(mbLocId, out var mbKey))
                    {
                        TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(TournamentComponents.TournamentPopupType.MysteryBountyNotification, mbKey, seconds: -1f);
                    }
                    else
                    {
                        TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(TournamentComponents.TournamentPopupType.MysteryBountyNotification, tournamentMessageBean.message, seconds: -1f);
                    }
                    break;
                case TourneyGameMessages.mysteryBountyUpdateNotification:
                    // The data is parsed as a JSON object. When "isPause" is missing it counts as
                    // true. An explicit false hides the pause-update popup, and the break inside
                    // the try block ends the whole case. Parse errors are logged, and the code
                    // then falls through to showing the message.
                    if (!string.IsNullOrEmpty(tournamentMessageBean.data))
                    {
                        try
                        {
                            var parsedData = JObject.Parse(tournamentMessageBean.data);
                            var isPause = parsedData["isPause"]?.Value<bool>() ?? true;
                            if (!isPause)
                            {
                                TournamentComponents.TournamentGenericPopup.Instance.HidePopup(TournamentComponents.TournamentPopupType.MysteryBountyHandForHandPauseUpdate);
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            UnityLogger.Instance.Error(ex);
                        }
                    }
                    if (string.IsNullOrEmpty(tournamentMessageBean.message)) break;
                    if (tournamentMessageBean.locId is { } mbUpdateLocId && GameEngineLocalizationSupport.TournamentTableMessage.TryGetValue(mbUpdateLocId, out var mbUpdateKey))
                    {
                        TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(TournamentComponents.TournamentPopupType.MysteryBountyHandForHandPauseUpdate, mbUpdateKey, seconds: -1f);
                    }
                    else
                    {
                        TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(TournamentComponents.TournamentPopupType.MysteryBountyHandForHandPauseUpdate, tournamentMessageBean.message, seconds: -1f);
                    }
                    break;
                default:
                    // Unknown message IDs produce a three-second popup, and only when the message
                    // is not empty.
                    if (!string.IsNullOrEmpty(tournamentMessageBean.message))
                    {
                        if (tournamentMessageBean.locId is { } localizationKey && GameEngineLocalizationSupport.TournamentTableMessage.TryGetValue(localizationKey, out var defaultKey))
                        {
                            TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(TournamentComponents.TournamentPopupType.Default, defaultKey, seconds: 3f);
                        }
                        else
                        {
                            TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(TournamentComponents.TournamentPopupType.Default, tournamentMessageBean.message, seconds: 3f);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Tickets use the in-the-money screen with the ticket flag set, whatever the rank.
        /// </summary>
        private void SetRankForTicket(TournamentMessageBean tournamentMessageBean, bool isTopRank)
        {
            tournamentRankManager.SetInTheMoneyRank(tournamentMessageBean, isTicket: true);
        }

        /// <summary>
        /// Multi-day qualifier results go to the rank manager with the flag set to true.
        /// </summary>
        private void SetMultiDay(TournamentMessageBean tournamentMessageBean, bool isTopRank)
        {
            tournamentRankManager.SetMultiDay(tournamentMessageBean, true);
        }

        private void SetBubbleProtection(TournamentMessageBean tournamentMessageBean)
        {
            tournamentRankManager.SetBubbleProtection(tournamentMessageBean);
        }

        /// <summary>
        /// Ranks 1 to 3 get the winner screen; every other paid rank gets the in-the-money screen.
        /// </summary>
        private void SetRankForPrize(TournamentMessageBean tournamentMessageBean, bool isTopRank)
        {
            if (isTopRank)
            {
                tournamentRankManager.SetWinnerRank(tournamentMessageBean);
            }
            else
            {
                tournamentRankManager.SetInTheMoneyRank(tournamentMessageBean);
            }
        }

        /// <summary>
        /// Reads breakStatus as a string. "RUNNING" shows or refreshes the break, "BEFORE_START"
        /// shows the pre-break notice, and any other value ends the break. The TournamentBreak app
        /// event is raised after the switch for every status.
        /// </summary>
        public void ShowTournamentBreak(TournamentBreakBean tournamentBreakBean)
        {
            switch (tournamentBreakBean.breakStatus)
            {
                case "RUNNING":
                    var currentPopup = TournamentComponents.TournamentGenericPopup.Instance.GetCurrentPopupType();
                    // A blind rollback or forward popup stays on screen; any other popup is
                    // hidden.
                    if (currentPopup != TournamentComponents.TournamentPopupType.BlindRollBack && currentPopup != TournamentComponents.TournamentPopupType.BlindForward)
                    {
                        TournamentComponents.TournamentGenericPopup.Instance.HidePopup(TournamentComponents.TournamentPopupType.Default);
                    }
                    // Both timestamps are strings of Unix milliseconds. A null or unparsable end
                    // time skips all break popups, but the dealer icon is still refreshed.
                    if (tournamentBreakBean.breakEndTimeStamp != null &&
                        long.TryParse(tournamentBreakBean.breakEndTimeStamp, out long breakEndTimeStamp))
                    {
                        // Whole seconds left, rounded down. For example, 90,500 ms left gives
                        // 90.5, which becomes 90. An end time that has already passed gives a
                        // negative value, such as -1,200 ms giving -2.
                        double seconds = Math.Floor((breakEndTimeStamp - DateTimeOffset.Now.ToUnixTimeMilliseconds()) / 1000.0);
                        bool? isFtBreakFeatureEnabled = TableDataManager.AppStaticConfig?.TournamentConfig?.ftBreak?.featureEnabled;
                        bool isFtBreakFeatureEnabledLocal = isFtBreakFeatureEnabled ?? default;
                        bool? isFtBreakLottieEnabled = TableDataManager.AppStaticConfig?.TournamentConfig?.ftBreak?.lottieEnabled;
                        bool isLottieEnabledLocal = isFtBreakLottieEnabled ?? default;
                        if (isFtBreakFeatureEnabledLocal && tournamentBreakBean.isFinalTableBreak)
                        {
                            // Unity's Invoke calls LoadFinalTableTheme by name after a one-second
                            // delay.
                            Invoke(nameof(LoadFinalTableTheme), 1); //to update felt in lobby sequence
                            if (tournamentBreakBean.breakStartTimeStamp != null &&
                                long.TryParse(tournamentBreakBean.breakStartTimeStamp, out long breakStartTimeStamp))
                            {
                                // The lottie plays only when the break started less than 15 whole
                                // seconds ago. For example, 10,000 ms since the start gives 10 and
                                // the lottie plays; 20,000 ms gives 20 and it does not.
                                double secondsDifference = Math.Floor((DateTimeOffset.Now.ToUnixTimeMilliseconds() - breakStartTimeStamp) / 1000.0);
                                if (secondsDifference < 15 && isLottieEnabledLocal)
                                {
                                    FinalTableLottie.ShowFTLottie();
                                }
                            }

                            _isFinalTableBreak = true;
                            Scoped.Get<TournamentPopups>().ShowFTBreakPopup((int) seconds);
                        }
                        else
                        {
                            // For a normal break, this clears the final-table flag and removes any
                            // scheduled-pause popup before the break popup opens.
                            _isFinalTableBreak = false;
                            HidePauseTournamentMessage();
                            var tournamentPopups = Scoped.Get<TournamentPopups>();
                            // Unity's implicit bool conversion is false for a null or destroyed
                            // object.
                            if (tournamentPopups)
                            {
                                tournamentPopups.ShowTournamentBreakPopup((int) seconds);
                            }

                            // Shown once per break. The flag is reset only by a break event whose
                            // status is neither RUNNING nor BEFORE_START.
                            if (!SummaryBreakPopupShown && IsSummaryBreakEnable())
                            {
                                tournamentPopups.ShowTournamentBreakSummaryPopup();
                                SummaryBreakPopupShown = true;
                            }
                        }
                    }

                    // The dealer icon is redrawn only when a current dealer exists.
                    if (playersComponent.CurrentDealer.IsNull()) break;
                    playersComponent.CurrentDealer .ShowDealerIcon(playersComponent.playersCount);
                    break;
                case "BEFORE_START":
                    TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(TournamentComponents.TournamentPopupType.PreBreak, AppStringKey.TournamentConstant_PreBreakMessage);
                    break;
                default:
                    TournamentComponents.TournamentGenericPopup.Instance.HidePopup(TournamentComponents.TournamentPopupType.Default);
                    Scoped.Get<TournamentPopups>().HideBreakPopup();
                    // Resetting the flag lets the summary popup show again in the next break.
                    SummaryBreakPopupShown = false;
                    break;
            }
            AppLevelEvents.TournamentBreak?.Invoke(tournamentBreakBean);
        }

        public void UpdateTourneyDetails(object data)
        {
            // Dispatches on the runtime type of the data: prize lists update the paid places and
            // rank lists update the rank places. Any other type, and null, is ignored.
            switch (data)
            {
                case TourneyPrizeListBean tourneyPrizeListBean:
                    Scoped.Get<TournamentComponents.TournamentInfoComponent>().UpdatePaidPlaces(tourneyPrizeListBean);
                    break;
                case TourneyRankListBean tourneyRankListBean:
                    Scoped.Get<TournamentComponents.TournamentInfoComponent>().UpdateRankPlaces(tourneyRankListBean);
                    break;
            }
        }

        /// <summary>
        /// A null bean is logged and ignored. When the rebuy timer has finished, the method hides
        /// the default popup and the rebuy modal and clears the caption on every listed seat. Seat
        /// IDs are 1-based, so seat 3 maps to player index 2.
        /// </summary>
        public void ShowRebuyModal(ReBuyTimerBean reBuyTimerBean)
        {
            if (reBuyTimerBean == null)
            {
                UnityLogger.Instance.Log("Class : " + this.GetType().Name + " reBuyTimerBean object is null");
                return;
            }

            if (RebuyPopup == null)
            {
                UnityLogger.Instance.Log("Class : " + this.GetType().Name + " tournamentRebuyComponent Ref is either destroyed or null");
            }

            if (reBuyTimerBean.isRebuyTimerFinished)
            {
                TournamentComponents.TournamentGenericPopup.Instance.HidePopup(TournamentComponents.TournamentPopupType.Default);
                RebuyPopup.HideRebuyModal();
                foreach (UserSeatBean seatBean in GameState.GetPlayerList())
                {
                    PlayerComponent player = playersComponent.GetPlayerComponent(seatBean.seatId - 1);
                    if (player != null)
                    {
                        player.SetStatus(SeatCaption.None);
                    }
                    else
                    {
                        UnityLogger.Instance.Log(
                            $"Class : {this.GetType().Name} player Ref is null, seatId: {seatBean.seatId - 1}");
                    }
                }
            }
            else
            {
                // For each pending seat, the rebuy modal opens only for the current user's seat
                // and only when CheckResponsibleGaming returns false. Every other pending seat,
                // and the current user's seat when that check returns true, gets the waiting
                // caption and the rebuy popup.
                foreach (int pendingSeatId in reBuyTimerBean.pendingRebuySeatIds)
                {
                    if (GenericMonoSingleton<ScriptReferenceManager>.Instance.ResponsibleGamingManager == null)
                    {
                        UnityLogger.Instance.Log("Class : " + this.GetType().Name + " ResponsibleGamingManager Ref is null");
                    }
                    if (pendingSeatId == GameState.CurrentUserSeatId &&
                        GenericMonoSingleton<ScriptReferenceManager>.Instance.ResponsibleGamingManager
                            .CheckResponsibleGaming() == false)
                    {
                        RebuyPopup.ShowRebuyModal(reBuyTimerBean);
                    }
                    else
                    {
                        PlayerComponent player = playersComponent.GetPlayerComponent(pendingSeatId - 1);
                        if (player == null)
                        {
                            UnityLogger.Instance.Log(
                                $"Class: {this.GetType().Name}, player is null , SeatId{pendingSeatId - 1}");
                        }
                        else
                        {
                            player.SetStatus("WaitingForReBuy");
                        }
                        TournamentComponents.TournamentGenericPopup.Instance.ShowPopup(TournamentComponents.TournamentPopupType.Rebuy, AppStringKey.TournamentConstant_TournamentRebuyMessgae);
                    }
                }
            }
        }

        /// <summary>
        /// Matches substrings case-sensitively, checking "Success" before "Fail". A message
        /// containing neither shows nothing. A success also records an analytics event with the
        /// entry fee, game name and list type.
        /// </summary>
        public void ShowRebuyMessage(ReBuyBean reBuyBean)
        {
            if (reBuyBean == null)
            {
                return;
            }

            if (reBuyBean.message == null)
            {
                return;
            }

            if (reBuyBean.message.Contains("Success"))
            {
                LobbyTrackEventManager.ReBuySuccessful(new AutoRebuyGAParam(TableDataManager.TourneyEntryFee, TableDataManager.GameName, TableDataManager.ListType));
                NotificationHandler.ShowNotification(LanguageModule.GetTranslatedValue(AppStringKey.TournamentConstant_RebuySuccess), GenericNotificationComponent.NotificationType.Success);
            }
            else if (reBuyBean.message.Contains("Fail"))
            {
                NotificationHandler.ShowNotification(LanguageModule.GetTranslatedValue(AppStringKey.TournamentConstant_RebuyFailed), GenericNotificationComponent.NotificationType.Error);
            }
        }

        public void ShowTourneyDetails()
        {
            Scoped.Get<TournamentComponents.TournamentInfoComponent>().ShowPopup();
        }

        /// <summary>
        /// Passes straight to the scope-resolved deal component.
        /// </summary>
        public void ToggleDealButton(bool isActive)
        {
            DealPopup.ToggleDealButton(isActive);
        }

        /// <summary>
        /// Acts only on tournament tables. Before each hand it hides persistent popups and the
        /// rebuy modal, then clears the caption on every listed seat using the 1-based seat ID
        /// minus one.
        /// </summary>
        public void ResetOnPrehand(PreHandStartInfoBean preHandStartInfoBean)
        {
            if (TableDataManager.IsTourney)
            {
                TournamentComponents.TournamentGenericPopup.Instance.HideAllPersistentPopups();
                RebuyPopup.HideRebuyModal();
                foreach (UserSeatBean seatBean in GameState.GetPlayerList())
                {
                    playersComponent.GetPlayerComponent(seatBean.seatId - 1).SetStatus(SeatCaption.None);
                }

                // The final-table flag latches: once true, it stays true here, and otherwise it is
                // set from the current stage.
                if (!TableDataManager.IsTournamentFinalTable)
                {
                    TableDataManager.IsTournamentFinalTable =
                        (preHandStartInfoBean.tournamentCurrentStage == TournamentStages.FINAL_TABLE);
                }

                // A null stage is skipped. A known stage is recorded without reloading the felt.
                if (preHandStartInfoBean.tournamentCurrentStage != null)
                {
                    AdvanceTournamentStage(preHandStartInfoBean.tournamentCurrentStage.Value, false);
                }
            }
        }

        public void HandleDealDetails(DealDetailsBean dealDetailsBean)
        {
            DealPopup.UpdateDealPopUpData(dealDetailsBean);
        }

        /// <summary>
        /// Returns without doing anything when the info component or the bean is missing.
        /// </summary>
        public void UpdateMiniLobbyData(DynamicLobbyDataBean dynamicLobbyDataBean)
        {
            var tournamentInfo = Scoped.Get<TournamentComponents.TournamentInfoComponent>();
            if (tournamentInfo == null || dynamicLobbyDataBean == null) return;
            tournamentInfo.UpdateTournamentDetails(dynamicLobbyDataBean);
        }

        public void UpdateUserData(UserDynamicLobbyDataBean userDynamicLobbyDataBean)
        {
            Scoped.Get<TournamentComponents.TournamentInfoComponent>().UpdateUserRank(userDynamicLobbyDataBean);
        }

        /// <summary>
        /// Reached through Invoke by name from the final-table break. It applies the final-table
        /// theme index and reloads the theme but does not change the live stage. A stage missing
        /// from the map gives index 0.
        /// </summary>
        private void LoadFinalTableTheme()
        {
            if (TableDataManager.TourneyThemeProperties != null && TableDataManager.TourneyThemeProperties.Stage != null)
            {
                TableDataManager.TourneyThemeProperties.Stage.TryGetValue(TournamentStages.FINAL_TABLE,
                    out int currentTournamentStage);
                TableDataManager.CurrentTournamentStage = currentTournamentStage;
                ThemeComponent.LoadTableTheme();
            }
        }

        /// <summary>
        /// Does nothing unless a scheduled-break pause popup was shown. It resets the popup type to
        /// default before hiding, then clears the flag.
        /// </summary>
        public void HidePauseTournamentMessage()
        {
            if (!_isTournamentPause)
            {
                return;
            }

            TournamentComponents.TournamentGenericPopup.Instance.SetPopupTypeDefault();
            TournamentComponents.TournamentGenericPopup.Instance.HidePopup(TournamentComponents.TournamentPopupType.Default);
            _isTournamentPause = false;
        }

        /// <summary>
        /// Returns false during a final-table break and when the summary config is missing.
        /// </summary>
        public bool IsSummaryBreakEnable()
        {
            if (_isFinalTableBreak) return false;
            var isSummaryEnabled  = TableDataManager.AppStaticConfig?.TourneyBreakSummaryConfig?.IsEnable;
            return isSummaryEnabled ?? default;
        }

        /// <summary>
        /// A missing config at any level gives false.
        /// </summary>
        public bool IsTourneyBreakOldUIEnable()
        {
            var isOldUIEnabled  = TableDataManager.AppStaticConfig?.TourneyBreakSummaryConfig?.TourneyBreakSummaryUI?.IsOldUI;
            return isOldUIEnabled ?? default;
        }
        
        /// <summary>
        /// A null bean is ignored. For each winner, OnBountyWin is raised first and then
        /// OnBountyLoss for each of that winner's eliminations, so listeners see every win before
        /// its losses. The mystery-bounty event is raised once for the whole bean.
        /// </summary>
        public void TourneyBountyCheck(BountyWinnerBean playerBountyInfoBean)
        {
            if (playerBountyInfoBean != null)
            {
                for (int winnerIndex = 0; winnerIndex < playerBountyInfoBean.bountyWinnerData.Count; winnerIndex++)
                {
                    AppLevelEvents.OnBountyWin?.Invoke(playerBountyInfoBean.bountyWinnerData[winnerIndex]);
                    for(int eliminationIndex = 0; eliminationIndex < playerBountyInfoBean.bountyWinnerData[winnerIndex].eliminationDetails.Count; eliminationIndex++) {
                        AppLevelEvents.OnBountyLoss?.Invoke(playerBountyInfoBean.bountyWinnerData[winnerIndex].eliminationDetails[eliminationIndex]);
                    }
                }
                if (TableDataManager.IsMysteryBountyEnable())
                {
                    AppLevelEvents.MysteryBountyElimination?.Invoke(playerBountyInfoBean);
                    // Debug builds log each mystery-bounty winner entry with its losers, amounts,
                    // types and init time stamp.
                    if (BuildConfigInitializer.CurrentBuildConfig.isDebugLogEnabled)
                    {
                        var sb = new System.Text.StringBuilder();
                        sb.AppendLine($"[MB] mysteryBountyWinnerData count: {playerBountyInfoBean.mysteryBountyWinnerData.Count}");
                        foreach (var kvp in playerBountyInfoBean.mysteryBountyWinnerData)
                        {
                            sb.AppendLine($"  key={kvp.Key}");
                            sb.AppendLine($"  losers=[{string.Join(",", kvp.Value.losers)}]");
                            sb.AppendLine($"  bountyAmount=[{string.Join(",", kvp.Value.bountyAmount)}]");
                            sb.AppendLine($"  bountyType=[{string.Join(",", kvp.Value.bountyType)}]");
                            sb.AppendLine($"  initTimeStamp={kvp.Value.initTimeStamp}");
                        }
                        UnityLogger.Instance.Log(sb.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Stops the bubble lottie, stores the bean, raises the distribution and started events in
        /// that order, and hides the mystery-bounty pause popup only when it is the one currently
        /// shown.
        /// </summary>
        public void HandleMysteryBountyDistribution(MysteryBountyDistributionBean bean)
        {
            if (bubbleLottieComponent != null)
            {
                bubbleLottieComponent.StopLottie();
            }
            MysteryBountyDistributionBeanUpdated = bean;
            AppLevelEvents.OnMysteryBountyDistribution?.Invoke(bean);
            AppLevelEvents.MysteryBountyStarted?.Invoke(bean);

            if (TournamentComponents.TournamentGenericPopup.Instance.GetCurrentPopupType() == TournamentComponents.TournamentPopupType.TablePausedForMysteryBounty)
            {
                TournamentComponents.TournamentGenericPopup.Instance.HidePopup(TournamentComponents.TournamentPopupType.TablePausedForMysteryBounty);
            }

            // This block is logging only. Its early return on null levels comes after all the
            // other work, so it ends nothing else.
            if (BuildConfigInitializer.CurrentBuildConfig.isDebugLogEnabled)
            {
                if (bean?.mysteryLevels == null)
                {
                    UnityLogger.Instance.Log("[MB] mystery_bounty_distribution: bean or distribution is null");
                    return;
                }
                UnityLogger.Instance.Log($"[MB] mystery_bounty_distribution received — {bean.mysteryLevels.Count} levels");
                foreach (var lvl in bean.mysteryLevels)
                {
                    UnityLogger.Instance.Log($"[MB]   levelId={lvl.levelId} amt={lvl.amountPerBounty} special={lvl.isSpecial}" +
                        $" remaining={lvl.remainingCount}/{lvl.totalCount}");
                }
            }
        }
    }
}
