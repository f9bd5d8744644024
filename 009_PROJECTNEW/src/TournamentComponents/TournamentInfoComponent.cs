/*
 * Drives a tournament info panel at the table, plus its hover-opened detailed view, from two kinds
 * of server snapshots. UpdateTournamentDetails handles lobby-wide data: it picks a stage (late
 * registration, not in the money, in the money), toggles panels and texts for that stage, and
 * forwards the data to DetailedInfoComponent. UpdateUserRank handles the player's own rank, bounty
 * and bust state. Chip leader, places-to-money, pay jump and rank change notices all share one
 * cooldown flag, so a notice shown by one path holds back the others until the cooldown coroutine
 * ends. A second coroutine counts down the time to the next blind level.
 */
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.Components.MiniLobbyTheme;
using _PROJECT_NEW.Scripts.State.AppStaticConfig;
using _PROJECT_NEW.Scripts.UnityUtils;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using NorneVel.TourneyLobbyEvents.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using NorneVel.TableEvents.Enums;
using SyteNia;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils;
using VGExtension;
using Object = UnityEngine.Object;

namespace TournamentComponents
{
    public class TournamentInfoComponent : GenericMonoSingleton<TournamentInfoComponent>, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Resolved through TableScope on every access, not cached, so each use asks the scope
        /// again.
        /// </summary>
        DetailedInfoComponent DetailedInfo => TableScope.Require<DetailedInfoComponent>();

        [SerializeField] private Transform popup;

        [Header("Theme")]
        [SerializeField] private Image bg;

        [Header("First Block")]
        [SerializeField] private TextMeshProUGUI levelText;
        [SerializeField] private TextMeshProUGUI blindsUpText;

        [Header("Second Block")]
        [SerializeField] private TextMeshProUGUI firstPrizeTextComponent;
        [SerializeField] private TextMeshProUGUI firstPrizeText;
        [SerializeField] private Transform firstPrizePanel;
        [SerializeField] private TextMeshProUGUI nextPrizeText;
        [SerializeField] private Transform nextPrizePanel;
        [SerializeField] private Transform firstPrizeTicketIcon;
        [SerializeField] private Transform nextPrizeTicketIcon;
        [SerializeField] private Transform endTimePanel;
        [SerializeField] private TextMeshProUGUI endPlayerCountText;

        [Header("Third Block")]
        [SerializeField] private TextMeshProUGUI lateRegText;
        [SerializeField] private Transform lateRegPanel;
        [SerializeField] private TextMeshProUGUI avgStackText;
        [SerializeField] private Transform avgStackPanel;
        [SerializeField] private TextMeshProUGUI moneyJumpText;
        [SerializeField] private Transform moneyJumpPanel;
        [SerializeField] private Transform moneyJumpTicketIcon;
        [SerializeField] private Transform minStackPanel;
        [SerializeField] private TextMeshProUGUI minStackText;


        [Header("Fourth Block")]
        [SerializeField] private TextMeshProUGUI rankText;
        [SerializeField] private Transform rankPanel;

        [SerializeField] private TextMeshProUGUI playerLeftText;
        [SerializeField] private Transform playerLeftPanel;
        [SerializeField] private TextMeshProUGUI placesPaidText;
        [SerializeField] private TournamentNotificationComponent notificationComponent;

        [SerializeField] private MiniLobbyThemeChanger miniLobbyThemeChanger;

        /// <summary>
        /// Handle of the blinds countdown, kept so a new countdown or OnDisable can stop the
        /// running one.
        /// </summary>
        private Coroutine timerCoroutine;
        private Coroutine detailedInfoHoverCoroutine;
        /// <summary>
        /// Read on every tick of TimerCoroutine, so a break reported by a later snapshot pauses a
        /// countdown that is already running.
        /// </summary>
        private bool isBreakRunning = false;
        /// <summary>
        /// Set from each user snapshot; when true, the player-left panel replaces the rank panel
        /// and rank notices are skipped.
        /// </summary>
        private bool _isUserBursted = false;
        /// <summary>
        /// Name of the last chip leader seen; null until the first snapshot with a leader, which is
        /// only recorded and triggers no notice.
        /// </summary>
        private string currentChipLeader;
        /// <summary>
        /// Rank text shown before the slash; it stays "-" until a positive rank arrives and keeps
        /// the last positive rank after that.
        /// </summary>
        private string _userRank = "-";
        /// <summary>
        /// Next prize amount from the previous snapshot; 0 means no earlier amount, which
        /// suppresses the pay jump notice.
        /// </summary>
        private double oldPrizeAmount;
        /// <summary>
        /// Remaining players minus paid places from the last snapshot where that difference was
        /// positive; 0 means none has been recorded yet.
        /// </summary>
        private int currentITMDifference;
        /// <summary>
        /// Changed only when late registration is inactive, so during late registration it keeps
        /// its previous value.
        /// </summary>
        private TournamentStagesForMiniLobby _currentStage;
        /// <summary>
        /// Last positive rank, used as the starting point of a rank move; -1 means none yet, and
        /// rank notices are blocked until one exists.
        /// </summary>
        private int myLastRank = -1;
        /// <summary>
        /// Shared gate for all four notice kinds; it is true while StartCooldown runs, and it stays
        /// true after OnDisable interrupts the cooldown.
        /// </summary>
        private bool isCooldownActive = false;
        private Coroutine coolDownTimerCoroutine;
        /// <summary>
        /// Default cooldown in milliseconds, used when the stage config gives no positive
        /// TableNudgeInterval.
        /// </summary>
        private long coolDownInterval = 10000;
        /// <summary>
        /// -1 until UpdateUserRank stores a rank; while it is -1, panel visibility follows the
        /// seated state rather than the bust state.
        /// </summary>
        private int currentRank = -1;
        /// <summary>
        /// Kept so ConvertStacks can format the stacks again when OnStackChange fires between
        /// snapshots.
        /// </summary>
        private double _averageStack;
        private double _smallestStack;
        private int _currentLevel;

