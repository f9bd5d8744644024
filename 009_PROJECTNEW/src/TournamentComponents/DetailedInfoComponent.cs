/*
 * Drives a tournament detail popup. UpdateDetails takes a lobby data bean and writes blinds,
 * level, break countdown, prize amounts, entrant counts and stack sizes into serialized text
 * fields. UpdatePrizeDetails groups the prize list into rank ranges and fills rows from a pool of
 * RankPrizeData instances. The next-level countdown runs in a coroutine that is restarted on every
 * update and paused while the on-break flag from the last update is set. ShowPopup opens the
 * popup, sizes the prize scroll area from the row count, and starts a watcher that hides it again;
 * pointer exit hides it at once. Stack values are kept in fields so the stack-change event can
 * reformat them without new data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Utils;
using NorneVel.TourneyLobbyEvents.Model;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VGExtension;
using _PROJECT_NEW.Scripts.UnityUtils;

namespace TournamentComponents
{
    /// <summary>
    /// Implements IPointerExitHandler so the event system calls OnPointerExit when the pointer
    /// leaves this object's raycast area.
    /// </summary>
    public class DetailedInfoComponent : MonoBehaviour, IPointerExitHandler
    {
        public Image Bg => bg;
        
        [SerializeField] private Transform popup;
        [SerializeField] private RectTransform panelRectTransform;
        [SerializeField] private RectTransform panelUpperRectTransform;

        [Header("First Row")] 
        [SerializeField] private TextMeshProUGUI levelValue;
        [SerializeField] private TextMeshProUGUI nextLevelTime;
        [SerializeField] private TextMeshProUGUI blindsValue;
        [SerializeField] private TextMeshProUGUI blindsAnte;
        [SerializeField] private TextMeshProUGUI nextBlindValue;
        [SerializeField] private TextMeshProUGUI nextBlindsAnte;
        [SerializeField] private TextMeshProUGUI nextBreakValue;

        [Header("Second Row")] 
        [SerializeField] private GameObject secondRowPanel;
        [SerializeField] private TextMeshProUGUI totalPrizeValue;
        [SerializeField] private TextMeshProUGUI firstPrizeValue;
        [SerializeField] private Transform firstPrizeTicket;
        [SerializeField] private TextMeshProUGUI nextPrizeValue;
        [SerializeField] private TextMeshProUGUI nextPrizeRankValue;
        [SerializeField] private Transform nextPrizeTicket;
        [Header("Second Row Multi Day")]
        [SerializeField] private GameObject secondRowPanelMultiDay;
        [SerializeField] private TMP_Text playerSurviveText;
        
        [Header("Third Row")] 
        [SerializeField] private TextMeshProUGUI rankHeaderText;
        [SerializeField] private TextMeshProUGUI rankValue;
        [SerializeField] private TextMeshProUGUI entrantValue;
        [SerializeField] private Color multiDayTextColor;
        [SerializeField] private TextMeshProUGUI reEntrantValue;
        [SerializeField] private TMP_Text paidValuePlaceHolder;
        [SerializeField] private TextMeshProUGUI paidValue;
        [SerializeField] private TMP_Text playerLeftPlaceHolder;
        [SerializeField] private TMP_Text playerLeftCountHolder;
        [SerializeField] private Transform endsAtPanel;
        [SerializeField] private TextMeshProUGUI payJumpValue;
        [SerializeField] private TextMeshProUGUI payJumpRank;
        [SerializeField] private Transform payJumpTicket;

        [Header("My Bounties")]
        [SerializeField] private GameObject _myBountiesPanel;
        [SerializeField] private TMP_Text _myBountyText;

        [Header("Fourth Row")] 
        [SerializeField] private TextMeshProUGUI largestValue;
        [SerializeField] private TextMeshProUGUI averageValue;
        [SerializeField] private TextMeshProUGUI smallestValue;
        
        [SerializeField] private RankPrizeData prizeDataPrefab;
        [SerializeField] private Transform rankDataContainer;

        [SerializeField] private RectTransform scrollRect;

        [SerializeField] private RectTransform bgRect;
        [SerializeField] private GameObject prizePanel;

        [SerializeField] private Image bg;
        
        /// <summary>
        /// Cached so each countdown tick reuses one yield instruction instead of allocating a new
        /// one.
        /// </summary>
        private readonly WaitForSeconds waitForASecond = new WaitForSeconds(1f);

        /// <summary>
        /// Copied from the latest UpdateDetails call; while true, the countdown coroutine keeps
        /// waiting but stops decrementing.
        /// </summary>
        private bool isBreakRunning;
        /// <summary>
        /// Handles to the running countdown and hide watcher, kept so that a restart or a disable
        /// can stop the previous one first.
        /// </summary>
        private Coroutine timerCoroutine;
        private Coroutine hidePopupCoroutine;

        /// <summary>
        /// Prize rows in display order; index i holds the i-th rank range from the last
        /// UpdatePrizeDetails pass.
        /// </summary>
        private List<RankPrizeData> activeObjs = new List<RankPrizeData>();
        /// <summary>
        /// Deactivated rows kept for reuse, so a new pass dequeues from here before it instantiates
        /// the prefab.
        /// </summary>
        private Queue<RankPrizeData> availableObjs = new Queue<RankPrizeData>();

        private string rankHeader = "My Rank";
        private string playersLeftHeader = "Players Left";
        /// <summary>
        /// Rows filled so far in the current pass; after a pass it equals the number of visible
        /// rows and sets the scroll height.
        /// </summary>
        private int prizeDataCount = 0;
        
        /// <summary>
        /// Raw stack values from the last update, kept so ConvertStacks can reformat them later.
        /// </summary>
        private double _largestStackValue;
        private double _averageStackValue;
        private double _smallestStackValue;

        private int _currentLevel = 0;
        /// <summary>
        /// Cached in Awake and passed to the rectangle hit test in IsPointerOnPopup.
        /// </summary>
        private Camera mainCam;

        private void Awake()
        {
            mainCam = Camera.main;
        }

        private void OnEnable()
        {
            // Subscribed only while enabled, so a disabled popup gets no stack-change calls;
            // OnDisable removes the same handler.
            AppLevelEvents.OnStackChange += ConvertStacks;
        }

        private void OnDisable()
        {
            AppLevelEvents.OnStackChange -= ConvertStacks;
            // Stops both coroutines; the hide watcher handle is also cleared, so ShowPopup and
            // HidePopup treat it as not running.
            if (timerCoroutine != null)
            {
                StopCoroutine(timerCoroutine);
            }
            if (hidePopupCoroutine != null)
            {
                StopCoroutine(hidePopupCoroutine);
            }
            hidePopupCoroutine = null;
        }

        /// <summary>
        /// Rewrites the three stack labels from the stored values, with no new lobby data, when the
        /// stack-change event fires.
        /// </summary>
        private void ConvertStacks()
        {
            largestValue.SetText(_largestStackValue.Taxonomy());
            averageValue.SetText(_averageStackValue.Taxonomy());
            smallestValue.SetText(_smallestStackValue.Taxonomy());
        }

        public void ShowPopup()
        {
            popup.gameObject.SetActive(true);
            // Called after activation so that the layout rebuild measures the popup's active
            // children.
            RebuildBgLayout();
            // Any earlier watcher is stopped first, so only one hide timer runs at a time.
            if (hidePopupCoroutine != null)
            {
                StopCoroutine(hidePopupCoroutine);
            }
            hidePopupCoroutine = StartCoroutine(HidePopupWatcher());
        }

        private void RebuildBgLayout()
        {
            // In the multi-day player-count mode the prize list is not filled, so the scroll area
            // is left as it is.
            if (TableDataManager.IsMultiDayFinishByPlayerCount())
                return;

            // Each row takes 20 units for up to four rows; after that the area is capped at 100
            // and scrolls. For example, 3 rows give 60 and 7 rows give 100.
            var scrollHeight = prizeDataCount < 5 ? prizeDataCount * 20 : 100f;
            scrollRect.sizeDelta = new Vector2(scrollRect.sizeDelta.x, scrollHeight);
            // Forces the background layout to recompute now, so its size follows the new scroll
            // height in this frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(bgRect);
        }

        public void UpdateDetails(DynamicLobbyDataBean dynamicLobbyDataBean)
        {
            // Returns when inactive, since the StartCoroutine call below cannot start a coroutine
            // on an inactive GameObject; a null bean also leaves every field unchanged.
            if (dynamicLobbyDataBean == null || !this.gameObject.activeInHierarchy)
            {
                return;
            }

            // A missing current blind level counts as level 0.
            _currentLevel = dynamicLobbyDataBean.currentBlindLevel?.tournamentLevel ?? 0;

            // Current blinds are rewritten only when the level check against the multi-day finish
            // level passes; otherwise the previous text stays.
            if (TableDataManager.CheckCurrentLevelLessEqualToFinishLevel(_currentLevel))
            {
                if (dynamicLobbyDataBean.currentBlindLevel != null)
                {
                    // Shown as small/big, with the ante in parentheses next to it; the ante text
                    // is blank when the ante is zero or less.
                    blindsValue.SetText(dynamicLobbyDataBean.currentBlindLevel.smallBlind.TaxonomyNoPrefix() + "/" + dynamicLobbyDataBean.currentBlindLevel.bigBlind.TaxonomyNoPrefix());
                    var ante = dynamicLobbyDataBean.currentBlindLevel.ante;
                    if (ante > 0)
                    {
                        blindsAnte.SetText("(" + ante.TaxonomyNoPrefix() + ")");
                    }
                    else
                    {
                        blindsAnte.SetText("");
                    }
                }
            }

            // At or past the finish level, or when there is no next level, the next-blind fields
            // show dashes.
            if (TableDataManager.CheckCurrentLevelGreaterEqualFinishLevel(_currentLevel))
            {
                ResetNextBlindValues();
            }
            else
            {
                if (dynamicLobbyDataBean.nextBlindLevel != null)
                {
                    nextBlindValue.SetText(dynamicLobbyDataBean.nextBlindLevel.smallBlind.TaxonomyNoPrefix() + "/" + dynamicLobbyDataBean.nextBlindLevel.bigBlind.TaxonomyNoPrefix());
                    var ante = dynamicLobbyDataBean.nextBlindLevel.ante;
                    if (ante > 0)
                    {
                        nextBlindsAnte.SetText("(" + ante.TaxonomyNoPrefix() + ")");
                    }
                    else
                    {
                        nextBlindsAnte.SetText("");
                    }
                }
                else
                {
                    ResetNextBlindValues();
                }
            }

            totalPrizeValue.SetText(TableDataManager.IsPslTournament ? StringUtility.GetFormattedPrizeAmountPSL(dynamicLobbyDataBean.totalPrizePool) : StringUtility.GetFormattedPrizeAmount(dynamicLobbyDataBean.totalPrizePool));

            var nextBreakInTimestamp = dynamicLobbyDataBean.nextBreakInTimestamp;
            // A missing timestamp becomes 0, the Unix epoch, which gives a large negative span
            // that is clamped to 0 further down.
            DateTimeOffset dateTimeOffSet = DateTimeOffset.FromUnixTimeMilliseconds(nextBreakInTimestamp ?? 0);
            TimeSpan timeSpan = dateTimeOffSet.UtcDateTime - DateTime.UtcNow;
            // Whole seconds are rounded up to minutes: 90 s gives 2, 30 s gives 1, and -30 s gives
            // 0.
            int timeInMinutes = (int)Math.Ceiling(((int)timeSpan.TotalSeconds) / 60f);
            isBreakRunning = dynamicLobbyDataBean.isTourneyOnBreak ?? false;
            if (isBreakRunning)
            {
                SyteNia.LanguageModule.Translate(nextBreakValue, AppStringKey.TournamentConstant_OnBreakMiniLobbyMessage, FontStyleKey.NONE);
            }
            else
            {
                // Negative minutes, meaning the break time has already passed, are shown as 0.
                SyteNia.LanguageModule.Translate(nextBreakValue, AppStringKey.TournamentConstant_NextBreakStartsInText, args: timeInMinutes >= 0? timeInMinutes : 0);
            }

            // Past the finish level, the label shows the finish level instead of the current
            // level.
            if (TableDataManager.CheckCurrentLevelLessEqualToFinishLevel(_currentLevel))
            {
                SyteNia.LanguageModule.Translate(levelValue, AppStringKey.Common_LevelLabel, args: _currentLevel);
            }
            else
            {
                SyteNia.LanguageModule.Translate(levelValue, AppStringKey.Common_LevelLabel, args: TableDataManager.GetMultiDayFinishLevel());
            }


            // Time to Next Level
            var nextLevelInSec = dynamicLobbyDataBean.nextLevelInSec ?? 0;
            // The label is set at once, then a new countdown replaces any running one, so two
            // timers never tick the same label.
            UpdateTimerUI(nextLevelInSec);
            if (timerCoroutine != null)
            {
                StopCoroutine(timerCoroutine);
            }
            timerCoroutine = StartCoroutine(TimerCoroutine(nextLevelInSec));
            
            // Stack Details
            _largestStackValue = dynamicLobbyDataBean.largestStack ?? 0;
            largestValue.SetText(_largestStackValue.Taxonomy());
            _averageStackValue = dynamicLobbyDataBean.averageStack ?? 0;
            averageValue.SetText(_averageStackValue.Taxonomy());
            _smallestStackValue = dynamicLobbyDataBean.smallestStack ?? 0;
            smallestValue.SetText(_smallestStackValue.Taxonomy());
            
            // Paid places are not written for qualifier tables, so the label keeps its earlier
            // text.
            if (!TableDataManager.IsMultiDayQualifierTable())
            {
                var paidPlaces = dynamicLobbyDataBean.paidPlaces ?? 0;
                paidValue.SetText($"{paidPlaces}");
            }

            //if first prize coin typeId = 8 then,dunmp ticket icon is displayed else text goldcoins shown
            int firstPrizeCoinTypeId = dynamicLobbyDataBean.firstPrizeCoinTypeId ?? 0;
            if (firstPrizeCoinTypeId == (int)CoinType.TOURNEYTICKET)
            {
                firstPrizeValue.gameObject.SetActive(false);
                firstPrizeTicket.gameObject.SetActive(true);
            }
            else
            {
                firstPrizeValue.gameObject.SetActive(true);
                firstPrizeTicket.gameObject.SetActive(false);
                firstPrizeValue.SetText(TableDataManager.IsPslTournament ? StringUtility.GetFormattedPrizeAmountPSL(dynamicLobbyDataBean.firstPrizeAmount) : StringUtility.GetFormattedPrizeAmount(dynamicLobbyDataBean.firstPrizeAmount));
            }

            //if next prize typeId = 8 then,dunmp ticket icon is displayed else text goldcoins shown
            int nextPrizeCoinTypeId = dynamicLobbyDataBean.nextPrizeCoinTypeId ?? 0;
            if (nextPrizeCoinTypeId== (int)CoinType.TOURNEYTICKET)
            {
                nextPrizeValue.gameObject.SetActive(false);
                nextPrizeTicket.gameObject.SetActive(true);
            }
            else
            {
                nextPrizeValue.gameObject.SetActive(true);
                nextPrizeTicket.gameObject.SetActive(false);
                nextPrizeValue.SetText(TableDataManager.IsPslTournament ? StringUtility.GetFormattedPrizeAmountPSL(dynamicLobbyDataBean.nextPrizeAmount) : StringUtility.GetFormattedPrizeAmount(dynamicLobbyDataBean.nextPrizeAmount));
            }
            
            // A missing rank becomes 0 and is passed to the rank label template.
            int nextPrizeRank = dynamicLobbyDataBean.nextPrizeRank ?? 0;
            SyteNia.LanguageModule.Translate(nextPrizeRankValue, AppStringKey.Common_RankBracketLabel, args: nextPrizeRank);

            var uniquePlayerCount = dynamicLobbyDataBean.uniquePlayerCount ?? 0;
            var reEntryRebuyCount = dynamicLobbyDataBean.reentryRebuyCount ?? 0;
            // Final tables show total entries, unique players plus re-entries, so 120 and 30 give
            // 150; other tables show remaining over unique, such as 45/120.
            if (TableDataManager.IsMultiDayFinalTable())
            {
                entrantValue.SetText($"{uniquePlayerCount + reEntryRebuyCount}");
            }
            else
            {
                var remainingPlayerCount = dynamicLobbyDataBean.remainingPlayerCount ?? 0;
                entrantValue.SetText($"{remainingPlayerCount}/{uniquePlayerCount}");
            }

            // The re-entry count is shown only when the room allows rebuys or re-entries; the
            // active checks skip redundant SetActive calls.
            if (TableDataManager.TourneyRoomProperties != null && (TableDataManager.TourneyRoomProperties.isRebuyAllowed || TableDataManager.TourneyRoomProperties.isReentryAllowed))
            {
                if (!reEntrantValue.gameObject.activeInHierarchy)
                {
                    reEntrantValue.gameObject.SetActive(true);
                }
                SyteNia.LanguageModule.Translate(reEntrantValue, AppStringKey.Common_ReEntriesLabel, args: reEntryRebuyCount);
            }
            else
            {
                if (reEntrantValue.gameObject.activeInHierarchy)
                {
                    reEntrantValue.gameObject.SetActive(false);
                }
            }
            
            // For player-count multi-day tables, SetMultiDayUI hides the prize and paid-place
            // parts and shows the end-condition panel.
            if(TableDataManager.IsMultiDayFinishByPlayerCount())
            {
                SetMultiDayUI(dynamicLobbyDataBean.multiDayQualifierTarget);
            }

            // Runs after SetMultiDayUI, so the prize panel's visibility is set here by the
            // qualifier-table check alone.
            prizePanel.SetActive(!TableDataManager.IsMultiDayQualifierTable());
        }

        /// <summary>
        /// Dashes mark that there is no next blind level to show.
        /// </summary>
        private void ResetNextBlindValues()
        {
            nextBlindValue.SetText("--");
            nextBlindsAnte.SetText("--");
        }

        /// <summary>
        /// Switches the layout to multi-day mode: it changes the entrant text color, hides the
        /// prize and paid rows, and shows the ends-at panel with a translated players-left caption
        /// in parentheses.
        /// </summary>
        private void SetMultiDayUI(int? multiDayQualifierTarget)
        {
            entrantValue.color = multiDayTextColor;
            prizePanel.SetActive(false);
            secondRowPanel.SetActive(false);
            endsAtPanel.gameObject.SetActive(true);
            paidValue.gameObject.SetActive(false);
            paidValuePlaceHolder.gameObject.SetActive(false);
            playerLeftPlaceHolder.SetText($"({SyteNia.LanguageModule.GetTranslatedValue(AppStringKey.Common_PlayerLeftLabel)})");
            // Applies the current language's font asset to the caption written above.
            SyteNia.LanguageModule.SetTMP_FontAssetForLanguage(playerLeftPlaceHolder);
            
            bool isPlayerType = TableDataManager.IsMultiDayFinishByPlayerCount();
            secondRowPanelMultiDay.SetActive(!isPlayerType);
            // In player-count mode, the target count is written when present and the survive text
            // is skipped.
            if (isPlayerType)
            {
                if (multiDayQualifierTarget.HasValue)
                {
                    playerLeftCountHolder.SetText($"{multiDayQualifierTarget.Value}");
                }
                return;
            }
            // Errors from reading the finish level or translating are logged, and the rest of the
            // popup stays as already set.
            try
            {
                int targetLevel = TableDataManager.GetMultiDayFinishLevel();
                SyteNia.LanguageModule.Translate(playerSurviveText, AppStringKey.TournamentConstant_PlayerMustSurviveTemplate, args: targetLevel);
            }
            catch (Exception e)
            {
                UnityLogger.Instance.Error(e);
            }
        }

        private void UpdateTimerUI(int timeInSeconds)
        {
            // Negative times, and levels that fail the finish-level check, leave the label
            // unchanged.
            if(timeInSeconds >=0 && TableDataManager.CheckCurrentLevelLessEqualToFinishLevel(_currentLevel))
                nextLevelTime.text = GameUtils.ConvertSecondsToMinutes(timeInSeconds, 0);
        }

        private IEnumerator TimerCoroutine(int timeInSeconds)
        {
            // Counts down one second per wait until zero: starting at 3, it writes 2, 1, then 0.
            // While a break runs, the wait repeats without decrementing, so the label stays
            // frozen.
            while (timeInSeconds > 0)
            {
                yield return waitForASecond;
                if (isBreakRunning) continue;
                UpdateTimerUI(--timeInSeconds);
            }
        }

        public void UpdatePayJumpDetails(DynamicLobbyDataBean dynamicLobbyDataBean)
        {
            // The paid-places row is hidden so the pay-jump details can take its place.
            paidValue.transform.parent.gameObject.SetActive(false);
            //if nextPayJump coin typeId = 8 then,dunmp ticket icon is displayed else text goldcoins shown
            if (dynamicLobbyDataBean.nextPayJumpCoinTypeId == (int)CoinType.TOURNEYTICKET)
            {
                payJumpValue.transform.parent.gameObject.SetActive(false);
                payJumpTicket.gameObject.SetActive(true);
            }
            else
            {
                payJumpValue.transform.parent.gameObject.SetActive(true);
                payJumpTicket.gameObject.SetActive(false);
                payJumpValue.SetText(TableDataManager.IsPslTournament ? StringUtility.GetFormattedPrizeAmountPSL(dynamicLobbyDataBean.nextPayJumpAmount) : StringUtility.GetFormattedPrizeAmount(dynamicLobbyDataBean.nextPayJumpAmount));
            }
            payJumpRank.SetText($"(Rank {dynamicLobbyDataBean.nextPayJumpRank})");
        }

        public void UpdatePrizeDetails(TourneyPrizeListBean tourneyPrizeListBean)
        {
            // Player-count multi-day tables have no prize rows, so the list is ignored.
            if (TableDataManager.IsMultiDayFinishByPlayerCount())
                return;
                
            var prizeList = tourneyPrizeListBean.prizeList;
            // An empty list returns every row to the pool.
            if (prizeList.Count == 0)
            {
                ClearPrizeData();
                return;
            }
            
            // Row counting restarts so that existing rows are reused by index from the top.
            prizeDataCount = 0;
            var startRank = prizeList[0].rank;
            var prize = prizeList[0];
            var endRank = startRank;

            // Consecutive ranks with the same amount merge into one row. For ranks 1:100, 2:50,
            // 3:50, 4:50 and 5:20, the rows are 1, 2-4 and 5.
            for (var i = 1; i < prizeList.Count; i++)
            {
                var nextPrize = prizeList[i];
                // A gap in ranks or a different amount closes the current range, which is emitted
                // with the first prize of that range.
                if (nextPrize.amount == prize.amount && nextPrize.rank == endRank + 1)
                {
                    endRank = nextPrize.rank;
                    continue;
                }
                AddOrUpdatePrizeData(FormatRankRange(startRank, endRank), prize);
                startRank = nextPrize.rank;
                endRank = nextPrize.rank;
                prize = nextPrize;
            }
            // The last open range is emitted after the loop ends.
            AddOrUpdatePrizeData(FormatRankRange(startRank, endRank), prize);

            // Rows left over from a longer previous list go back to the pool.
            ReturnExtraObjToPool();

            // The scroll area is resized only while the popup is showing; ShowPopup resizes it on
            // opening.
            if (popup.gameObject.activeInHierarchy)
            {
                RebuildBgLayout();
            }
        }

        private void ReturnExtraObjToPool()
        {
            // Entries from prizeDataCount onward are deactivated and queued, then cut from the
            // list. With 5 active rows and 3 filled, indices 3 and 4 go back to the pool.
            for (var i = prizeDataCount; i < activeObjs.Count; i++)
            {
                var obj = activeObjs[i];
                obj.gameObject.SetActive(false);
                availableObjs.Enqueue(obj);
            }
            activeObjs.RemoveRange(prizeDataCount, activeObjs.Count - prizeDataCount);
        }

        private string FormatRankRange(int startRank, int lastRank)
        {
            // A single rank prints alone, and a range prints as start-end, such as 2-4.
            return (startRank == lastRank) ? $"{startRank}" : $"{startRank}-{lastRank}";
        }
        
        private void AddOrUpdatePrizeData(string rankRange, TourneyPrizeListBean.Prize prize)
        {
            RankPrizeData rankPrizeData;
            // Reuses the row already at this index; otherwise it takes a pooled row or
            // instantiates the prefab under the container.
            if (prizeDataCount < activeObjs.Count)
            {
                rankPrizeData = activeObjs[prizeDataCount];
            }
            else
            {
                rankPrizeData = availableObjs.Count > 0
                    ? availableObjs.Dequeue()
                    : Instantiate(prizeDataPrefab, rankDataContainer);
                // Moves the row to match its index, since a pooled row may still sit at an old
                // position in the container.
                if (rankPrizeData.transform.GetSiblingIndex() != prizeDataCount)
                {
                    rankPrizeData.transform.SetSiblingIndex(prizeDataCount);
                }
                activeObjs.Add(rankPrizeData);
            }

            // Incremented before InitializeData, so the row receives its 1-based position.
            prizeDataCount++;
            rankPrizeData.gameObject.SetActive(true);
            rankPrizeData.InitializeData(rankRange, prize, prizeDataCount);
        }

        /// <summary>
        /// Shares the header and value labels with UpdatePlayersLeftDetails, so whichever is called
        /// last decides what is shown.
        /// </summary>
        public void UpdateRankDetails(string rank)
        {
            SyteNia.LanguageModule.Translate(rankHeaderText, AppStringKey.Common_RankLabel);
            rankValue.SetText(rank);
        }

        public void UpdatePlayersLeftDetails(string leftPlayers)
        {
            SyteNia.LanguageModule.Translate(rankHeaderText, AppStringKey.Common_PlayerLeftLabel);
            rankValue.SetText(leftPlayers);
            // Also copies the count into the multi-day players-left field.
            playerLeftCountHolder.SetText(leftPlayers);
        }
        
        public void UpdateMyBounties(double? bountyAmount, long? bountyCount)
        {
            // Bounties show only once the live stage reaches tournament start and mystery bounties
            // are enabled.
            var isMysteryBountyVisible = TableDataManager.TournamentLiveStage >= NorneVel.TableEvents.Enums.TournamentStages.TOUR_START && TableDataManager.IsMysteryBountyEnable();
            if (_myBountiesPanel != null)
            {
                _myBountiesPanel.SetActive(isMysteryBountyVisible);
            }

            if (!isMysteryBountyVisible)
                return;

            if (_myBountyText != null) 
            {
                // A null or zero count shows a dash; otherwise the text is the colored, formatted
                // amount followed by the count in parentheses.
                var isValidCount = bountyCount.GetValueOrDefault() > 0;
                var message = isValidCount ?  $"<color=#FFC533>{bountyAmount.GetValueOrDefault().Taxonomy(Conversions.CURRENCY.INTERNATIONAL, false, false, "DEFAULT", true)}</color>({bountyCount})" : "-"; 
                _myBountyText.SetText(message);
            }
        }

        public void ClearPrizeData()
        {
            // Resets the count and returns every row to the pool, leaving no visible prize rows.
            prizeDataCount = 0;
            for (var i = 0; i < activeObjs.Count; i++)
            {
                var obj = activeObjs[i];
                obj.gameObject.SetActive(false);
                availableObjs.Enqueue(obj);
            }
            activeObjs.Clear();
        }

        public void HidePopup()
        {
            // Also stops the hide watcher, so the next ShowPopup starts a fresh one.
            popup.gameObject.SetActive(false);
            if (hidePopupCoroutine != null)
            {
                StopCoroutine(hidePopupCoroutine);
                hidePopupCoroutine = null;
            }
        }

        /// <summary>
        /// Hides the popup at once when the pointer leaves this object, regardless of the watcher.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            HidePopup();
        }
        
        private IEnumerator HidePopupWatcher()
        {
            // Checked every frame: after a mouse-button release, or once 2 seconds have passed,
            // the popup hides as soon as the pointer is off both panels, so it stays open while
            // hovered.
            var startTime = Time.time;
            while (true)
            {
                if ((Input.GetMouseButtonUp(0) || Time.time - startTime >= 2f) && !IsPointerOnPopup())
                {
                    break;
                }
                yield return null;
            }
            HidePopup();
        }

        private bool IsPointerOnPopup()
        {
            // Without application focus the pointer counts as off the popup, so the watcher can
            // hide it.
            if (!Application.isFocused)
            {
                return false;
            }

            var pos = (Vector2)Input.mousePosition;
            // Tests the mouse position against both panel rectangles, using the cached main
            // camera.
            return RectTransformUtility.RectangleContainsScreenPoint(panelRectTransform, pos, mainCam) ||
                   RectTransformUtility.RectangleContainsScreenPoint(panelUpperRectTransform, pos, mainCam);
        }
    }
}