        /// <summary>
        /// One wait object shared by both countdown coroutines, so no new one is created on each
        /// tick.
        /// </summary>
        private WaitForSeconds waitForSecondDelay = new WaitForSeconds(1f);
        /// <summary>
        /// Null until first read; after that the hover delay is fixed even if the config changes
        /// later.
        /// </summary>
        private float? cachedDetailedInfoHoverDelaySeconds;
        /// <summary>
        /// Config value in milliseconds turned into seconds; a missing config gives 0, which makes
        /// hovering open the detailed popup at once.
        /// </summary>
        private float detailedInfoHoverDelaySeconds => cachedDetailedInfoHoverDelaySeconds ??= (TableDataManager.AppStaticConfig?.TournamentConfig?.tmtDetailedInfoHoverDelay ?? 0) / TournamentConstants.MillisecondsPerSecond;

        /// <summary>
        /// Resets the level label to its text with a blank argument before opening the popup;
        /// UpdateTournamentStage fills in the real level.
        /// </summary>
        public void ShowPopup()
        {
            LanguageModule.ClearFromLanguageMap(levelText);
            LanguageModule.Translate(levelText, AppStringKey.Common_LevelLabel, FontStyleKey.ALERT_MESSAGES, false, " ");
            // With no user rank yet, a seated player sees the rank panel and anyone else sees the
            // players-left panel.
            if (currentRank == -1)
            {
                playerLeftPanel.gameObject.SetActive(!_PROJECT_NEW.Prefabs.Components.TableEventHandler.GameState.CurrentPlayerSeated);
                rankPanel.gameObject.SetActive(_PROJECT_NEW.Prefabs.Components.TableEventHandler.GameState.CurrentPlayerSeated);
            }

            // The theme is refreshed on every open, so the background follows the current stage.
            miniLobbyThemeChanger.RefreshCurrentStage();
            popup.gameObject.SetActive(true);
        }

        /// <summary>
        /// Points the theme changer at both backgrounds, this panel's and the detailed popup's,
        /// then starts with the popup hidden.
        /// </summary>
        private void Awake()
        {
            miniLobbyThemeChanger.SetTargets(bg, DetailedInfo.Bg);
            Instance.HidePopup();
        }

        /// <summary>
        /// Subscribes here and unsubscribes in OnDisable, so stacks are formatted again only while
        /// the panel is enabled.
        /// </summary>
        private void OnEnable()
        {
            AppLevelEvents.OnStackChange += ConvertStacks;
            // A cooldown cut short by OnDisable is run again, so isCooldownActive is cleared.
            if (isCooldownActive)
                StartCoolDownTimer();
        }

        /// <summary>
        /// Stopping the cooldown coroutine here leaves isCooldownActive true until OnEnable runs
        /// the cooldown again.
        /// </summary>
        private void OnDisable()
        {
            // Unsubscribing first stops ConvertStacks from running on a disabled panel.
            AppLevelEvents.OnStackChange -= ConvertStacks;

            if (timerCoroutine != null)
                StopCoroutine(timerCoroutine);
            if (coolDownTimerCoroutine != null)
                StopCoroutine(coolDownTimerCoroutine);
            if (detailedInfoHoverCoroutine != null)
                StopCoroutine(detailedInfoHoverCoroutine);
        }

        /// <summary>
        /// Formats the stacks stored by HandleNonItm; the scale of each text is adjusted before the
        /// text is set, using the same formatted string.
        /// </summary>
        private void ConvertStacks()
        {
            string formattedAvg = _averageStack.TaxonomyNoPrefix(Utils.Conversions.CURRENCY.INTERNATIONAL, true, false);
            AdjustTextAutoSize(ref avgStackText, formattedAvg);
            avgStackText.SetText(formattedAvg);
            
            string formattedMin = _smallestStack.TaxonomyNoPrefix(Utils.Conversions.CURRENCY.INTERNATIONAL, true, false);
            AdjustTextAutoSize(ref minStackText, formattedMin);
            minStackText.SetText(formattedMin);
        }

        /// <summary>
        /// The prize list is stored in TableDataManager before OnPrizeUpdate fires, so any handler
        /// that reads TourneyPrizeList gets the new list.
        /// </summary>
        public void UpdatePaidPlaces(TourneyPrizeListBean tourneyPrizeListBean)
        {
            TableDataManager.TourneyPrizeList = tourneyPrizeListBean;
            DetailedInfo.UpdatePrizeDetails(tourneyPrizeListBean);
            TournamentEvents.OnPrizeUpdate?.Invoke();
        }

        /// <summary>
        /// Same order as UpdatePaidPlaces: the rank list is stored before OnRankUpdate is raised.
        /// </summary>
        public void UpdateRankPlaces(TourneyRankListBean tourRankListBean)
        {
            TableDataManager.TourneyRankList = tourRankListBean;
            TournamentEvents.OnRankUpdate?.Invoke();
        }

        /// <summary>
        /// Negative times, and levels past the finish level, leave the blinds text as it was.
        /// </summary>
        private void UpdateBlindsTimerUI(int timeInSeconds)
        {
            if (timeInSeconds >= 0 && TableDataManager.CheckCurrentLevelLessEqualToFinishLevel(_currentLevel))
            {
                blindsUpText.text = GameUtils.ConvertSecondsToMinutes(timeInSeconds, 0);
            }
        }

        /// <summary>
        /// Stops any running countdown so that only one decrements the text; an inactive object
        /// cannot start a coroutine, so no countdown starts then.
        /// </summary>
        private void StartTimerCoroutine(int timeInSeconds)
        {
            if (timerCoroutine != null)
            {
                StopCoroutine(timerCoroutine);
            }

            if (gameObject.activeInHierarchy)
            {
                timerCoroutine = StartCoroutine(TimerCoroutine(timeInSeconds));
            }
        }

        /// <summary>
        /// Counts down one second per tick and shows the new value after each decrement. Starting
        /// at 3, it shows 2, 1 and then 0 and stops. During a break a tick is skipped without
        /// decrementing, so the count resumes where it paused.
        /// </summary>
        private IEnumerator TimerCoroutine(int timeInSeconds)
        {
            while (timeInSeconds > 0)
            {
                yield return waitForSecondDelay;

                if (isBreakRunning)
                    continue;

                timeInSeconds--;

                UpdateBlindsTimerUI(timeInSeconds);
            }
        }

        /// <summary>
        /// Hides only this panel's popup; the detailed popup is shown through DetailedInfo and is
        /// not closed here.
        /// </summary>
        public void HidePopup()
        {
            popup.gameObject.SetActive(false);
        }

        /// <summary>
        /// Any pending delayed open is stopped first, so repeated enters never queue two opens.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (detailedInfoHoverCoroutine != null)
                StopCoroutine(detailedInfoHoverCoroutine);

            // A delay of zero or less opens the detailed popup in the same call, with no
            // coroutine.
            if (detailedInfoHoverDelaySeconds <= 0f)
            {
                ShowDetailedInfoPopup();
                return;
            }

            detailedInfoHoverCoroutine = StartCoroutine(ShowDetailedInfoAfterHoverDelay());
        }

        /// <summary>
        /// Cancels a pending delayed open; a popup that is already open stays open.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            if (detailedInfoHoverCoroutine != null)
            {
                StopCoroutine(detailedInfoHoverCoroutine);
                detailedInfoHoverCoroutine = null;
            }
        }

        /// <summary>
        /// Clears the handle after opening so later enter and exit events see no pending coroutine.
        /// </summary>
        private IEnumerator ShowDetailedInfoAfterHoverDelay()
        {
            yield return new WaitForSeconds(detailedInfoHoverDelaySeconds);
            ShowDetailedInfoPopup();
            detailedInfoHoverCoroutine = null;
        }

        /// <summary>
        /// Refreshes the stage theme before showing, as ShowPopup does for the small popup.
        /// </summary>
        private void ShowDetailedInfoPopup()
        {
            miniLobbyThemeChanger.RefreshCurrentStage();
            DetailedInfo.ShowPopup();
        }

        /// <summary>
        /// Entry point for each lobby-wide snapshot.
        /// </summary>
        public void UpdateTournamentDetails(DynamicLobbyDataBean dynamicLobbyDataBean)
        {
            // Runs first so _currentStage is up to date for the pay jump check in
            // UpdateRankAndChipLeader and for the mystery bounty check below.
            UpdateTournamentStage(dynamicLobbyDataBean);
            UpdateRankAndChipLeader(dynamicLobbyDataBean);

            // A missing isBubbleActive counts as false and hides the bubble icon.
            Scoped.Get<TournamentPopups>().ShowBubbleIcon(dynamicLobbyDataBean.isBubbleActive.GetValueOrDefault());
            DetailedInfo.UpdateDetails(dynamicLobbyDataBean);

            // Lobby bounty data is forwarded only when the snapshot contains it.
            if (dynamicLobbyDataBean.mysteryBountyData != null)
                AppLevelEvents.OnMysteryBountyLobbyData?.Invoke(dynamicLobbyDataBean);

            // The bounty distribution goes out only in the money or at a final table, and only
            // when it has at least one level.
            if (_currentStage == TournamentStagesForMiniLobby.Itm || TableDataManager.IsTournamentFinalTable)
            {
                if (dynamicLobbyDataBean.mysteryBountyData?.mysteryBountyDistribution?.Count > 0)
                    AppLevelEvents.OnMysteryBountyDistribution?.Invoke(new MysteryBountyDistributionBean
                    {
                        mysteryLevels = dynamicLobbyDataBean.mysteryBountyData.mysteryBountyDistribution
                    });
            }
        }

        /// <summary>
        /// Sets stage, level and break state from the snapshot, updates the blinds countdown and
        /// level label, then lays out the panels for the stage.
        /// </summary>
        private void UpdateTournamentStage(DynamicLobbyDataBean dynamicLobbyDataBean)
        {
            // With late registration over, the stage is in the money once paid places cover the
            // remaining players: 15 paid with 15 left gives Itm, 15 paid with 16 left gives
            // NonItm. If either count is null the comparison is false, giving NonItm.
            if (!dynamicLobbyDataBean.isLateRegistrationActive.GetValueOrDefault())
                _currentStage = dynamicLobbyDataBean.paidPlaces >= dynamicLobbyDataBean.remainingPlayerCount
                    ? TournamentStagesForMiniLobby.Itm
                    : TournamentStagesForMiniLobby.NonItm;

            // A missing blind level gives level 0.
            _currentLevel = dynamicLobbyDataBean.currentBlindLevel?.tournamentLevel ?? 0;
            isBreakRunning = dynamicLobbyDataBean.isTourneyOnBreak.GetValueOrDefault();

            // Shows the new time at once, then restarts the countdown from it.
            if (dynamicLobbyDataBean.nextLevelInSec is int timeInSeconds)
            {
                UpdateBlindsTimerUI(timeInSeconds);
                
                // On an inactive object this return also skips the level label and the panel
                // layout for this snapshot.
                if (!gameObject.activeInHierarchy)
                    return;

                StartTimerCoroutine(timeInSeconds);
            }

            // When the level is past the multi-day finish level, the label shows the finish level
            // instead of the current one.
            if (dynamicLobbyDataBean.currentBlindLevel != null)
            {
                LanguageModule.ClearFromLanguageMap(levelText);
                if (TableDataManager.CheckCurrentLevelLessEqualToFinishLevel(_currentLevel))
                {
                    LanguageModule.Translate(levelText, AppStringKey.Common_LevelLabel, FontStyleKey.ALERT_MESSAGES, false, _currentLevel);
                }
                else
                {
                    LanguageModule.Translate(levelText, AppStringKey.Common_LevelLabel, FontStyleKey.ALERT_MESSAGES, false, TableDataManager.GetMultiDayFinishLevel());
                }
            }

            HandleTournamentState(dynamicLobbyDataBean);
        }

        /// <summary>
        /// A stage with no case here leaves every panel as it was.
        /// </summary>
        private void HandleTournamentState(DynamicLobbyDataBean dynamicLobbyDataBean)
        {
            switch (_currentStage)
            {
                case TournamentStagesForMiniLobby.LateRegistration:
                    HandleLateRegistration(dynamicLobbyDataBean);
                    break;
                case TournamentStagesForMiniLobby.NonItm:
                    HandleNonItm(dynamicLobbyDataBean);
                    break;
                case TournamentStagesForMiniLobby.Itm:
                    HandleItm(dynamicLobbyDataBean);
                    break;
            }
        }

        /// <summary>
        /// Layout during late registration: first prize, time left to register, and no stack, next
        /// prize or money jump panels.
        /// </summary>
        private void HandleLateRegistration(DynamicLobbyDataBean dynamicLobbyDataBean)
        {
            // A ticket prize shows an icon in place of an amount, and the amount text is not set.
            bool isTicketAmount = dynamicLobbyDataBean.firstPrizeCoinTypeId == (int) CoinType.TOURNEYTICKET;

            // On multi-day qualifier tables the first prize slot is left to
            // SetFinalLevelForQualifier, which shows the target blinds there.
            if (!TableDataManager.IsMultiDayQualifierTable())
            {
                firstPrizeText.gameObject.SetActive(!isTicketAmount);
                firstPrizeTicketIcon.gameObject.SetActive(isTicketAmount);
            }

            if (!isTicketAmount)
            {
                string firstPrizeAmount = TableDataManager.IsPslTournament
                    ? Utils.StringUtility.GetFormattedPrizeAmountPSL(dynamicLobbyDataBean.firstPrizeAmount).ToString()
                    :Utils.StringUtility.GetFormattedPrizeAmount(dynamicLobbyDataBean.firstPrizeAmount).ToString();
                firstPrizeText.SetText(firstPrizeAmount);
                LanguageModule.Translate(firstPrizeTextComponent, AppStringKey.Common_FirstPrizeLabel, FontStyleKey.ALERT_MESSAGES, false);
            }

            // A missing end timestamp becomes 0, which lies in the past and so shows "0m".
            lateRegText.SetText(GetTimeDifference(dynamicLobbyDataBean.lateRegistrationEndingTimeStamp.GetValueOrDefault()));

            lateRegPanel.gameObject.SetActive(true);
            avgStackPanel.gameObject.SetActive(false);
            minStackPanel.gameObject.SetActive(false);
            nextPrizePanel.gameObject.SetActive(false);

            // When a multi-day event ends by player count, SetFinalLevelForQualifier decides
            // between the prize and end-count panels.
            if (!TableDataManager.IsMultiDayFinishByPlayerCount())
            {
                firstPrizePanel.gameObject.SetActive(true);
                endTimePanel.gameObject.SetActive(false);
            }

            // Returns at once on tables that are not qualifiers.
            SetFinalLevelForQualifier(dynamicLobbyDataBean.multiDayQualifierTarget);

            moneyJumpPanel.gameObject.SetActive(false);

            // The text is scaled only when an amount was written; a ticket prize leaves
            // firstPrizeText with its old text.
            if (!isTicketAmount)
            {
                AdjustTextAutoSize(ref firstPrizeText, firstPrizeText.text, 15);
            }
        }

        /// <summary>
        /// Layout before the money: next prize with its rank, plus an average or minimum stack
        /// panel.
        /// </summary>
        private void HandleNonItm(DynamicLobbyDataBean dynamicLobbyDataBean)
        {
            // Stored before formatting so later OnStackChange events can reuse the values; missing
            // stacks become 0.
            _averageStack = dynamicLobbyDataBean.averageStack.GetValueOrDefault();
            _smallestStack = dynamicLobbyDataBean.smallestStack.GetValueOrDefault();
            ConvertStacks();

            // For ticket prizes only the rank in parentheses is written after the icon, and no
            // amount.
            bool isTicketAmount = dynamicLobbyDataBean.nextPrizeCoinTypeId == (int)CoinType.TOURNEYTICKET;
            // Qualifier tables skip the next prize panel and show the qualifier target instead.
            if (!TableDataManager.IsMultiDayQualifierTable())
            {
                if (isTicketAmount)
                {
                    nextPrizeTicketIcon.gameObject.SetActive(true);
                    // The ordinal rank follows at 85% size; for example, rank 3 would read "(3rd)"
                    // if ConvertToOrdinal gives standard English ordinals.
                    nextPrizeText.SetText(Utils.StringUtility.FontSizePercent(85) + "(" + Utils.StringUtility.ConvertToOrdinal(dynamicLobbyDataBean.nextPrizeRank.GetValueOrDefault()) + ")");
                }
                else
                {
                    nextPrizeTicketIcon.gameObject.SetActive(false);
                    string nextPrizeAmount = TableDataManager.IsPslTournament
                        ? Utils.StringUtility.GetFormattedPrizeAmountPSL(dynamicLobbyDataBean.nextPrizeAmount).ToString()
                        : Utils.StringUtility.GetFormattedPrizeAmount(dynamicLobbyDataBean.nextPrizeAmount).ToString();
                    nextPrizeText.SetText(nextPrizeAmount + Utils.StringUtility.FontSizePercent(85) + "(" + Utils.StringUtility.ConvertToOrdinal(dynamicLobbyDataBean.nextPrizeRank.GetValueOrDefault()) + ")");
                }
                firstPrizePanel.gameObject.SetActive(false);
                nextPrizePanel.gameObject.SetActive(true);
            }
            else
            {
                SetFinalLevelForQualifier(dynamicLobbyDataBean.multiDayQualifierTarget);
            }

            lateRegPanel.gameObject.SetActive(false);
            // An event that ends by player count shows the smallest stack, otherwise the average
            // stack.
            if (TableDataManager.IsMultiDayFinishByPlayerCount())
            {
                avgStackPanel.gameObject.SetActive(false);
                minStackPanel.gameObject.SetActive(true);
            }
            else
            {
                avgStackPanel.gameObject.SetActive(true);
                minStackPanel.gameObject.SetActive(false);
            }
            
            moneyJumpPanel.gameObject.SetActive(false);

            // Long amount texts are scaled down; ticket texts are left at their scale.
            if (!isTicketAmount)
            {
                AdjustTextAutoSize(ref nextPrizeText, nextPrizeText.text, 15);
            }
        }

        /// <summary>
        /// Layout in the money: next prize, the next pay jump and its rank, with no stack or late
        /// registration panels.
        /// </summary>
        private void HandleItm(DynamicLobbyDataBean dynamicLobbyDataBean)
        {
            // On a qualifier table a ticket prize shows the qualifier target, while a cash prize
            // is written into nextPrizeText.
            bool isTicketAmount = dynamicLobbyDataBean.nextPrizeCoinTypeId == (int) CoinType.TOURNEYTICKET;
            if (isTicketAmount)
            {
                if(TableDataManager.IsMultiDayQualifierTable())
                {
                    SetFinalLevelForQualifier(dynamicLobbyDataBean.multiDayQualifierTarget);
                }
                else
                {
                    nextPrizeTicketIcon.gameObject.SetActive(true);
                    nextPrizeText.SetText(Utils.StringUtility.FontSizePercent(85) + "(" + Utils.StringUtility.ConvertToOrdinal(dynamicLobbyDataBean.nextPrizeRank.GetValueOrDefault()) + ")");
                }
            }
            else
            {
                nextPrizeTicketIcon.gameObject.SetActive(false);
                var nextPrizeAmount = TableDataManager.IsPslTournament
                    ?Utils.StringUtility.GetFormattedPrizeAmountPSL(dynamicLobbyDataBean.nextPrizeAmount)
                    : Utils.StringUtility.GetFormattedPrizeAmount(dynamicLobbyDataBean.nextPrizeAmount).ToString();
                nextPrizeText.SetText(nextPrizeAmount + Utils.StringUtility.FontSizePercent(85) + "(" + Utils.StringUtility.ConvertToOrdinal(dynamicLobbyDataBean.nextPrizeRank.GetValueOrDefault()) + ")");
            }

            // The pay jump may be paid in tickets even when the next prize is cash, so it is
            // checked on its own.
            bool isTicketAmountJump = dynamicLobbyDataBean.nextPayJumpCoinTypeId == (int) CoinType.TOURNEYTICKET;
            if (isTicketAmountJump)
            {
                moneyJumpTicketIcon.gameObject.SetActive(true);
                moneyJumpText.SetText("(" + Utils.StringUtility.ConvertToOrdinal(dynamicLobbyDataBean.nextPayJumpRank.GetValueOrDefault()) + ")");
            }
            else
            {
                moneyJumpTicketIcon.gameObject.SetActive(false);
                var nextPayJumpAmount = TableDataManager.IsPslTournament
                    ? Utils.StringUtility.GetFormattedPrizeAmountPSL(dynamicLobbyDataBean.nextPayJumpAmount)
                    : Utils.StringUtility.GetFormattedPrizeAmount(dynamicLobbyDataBean.nextPayJumpAmount).ToString();
                moneyJumpText.SetText(nextPayJumpAmount + Utils.StringUtility.FontSizePercent(85) + "(" + Utils.StringUtility.ConvertToOrdinal(dynamicLobbyDataBean.nextPayJumpRank.GetValueOrDefault()) + ")");
            }

            // On qualifier tables the panels are left as SetFinalLevelForQualifier set them.
            if (!TableDataManager.IsMultiDayQualifierTable())
            {
                firstPrizePanel.gameObject.SetActive(false);
                nextPrizePanel.gameObject.SetActive(true);
            }

            lateRegPanel.gameObject.SetActive(false);
            avgStackPanel.gameObject.SetActive(false);
            minStackPanel.gameObject.SetActive(false);

            moneyJumpPanel.gameObject.SetActive(true);

            if (!isTicketAmount)
            {
                AdjustTextAutoSize(ref nextPrizeText, nextPrizeText.text, 15);
            }

            if (!isTicketAmountJump)
            {
                AdjustTextAutoSize(ref moneyJumpText, moneyJumpText.text, 15);
            }

            // Pay jump details go to the detailed popup only from this stage.
            DetailedInfo.UpdatePayJumpDetails(dynamicLobbyDataBean);
        }

        /// <summary>
        /// Updates the players-left text and raises the chip leader, places-to-money and pay jump
        /// notices, each gated by the shared cooldown.
        /// </summary>
        private void UpdateRankAndChipLeader(DynamicLobbyDataBean dynamicLobbyDataBean)
        {
            // Remaining over unique players, for example "48/120".
            var remainingAndTotalPlayers = $"{dynamicLobbyDataBean.remainingPlayerCount}/{dynamicLobbyDataBean.uniquePlayerCount}";
            playerLeftText.SetText(remainingAndTotalPlayers);

            // Before any user rank arrives, this snapshot also fills in the detailed players-left
            // text and sets which of the two panels shows.
            if (currentRank == -1)
            {
                DetailedInfo.UpdatePlayersLeftDetails(remainingAndTotalPlayers);

                if (_PROJECT_NEW.Prefabs.Components.TableEventHandler.GameState.CurrentPlayerSeated)
                {
                    playerLeftPanel.gameObject.SetActive(false);
                }
                else
                {
                    playerLeftPanel.gameObject.SetActive(true);
                    rankPanel.gameObject.SetActive(false);
                }
            }

            // The first entry of topRanks is taken as the chip leader; a null or empty list gives
            // no leader, and nothing changes.
            var chipLeader = dynamicLobbyDataBean?.topRanks?.Count > 0 ? dynamicLobbyDataBean.topRanks[0]?.playerName : null;
            // The notice needs a leader who is new, a previous leader on record, and no cooldown
            // running.
            if (!string.IsNullOrEmpty(chipLeader) && currentChipLeader != chipLeader)
            {
                // On the first leader seen, or while a cooldown runs, the leader is only recorded.
                if (!string.IsNullOrEmpty(currentChipLeader) && !isCooldownActive)
                {
                    var avatarId = dynamicLobbyDataBean?.topRanks?.Count > 0 ? dynamicLobbyDataBean.topRanks[0]?.avatarId : 0;
                    notificationComponent.SetChipLeaderAvatar(avatarId ?? 0);
                    string translateText = LanguageModule.GetTranslatedValue(AppStringKey.TournamentMiniLobbyNotification_NewChipLeader);
                    if (notificationComponent.ShowNotification(NotificationType.ChipLeaderUpdate, "<gradient>" + chipLeader + "</gradient> " + translateText, null, 3))
                    {
                        StartCoolDownTimer();
                    }
                }

                // Recorded even when no notice showed, so a suppressed change is not announced on
                // a later snapshot.
                currentChipLeader = chipLeader;
            }

            // Players still to bust before the money; 20 remaining with 15 paid gives 5.
            int currentItmDiff = dynamicLobbyDataBean.remainingPlayerCount.GetValueOrDefault() - dynamicLobbyDataBean.paidPlaces.GetValueOrDefault();
            // A difference of 0 or less, meaning already in the money, is neither recorded nor
            // announced.
            if (currentItmDiff > 0 && currentITMDifference != currentItmDiff)
            {
                // No places-to-money notice while late registration is open, because the field can
                // still grow.
                if (!dynamicLobbyDataBean.isLateRegistrationActive.GetValueOrDefault())
                {
                    // The config threshold is used when it is positive, otherwise 5.
                    var paidPlacesAway = TableDataManager.AppStaticConfig?.TournamentNudgeConfig?.PaidPlacesAway > 0
                        ? TableDataManager.AppStaticConfig.TournamentNudgeConfig.PaidPlacesAway
                        : 5;
                    // The first positive difference is only recorded; later changes are announced
                    // once they fall to the threshold. With a threshold of 5 and a move from 6 to
                    // 5, "5 PLACES" is shown.
                    if (currentITMDifference != 0 && currentItmDiff <= paidPlacesAway && !isCooldownActive)
                    {
                        string translateText = LanguageModule.GetTranslatedValue(AppStringKey.TournamentMiniLobbyNotification_LeftForITM);
                        // Singular "PLACE" only for a difference of exactly 1.
                        bool isNotificationShown = notificationComponent.ShowNotification(NotificationType.ITMPlaces, $"<gradient>{currentItmDiff} {(currentItmDiff > 1 ? "PLACES" : "PLACE")}</gradient> {translateText}");
                        notificationComponent.SetITMPlacesLeftText(currentItmDiff);
                        if (isNotificationShown)
                        {
                            StartCoolDownTimer();
                        }
                    }
                }

                // Recorded whether or not a notice showed, the same as the chip leader.
                currentITMDifference = currentItmDiff;
            }

            // Qualifier tables show no pay jump notices and do not track the prize amount.
            if (!TableDataManager.IsMultiDayQualifierTable())
            {
                // Compares against the amount from the previous snapshot; a missing amount counts
                // as 0.
                if (oldPrizeAmount != dynamicLobbyDataBean.nextPrizeAmount.GetValueOrDefault())
                {
                    // Announced only in the money, when the next prize rank is not 1 or less (a
                    // null rank passes) and an earlier non-zero amount exists, so the first amount
                    // seen is only recorded.
                    if (_currentStage == TournamentStagesForMiniLobby.Itm && !(dynamicLobbyDataBean.nextPrizeRank <= 1) && oldPrizeAmount != 0 && !isCooldownActive)
                    {
                        var isTicketAmount = dynamicLobbyDataBean.nextPrizeCoinTypeId == (int)CoinType.TOURNEYTICKET;
                        var translateText = LanguageModule.GetTranslatedValue(AppStringKey.TournamentMiniLobbyNotification_PayoutLevelUnlocked);

                        // For a ticket prize the notice shows the word Ticket, padded with spaces
                        // and at 75% size; otherwise it shows the formatted amount.
                        var finalText = isTicketAmount ? "<gradient><size=75%>           Ticket</size></gradient>" : "<gradient>" + (TableDataManager.IsPslTournament
                            ? Utils.StringUtility.GetFormattedPrizeAmountPSL(dynamicLobbyDataBean.nextPrizeAmount, true)
                                : Utils.StringUtility.GetFormattedPrizeAmount(dynamicLobbyDataBean.nextPrizeAmount)) +"</gradient>";
                        if (notificationComponent.ShowNotification(NotificationType.PayJump, $"{translateText} {finalText}", null, 3, isTicketAmount))
                        {
                            StartCoolDownTimer();
                        }
                    }

                    // Stored even when no notice showed, so each amount change is compared only
                    // once.
                    oldPrizeAmount = dynamicLobbyDataBean.nextPrizeAmount.GetValueOrDefault();
                }
            }

            // The players component gets the leader list only outside late registration and only
            // when the list is non-empty.
            if (_currentStage != TournamentStagesForMiniLobby.LateRegistration && dynamicLobbyDataBean.topRanks != null && dynamicLobbyDataBean.topRanks.Count > 0)
            {
                GenericMonoSingleton<ScriptReferenceManager>.Instance.playersComponent.SetChipLeaderRanks(dynamicLobbyDataBean.topRanks);
            }
        }

        /// <summary>
        /// Entry point for each snapshot of the player's own data: rank text, panel visibility,
        /// detailed popup fields and rank move notices.
        /// </summary>
        public void UpdateUserRank(UserDynamicLobbyDataBean userDynamicLobbyDataBean)
        {
            // Stored before any check, so ShowPopup and UpdateRankAndChipLeader see that user data
            // has arrived.
            currentRank = userDynamicLobbyDataBean.myRank;

            // A rank of 0 or less keeps the previous text; a first snapshot with rank 0 and 120
            // remaining shows "-/120".
            if (_userRank != currentRank.ToString() && currentRank > 0)
            {
                _userRank = currentRank.ToString();
            }

            // Bust state decides the panels and denominators below and blocks rank notices.
            _isUserBursted = userDynamicLobbyDataBean.isUserBurstout;

            // A busted player is ranked against all players; an active one against those
            // remaining.
            var totalPlayer = userDynamicLobbyDataBean.isUserBurstout ? userDynamicLobbyDataBean.totalPlayerCount : userDynamicLobbyDataBean.remainingPlayerCount;
            var rank = $"{_userRank}/{totalPlayer}";
            rankText.SetText(rank);

            var remainingAndTotalPlayers = $"{userDynamicLobbyDataBean.remainingPlayerCount}/{userDynamicLobbyDataBean.totalPlayerCount}";
            playerLeftText.SetText(remainingAndTotalPlayers);
            
            if (_isUserBursted)
            {
                DetailedInfo.UpdatePlayersLeftDetails(remainingAndTotalPlayers);
            }

            playerLeftPanel.gameObject.SetActive(_isUserBursted);
            rankPanel.gameObject.SetActive(!_isUserBursted);

            DetailedInfo.UpdateRankDetails(rank);
            DetailedInfo.UpdateMyBounties(userDynamicLobbyDataBean.bountyAmount, userDynamicLobbyDataBean.bountyCount);
            
            // The direction is taken from myLastRank, which still holds the rank from before this
            // snapshot.
            if (ShouldShowRankNotification(currentRank, userDynamicLobbyDataBean.remainingPlayerCount))
            {
                bool isNotificationShown;
                // A smaller rank number means the player moved up.
                if (myLastRank > currentRank)
                {
                    // Crossing into the top 10 gets its own message: from 14 to 8 shows it, from 8
                    // to 5 shows "3 RANKS".
                    if (currentRank <= 10 && myLastRank > 10)
                    {
                        string translateText = LanguageModule.GetTranslatedValue(AppStringKey.TournamentMiniLobbyNotification_MovedToTop10Ranks);
                        isNotificationShown = notificationComponent.ShowNotification(NotificationType.RankUp, $"{translateText}");
                    }
                    else
                    {
                        string translateText = LanguageModule.GetTranslatedValue(AppStringKey.TournamentMiniLobbyNotification_MovedUpToRank);
                        // The move size is the absolute gap, so 12 to 7 reads "5 RANKS".
                        isNotificationShown = notificationComponent.ShowNotification(NotificationType.RankUp, $"{translateText} <gradient>{Math.Abs(myLastRank - currentRank)} RANKS</gradient>");
                    }
                }
                else
                {
                    // Moving down uses the same gap, so 5 to 9 reads "4 RANKS".
                    string translateText = LanguageModule.GetTranslatedValue(AppStringKey.TournamentMiniLobbyNotification_MovedDownToRank);
                    isNotificationShown = notificationComponent.ShowNotification(NotificationType.RankDown, $"{translateText} <gradient>{Math.Abs(myLastRank - currentRank)} RANKS</gradient>");
                }

                if (isNotificationShown)
                {
                    StartCoolDownTimer();
                }
            }

            // Only positive ranks become the base for the next move.
            if (currentRank > 0)
            { 
                myLastRank = currentRank;
            }

            // Shows or hides the bubble shield icon on every user snapshot.
            Scoped.Get<TournamentPopups>().ShowBubbleShieldIcon(userDynamicLobbyDataBean.isBubbleProtectionEligible);
        }

        /// <summary>
        /// Formats the time left until a Unix timestamp in milliseconds as hours and minutes,
        /// rounding down to whole minutes.
        /// </summary>
        public string GetTimeDifference(long timeStamp)
        {
            // Both sides are in UTC, so the local time zone does not affect the result.
            TimeSpan difference = DateTimeOffset.FromUnixTimeMilliseconds(timeStamp).UtcDateTime - DateTime.UtcNow;

            if (difference.TotalSeconds <= 0)
            {
                return "0m";
            }
            
            // 95.5 minutes ahead gives 95, shown as "1h 35m"; 30 minutes gives "30m"; a past time
            // or now gives "0m".
            int totalMinutes = (int)Math.Floor(difference.TotalMinutes);

            int hours = totalMinutes / 60;
            int minutes = totalMinutes % 60;

            if (hours <= 0)
            {
                return $"{minutes}m";
            }
            else
            {
                return $"{hours}h {minutes}m";
            }
        }

        /// <summary>
        /// Decides whether a rank move is big enough, and allowed, to announce for the current live
        /// stage.
        /// </summary>
        private bool ShouldShowRankNotification(int currentRank, int remainingPlayer)
        {
            var stageConfig = GetCurrentStageNudgeConfig();

            // Only an explicit false turns rank notices off; a missing stage config lets them
            // through.
            if (stageConfig is { TableNudgeEnabled: false })
            {
                UnityLogger.Instance.Log("[TournamentNudge] ShouldShowRank: tableNudgeEnabled=false");
                return false;
            }

            // With no config, chip leader notices are assumed on, which blocks rank 1 notices.
            bool showChipLeaderChanged = stageConfig?.ShowChipLeaderChanged ?? true;

            // Rank notices are skipped while a cooldown runs, for a busted user, for a rank of 0 or less, and
            // before a previous positive rank exists. Rank 1 is also skipped when chip leader
            // notices are on, since the chip leader notice already covers it.
            if (_isUserBursted || currentRank <= 0 || isCooldownActive || (currentRank == 1 && showChipLeaderChanged) || myLastRank <= 0)
            {
                UnityLogger.Instance.Log($"[TournamentNudge] ShouldShowRank: skipped | bursted={_isUserBursted} rank={currentRank} stage={GetLiveTournamentStage()} cooldown={isCooldownActive} lastRank={myLastRank}");
                return false;
            }

            // The move must reach a threshold that grows with the field size.
            var deltaRank = GetThresholdToShowRank(remainingPlayer);
            var currentRankDelta = Math.Abs(myLastRank - currentRank);

            UnityLogger.Instance.Log($"[TournamentNudge] ShouldShowRank: true rank={currentRank} stage={GetLiveTournamentStage()} cooldown={isCooldownActive} lastRank={myLastRank} deltaToShowRank{deltaRank} currentRankDelta{currentRankDelta}");
            return currentRankDelta >= deltaRank;
        }

        /// <summary>
        /// The larger of a fixed minimum and a share of the remaining players. With 300 remaining,
        /// a share of 0.1 and a minimum of 20, the threshold is max(30, 20) = 30; with 100
        /// remaining it is max(10, 20) = 20.
        /// </summary>
        private int GetThresholdToShowRank(int remainingPlayer)
        {
            var (minRankJump, remainingPlayersOdds) = GetRankJumpConfig();
            // The product is floored before the comparison, so 0.1 × 95 gives 9.
            return Mathf.Max(Mathf.FloorToInt(remainingPlayersOdds * remainingPlayer), minRankJump);
        }

        private TournamentStages GetLiveTournamentStage()
        {
            return TableDataManager.TournamentLiveStage;
        }

        /// <summary>
        /// Looks up the nudge config for the live stage, keyed by the enum name; a missing table or
        /// entry gives null.
        /// </summary>
        private TournamentNudgeStageConfig GetCurrentStageNudgeConfig()
        {
            var stage = GetLiveTournamentStage();
            var stages = TableDataManager.AppStaticConfig?.TournamentNudgeConfig?.Stages;
            if (stages == null)
            {
                UnityLogger.Instance.Log($"[TournamentNudge] GetCurrentStageNudgeConfig: stage={stage} stages=null → null");
                return null;
            }
            // A stage with no entry leaves config null, and callers then fall back to their
            // defaults.
            stages.TryGetValue(stage.ToString(), out var config);
            UnityLogger.Instance.Log($"[TournamentNudge] GetCurrentStageNudgeConfig: stage={stage} found={config != null}");
            return config;
        }

        /// <summary>
        /// Returns the minimum rank move and the remaining-players share for the threshold, from
        /// config when present.
        /// </summary>
        private (int minRankJump, float remainingPlayersOdds) GetRankJumpConfig()
        {
            var config = GetCurrentStageNudgeConfig();
            if (config?.RankJumpConfig != null)
            {
                UnityLogger.Instance.Log($"[TournamentNudge] GetRankJumpConfig: from config → minRankJump={config.RankJumpConfig.MinRankJump} odds={config.RankJumpConfig.RemainingPlayersOdds}");
                return (config.RankJumpConfig.MinRankJump, config.RankJumpConfig.RemainingPlayersOdds);
            }

            // Fallback to stage only if a backend is not there, to prevent normal flow breaks
            var stage = GetLiveTournamentStage();
            UnityLogger.Instance.Log($"[TournamentNudge] GetRankJumpConfig: config missing, using static fallback for stage={stage}");
            // With the final table values of 1000 and 0.5, 9 players remaining give max(4, 1000),
            // so a move of at least 1000 ranks is required.
            switch (stage)
            {
                case TournamentStages.FINAL_TABLE:
                    return (1000, 0.5f);
                case TournamentStages.IN_THE_MONEY:
                    return (5, 0.1f);
                case TournamentStages.BUBBLE:
                    return (10, 0.1f);
                case TournamentStages.LATE_REG_FINISHED:
                    return (20, 0.1f);
                default:
                    return (20, 0.1f);
            }
        }

        /// <summary>
        /// Restarts the cooldown from its full length each time a notice shows; on an inactive
        /// object nothing starts and the flag keeps its value.
        /// </summary>
        public void StartCoolDownTimer()
        {
            if (coolDownTimerCoroutine != null)
            {
                StopCoroutine(coolDownTimerCoroutine);
            }

            // OnEnable calls this while the object is active, so the interrupted cooldown starts
            // again there.
            if (gameObject.activeInHierarchy)
            {
                coolDownTimerCoroutine = StartCoroutine(StartCooldown());
            }
        }

        /// <summary>
        /// Holds the shared flag for the stage interval, counted in whole seconds.
        /// </summary>
        private IEnumerator StartCooldown()
        {
            isCooldownActive = true;

            // The stage config interval is used when it is positive, otherwise the 10000 ms
            // default.
            var stageConfig = GetCurrentStageNudgeConfig();
            var cooldownIntervalMs = stageConfig?.TableNudgeInterval > 0
                ? stageConfig.TableNudgeInterval
                : coolDownInterval;
            // Integer division drops partial seconds: 2500 ms gives 2 ticks and 10000 ms gives 10.
            // Under 1000 ms gives 0, so the flag clears in the same frame.
            int cooldownTimeInSeconds = (int)(cooldownIntervalMs / 1000);

            UnityLogger.Instance.Log($"[TournamentNudge] Cooldown started | stage={GetLiveTournamentStage()} intervalMs={cooldownIntervalMs}");

            // Each tick waits one second; breaks do not pause this countdown.
            while (cooldownTimeInSeconds > 0)
            {
                yield return waitForSecondDelay;
                cooldownTimeInSeconds--;
            }

            // Cleared only when the loop finishes; a stop from OnDisable skips this line.
            isCooldownActive = false;
            coolDownTimerCoroutine = null; // To know if the coroutine is not running we can make it null at the end
            UnityLogger.Instance.Log($"[TournamentNudge] Cooldown ended | stage={GetLiveTournamentStage()}");
        }

        /// <summary>
        /// Scales a text down when its visible length reaches the limit. The scale is set only in
        /// that case, never reset here.
        /// </summary>
        private void AdjustTextAutoSize(ref TextMeshProUGUI tmpText, string neededText, int maxCharacterLen = 15)
        {
            if (string.IsNullOrEmpty(neededText))
            {
                return;
            }

            // Markup tags are stripped first so only visible characters count; "<size=85%>(2nd)"
            // counts as 5.
            neededText = Regex.Replace(neededText, @"<.*?>", string.Empty); //remove html tags

            // A stripped text of 14 characters is left as is; 15 or more gets the smaller scale.
            if (neededText.Length < maxCharacterLen)
            {
                return;
            }

            float scale = TournamentConstants.AdjustedTextScaleToFitChars;
            tmpText.transform.localScale = new Vector3(scale, scale, scale);
        }

        /// <summary>
        /// On multi-day qualifier tables, shows the qualifying target in the prize area: either the
        /// end player count, or the blinds at the finish level.
        /// </summary>
        private void SetFinalLevelForQualifier(int? multiDayQualifierTarget)
        {
            if (!TableDataManager.IsMultiDayQualifierTable())
            {
                return;
            }

            // Ending by player count needs a target value; without one, the finish level blinds
            // are shown instead.
            if (TableDataManager.IsMultiDayFinishByPlayerCount() && multiDayQualifierTarget.HasValue)
            {
                nextPrizePanel.gameObject.SetActive(false);
                firstPrizePanel.gameObject.SetActive(false);
                endTimePanel.gameObject.SetActive(true);
                LanguageModule.Translate(endPlayerCountText, AppStringKey.Common_NPlayer, FontStyleKey.MESSAGE, false, multiDayQualifierTarget.Value);
            }
            else
            {
                // Without the label component nothing is changed, including the blinds text.
                if (firstPrizeTextComponent == null)
                {
                    return;
                }

                // The first prize label is reused to show the finish level.
                var finishLevel = TableDataManager.GetMultiDayFinishLevel();
                LanguageModule.Translate(firstPrizeTextComponent, AppStringKey.Common_LevelLabel, FontStyleKey.ALERT_MESSAGES, false, finishLevel);

                // The room's own finish level is preferred as the map key, and the computed finish
                // level is used when it is null.
                var levelKey = TableDataManager.TourneyRoomProperties.multiDayFinishLevel?.ToString() ?? finishLevel.ToString();
                Dictionary<string, BlindLevel> blindLevelStructureMap = TableDataManager.TourneyRoomProperties.blindLevelStructureMap;

                // A missing map or level leaves the old blinds text and only logs.
                if (blindLevelStructureMap == null || !blindLevelStructureMap.TryGetValue(levelKey, out BlindLevel finishLevelBlinds))
                {
                    UnityLogger.Instance.Log("SetFinalLevelForQualifier: no blind level structure for level "
                        + levelKey + " - leaving blinds text unchanged");
                    return;
                }

                // The ante is added only when positive, in parentheses at 90% size.
                long ante = finishLevelBlinds.ante;
                string anteString = string.Empty;
                if (ante > 0)
                {
                    anteString = "<size=90%>(" + ante.TaxonomyNoPrefix(Utils.Conversions.CURRENCY.INTERNATIONAL_SHORT, false, false) + ")";
                }

                // Small and big blind joined by a slash, then the ante if any, all in the short
                // international format.
                firstPrizeText.SetText(finishLevelBlinds.smallBlind.TaxonomyNoPrefix(Utils.Conversions.CURRENCY.INTERNATIONAL_SHORT, false, false)
                    + "/" + finishLevelBlinds.bigBlind.TaxonomyNoPrefix(Utils.Conversions.CURRENCY.INTERNATIONAL_SHORT, false, false) + anteString);
            }
        }
    }
}
