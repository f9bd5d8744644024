/*
 * Drives the table's slide-in leaderboard drawer, which has a current tab and a previous tab, each
 * backed by its own LeaderboardData. On table init, outside practice and tourney games, it wires
 * the countdown and lobby button and requests the current board. SetLeaderboardInfo receives every
 * response and routes it by whether LeaderboardInfo is present. It fills the header, initialises
 * or refreshes the matching scroll list and updates the empty-state panel. Processing a current
 * response makes LeaderboardData request the previous board, whose result returns through the same
 * method. Shared flags decide when a fetch may be sent, whether Show opens the drawer or redirects
 * to the lobby, and when Hide may deactivate the object.
 */
using System;
using System.Globalization;
using _PROJECT_NEW.Prefabs.Components.TableComponents;
using _PROJECT_NEW.Scripts.Composition;
using DG.Tweening;
using SyteNia;
using ElveFen.Overlays;
using _PROJECT_NEW.Overlays;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.UnityUtils.LobbyEventResponseModels;
using UnityEngine;
using UnityEngine.UI;
using VGExtension;
using Utils;

namespace _PROJECT_NEW.Components.Leaderboard

{
    public class LeaderboardPanelComponent : MonoBehaviour, ICloseableOverlay
    {
        #region CONSTANTS
        /// <summary>
        /// API dates must match this format exactly or ParseExact throws. They are compared against
        /// DateTime.UtcNow without conversion.
        /// </summary>
        private const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// Off-screen anchored x that Show resets to before tweening the drawer to 0.
        /// </summary>
        private const float HIDE_X_POSITION = -360f;
        
        [Header("Data")] [SerializeField] private LeaderboardData leaderboardData;
        [SerializeField] private LeaderboardData previousLeaderboardData;
        
        [Header("Toggles")] [SerializeField] private GameObject currentHolder;
        [SerializeField] private GameObject previousHolder;
        [SerializeField] private GameObject currentActiveToggle;
        [SerializeField] private GameObject currentInactiveToggle;
        [SerializeField] private GameObject previousActiveToggle;
        [SerializeField] private GameObject previousInactiveToggle;

        [Header("Leaderboard Panel")]
        [SerializeField] private RectTransform mainHolder;
        [SerializeField] private GameObject BG;
        [SerializeField] private Button currentLeaderBoardButton;
        [SerializeField] private TMPro.TMP_Text currentLeaderBoardTitle;
        [SerializeField] private TMPro.TMP_Text stakesGroupText;
        [SerializeField] private TMPro.TMP_Text prizePoolText;
        [SerializeField] private TMPro.TMP_Text pricePaidText;
        [SerializeField] private TMPro.TMP_Text timerInfoText;
        [SerializeField] private GameObject timer;
        [SerializeField] private CountdownTimerComponent countdownTimerComponent;
        [SerializeField] private CanvasGroup header;
        [SerializeField] private CanvasGroup current;
        [SerializeField] private CanvasGroup previous;
        
        private CanvasGroup canvasGroup;
        
        /// <summary>
        /// Looked up from TableScope on every access.
        /// </summary>
        private TourneyInfoComponent TourneyInfo => TableScope.Require<TourneyInfoComponent>();
        
        [SerializeField] private LoaderManager loader;
        
        #endregion
        
        #region Flags
        /// <summary>
        /// Delay in seconds used by FetchLeaderBoardInfoWithDelay.
        /// </summary>
        private const float waitTimeToSendLeaderboardRequet = 1f;
        /// <summary>
        /// Cleared when a request is sent and set again only after a current-board response is
        /// processed. This keeps table init and Show from stacking requests while one is pending.
        /// </summary>
        private bool canFetchCurrentLeaderboard = true;
        /// <summary>
        /// Starts true so Show opens the drawer before any response arrives. It becomes false when
        /// a response has neither a usable current id nor a usable previous id.
        /// </summary>
        private bool isLeaderboardAvailable = true;
        private bool isLeaderBoardInitialized = false;
        private bool isPreviousLeaderBoardInitialized = false;
        #endregion
        
        [SerializeField] private GameObject emptyStatePanel;

        /// <summary>
        /// Lets OnTableInit run its setup once, even if the event fires again.
        /// </summary>
        bool isInitialized = false;
       
        #region LIFECYCLE
        private void Initialize()
        {
            // Removed again in OnDestroy.
            countdownTimerComponent.onComplete += OnTimerEnded;
        }

        private void Awake()
        {
            AppLevelEvents.OnTableCenterActivity+= OnTableCenterActivity;
            TableDataManager.OnTableInit += OnTableInit;
        }
        void OnTableInit()
        {
            if (isInitialized)
            {
                return;
            }
           // Practice and tourney tables never use the leaderboard, so the object is deactivated
           // instead. isInitialized is still set below, so this check does not run again.
           if(!TableDataManager.IsPracticeGame() && !TableDataManager.IsTourney)
           {
               Initialize();
               canvasGroup = GetComponent<CanvasGroup>();

               currentLeaderBoardButton.onClick.AddListener(() =>
               {
                   PlayButtonTapSound();
                   CustomTitlebar.TitlebarHandler.BringElectronWindowToFront();
                   LobbyRedirectionManager.RedirectOnLeaderboard(null);
               });
               
               // First request for the current board.
               if (canFetchCurrentLeaderboard)
               {
                   leaderboardData.GetLeaderboardInfo();
                   canFetchCurrentLeaderboard = false;
               }
           }
           else
           {
               gameObject.SetActive(false);
           }
            
            isInitialized = true;
        }
        private void OnDestroy()
        {
            AppLevelEvents.OnTableCenterActivity -= OnTableCenterActivity;
            countdownTimerComponent.onComplete -= OnTimerEnded;
            TableDataManager.OnTableInit -= OnTableInit;
        }
        private void OnTableCenterActivity()
        {
            if(!TableDataManager.IsPracticeGame() && !TableDataManager.IsTourney)
                Hide();
        }
        private void OnTimerEnded()
        {
            UpdateTimer();
            // When the countdown reaches its target, the timer is recomputed and a new board
            // request is sent after waitTimeToSendLeaderboardRequet seconds.
            FetchLeaderBoardInfoWithDelay();
        }
        #endregion

        #region DELAYED API REQUEST
        private void FetchLeaderBoardInfoWithDelay()
        {
            // The flag is cleared only inside the callback, so a Show during the delay can send
            // its own request too.
            DOVirtual.DelayedCall(waitTimeToSendLeaderboardRequet, () =>
            {
                leaderboardData.GetLeaderboardInfo();
                canFetchCurrentLeaderboard = false;
            });
        }
        #endregion
        
        #region UI HANDLING
        private void UpdateTimer()
        {
            // Both dates are required. A response that carried only user info leaves endDate null,
            // so the timer keeps its last state.
            if (string.IsNullOrEmpty(leaderboardData.startDate) || string.IsNullOrEmpty(leaderboardData.endDate))
                return;

            DateTime now = DateTime.UtcNow;
            DateTime start = ParseDate(leaderboardData.startDate);
            DateTime end = ParseDate(leaderboardData.endDate);

            // Example with start 10:00 and end 18:00 UTC: at 09:00 the label reads "Starts in" and
            // counts to 10:00, at 12:00 it reads "Ends in" and counts to 18:00, and at 19:00 it
            // reads "Ended".
            if (now < start)
                SetTimer(start, "Starts in");
            else if (now >= start && now <= end)
            {
                SetTimer(end, "Ends in");
                // The leaderboard icon's timer is set only while the board is running.
                if (TableDataManager.IsLeaderboardEnabled())
                    ScriptReferenceManager.Instance.LeaderBoardGamification.SetTimerOnLeaderboardIcon(start, end);
            }
            else
                SetTimer(DateTime.MinValue, "Ended", true);
        }

        private DateTime ParseDate(string dateStr) =>
            DateTime.ParseExact(dateStr, DATE_FORMAT, CultureInfo.InvariantCulture);

        private void SetTimer(DateTime targetTime, string message, bool hasEnded = false)
        {
            countdownTimerComponent.SetTime(targetTime, true, hasEnded);
            timerInfoText.text = message;
        }

        private void UpdateHeaderTexts(LeaderboardData data)
        {
            currentLeaderBoardTitle.text = data.promotionName;
            // Paid places are formatted without the currency prefix, and the prize pool with it.
            pricePaidText.text = data.paid.TaxonomyNoPrefix(Conversions.CURRENCY.INTERNATIONAL, false, false, "DEFAULT");
            prizePoolText.text = data.prizePool.Taxonomy(Conversions.CURRENCY.INTERNATIONAL, false, false, "DEFAULT");

            string stakesGroup = data.stakesGroup ?? string.Empty;
            // Blinds come from the current table, not the leaderboard, so both tabs show the same
            // values. Short deck and KPoker show the big blind only, for example "HIGH (200)"
            // instead of "HIGH (100/200)".
            stakesGroupText.text = (TableDataManager.IsShortDeck() || TableDataManager.IsKPoker)
                ? $"{stakesGroup.ToUpper()} ({TableDataManager.GameBigBlind})"
                : $"{stakesGroup.ToUpper()} ({TableDataManager.GameSmallBlind}/{TableDataManager.GameBigBlind})";
        }

        private void SetLeaderboardHeader()
        {
            // Header texts and the timer change only while the current tab is showing, so a
            // background refresh leaves the previous tab's header alone.
            if (currentActiveToggle.activeSelf)
            {
                UpdateHeaderTexts(leaderboardData);
                timer.SetActive(true);
                UpdateTimer();
                loader.IsShowLoader(false);
            }
            
            ToggleCanvasGroup(header);
            leaderboardData.InitializeDynamicScrollRect();

            // The first response reveals the current list if its tab is active. Later responses
            // call ChangeList to refresh the list that is already set up.
            if (!isLeaderBoardInitialized)
            {
                isLeaderBoardInitialized = true;
                if (currentActiveToggle.activeSelf)
                    ToggleCanvasGroup(current);
            }
            else
            {
                leaderboardData.ChangeList();
            }
        }
        
        public void SetLeaderboardInfo(LeaderboardApiResponse leaderboardInfo)
        {
            // If it's current leaderboard data
            if (leaderboardInfo.LeaderboardInfo != null)
            {
                // A current board needs LeaderboardId > 0, and a previous board needs an id that
                // is neither empty nor "0".
                bool hasLeaderboardId = leaderboardInfo.LeaderboardInfo.LeaderboardId > 0;

                bool hasPrevLeaderboardId =
                    !string.IsNullOrEmpty(leaderboardInfo?.LeaderboardUserInfo?.PreviousLeaderboardId);
                
                // PREVIOUS LEADERBOARD ID IS VALID AND NOT 0
                hasPrevLeaderboardId= hasPrevLeaderboardId && (leaderboardInfo.LeaderboardUserInfo.PreviousLeaderboardId != "0");
                  
                // Either id is enough. For example, a current id of 0 with a previous id of "57"
                // keeps the panel available.
                isLeaderboardAvailable = hasLeaderboardId | hasPrevLeaderboardId; 
                
                if (!isLeaderboardAvailable)
                {
                    // isLeaderboardAvailable stays false after this, so the next Show redirects to
                    // the lobby instead of opening.
                    Hide();
                    return;
                }
                
                // fetchPrevious makes this instance request the previous board. That response
                // returns here without LeaderboardInfo and takes the else branch.
                leaderboardData.UpdateResponse(leaderboardInfo, fetchPrevious: true);
                SetLeaderboardHeader();
                TourneyInfo.SetTourneyInfo(leaderboardInfo.LeaderboardInfo);
                // Fetching is allowed again only after a current-board response is processed.
                canFetchCurrentLeaderboard = true;
            }
            else
            {
                // Any response lacking LeaderboardInfo is treated as previous-board data.
                previousLeaderboardData.UpdateResponse(leaderboardInfo);
                SetPreviousLeaderboardData();
            }

            // The empty state is judged for whichever tab is currently showing.
            RefreshEmptyState(currentActiveToggle.activeInHierarchy);
        }
        
        private void SetPreviousLeaderboardData()
        {
            if (previousActiveToggle.activeSelf)
            {
                // As with the current tab, header texts are written only while this tab is active.
                UpdateHeaderTexts(previousLeaderboardData);
            }
            
            previousLeaderboardData.InitializeDynamicScrollRect();
            if (!isPreviousLeaderBoardInitialized)
            {
                isPreviousLeaderBoardInitialized = true;
                // The loader is hidden here only on the first previous-board load.
                loader.IsShowLoader(false);
                if (previousActiveToggle.activeSelf)
                    ToggleCanvasGroup(previous);
            }
            else
            {
                previousLeaderboardData.ChangeList();
            }
        }
        #endregion
        
        #region EVENTS
        public void OnTabOneClicked()
        {
            // Clicking the tab that is already active does nothing, not even the tap sound.
            if (currentActiveToggle.activeSelf) 
                return;
            PlayButtonTapSound();
            ToggleCurrentTab(true);
            TogglePreviousTab(false);

            // Forcing UI to show
            timer.SetActive(true);

            // Before the first current response, the header keeps whatever it last showed.
            if (isLeaderBoardInitialized)
            {
                UpdateHeaderTexts(leaderboardData);
                UpdateTimer();
            }
            RefreshEmptyState(true);
        }
        public void OnTabTwoClicked()
        {
            if (previousActiveToggle.activeSelf) 
                return;
            PlayButtonTapSound();
            ToggleCurrentTab(false);
            TogglePreviousTab(true);
            
            // Forcing UI to hide
            timer.SetActive(false);

            if (isPreviousLeaderBoardInitialized)
            {
                UpdateHeaderTexts(previousLeaderboardData);
            }
            RefreshEmptyState(false);
        }
        
        private void TogglePreviousTab(bool toggleValue)
        {
            // Reads the id from the current-board instance, because the previous-board instance
            // never calls UpdatePreviousLeaderboard itself.
            bool prevLeaderboardValid = !string.IsNullOrEmpty(leaderboardData.previousLeaderboardId) &&
                                        leaderboardData.previousLeaderboardId != "0";

            // The loader shows only when opening the previous tab before its data has arrived and
            // a previous board exists. Otherwise RefreshEmptyState decides what is shown.
            bool showLoader = (toggleValue && !isPreviousLeaderBoardInitialized) && prevLeaderboardValid;
                
            loader.IsShowLoader(showLoader);
                
            ToggleCanvasGroup(previous, toggleValue && isPreviousLeaderBoardInitialized);
            previousActiveToggle.SetActive(toggleValue);
            previousInactiveToggle.SetActive(!toggleValue);
        }
        
        private void ToggleCurrentTab(bool toggleValue)
        {
            // The loader tracks current-board loading whatever toggleValue is. Both tab handlers
            // call TogglePreviousTab right after this, so its loader setting is the one that
            // remains.
            loader.IsShowLoader(!isLeaderBoardInitialized);
            ToggleCanvasGroup(current, toggleValue && isLeaderBoardInitialized);
            currentActiveToggle.SetActive(toggleValue);
            currentInactiveToggle.SetActive(!toggleValue);
        }
        
        public void Show()
        { 
            // Practice tables never open the drawer.
            if (TableDataManager.IsPracticeGame())
                return;
            
            // With no usable board, the tap sends the user to the lobby leaderboard instead.
            if (!isLeaderboardAvailable)
            {
                CustomTitlebar.TitlebarHandler.BringElectronWindowToFront();
                LobbyRedirectionManager.RedirectOnLeaderboard(null);
               
                return;
            }

            // Until the first current response is processed, Show only shows a notification.
            if (!isLeaderBoardInitialized)
            {
                NotificationHandler.ShowNotification(LanguageModule.GetTranslatedValue(AppStringKey.LeaderBoardNotification_LoadingLeaderBoardText,
                                      "Loading Leaderboard, please wait..."));
                return;
            }
            
            // Reset position before slide-in
            mainHolder.anchoredPosition = new Vector2(HIDE_X_POSITION, 0f);
            gameObject.SetActive(true);

            if(!isLeaderBoardInitialized)
                loader.IsShowLoader(true);

            // Opening the drawer refreshes the current board when no request is pending.
            if (canFetchCurrentLeaderboard)
            {
                leaderboardData.GetLeaderboardInfo();
                canFetchCurrentLeaderboard = false;
            }
            
            ToggleCanvasGroup(canvasGroup);
            float duration = AnimConstants.DrawersInSpeed;
            // Every open lands on the current tab. If it is already active, OnTabOneClicked
            // returns early and the header keeps its last values.
            OnTabOneClicked();
            // Slides from HIDE_X_POSITION to 0 over the drawer speed.
            mainHolder.DOAnchorPosX(0f, duration).SetEase(Ease.InOutSine);

            //block raise scroll so that raise doesnt scroll playerlist and leaderboard  
            InputUtil.RaiseScrollGuard.UpdatePanelState(true);
           
        }

        public void OnClickCloseBtn()
        {
            PlayButtonTapSound();
            Hide();
        }

        public void CloseOverlay()
        {
            Hide();
        }
        
        public void Hide()
        {
            ToggleCanvasGroup(canvasGroup, false);
            loader.IsShowLoader(false);
            // Until both tabs have received data, the panel is only hidden and made
            // non-interactive through its CanvasGroup, and the object stays active.
            if (isPreviousLeaderBoardInitialized && isLeaderBoardInitialized)
            {
                gameObject.SetActive(false); 
            }
            
            //block raise scroll so that raise doesnt scroll playerlist and leaderboard  
            InputUtil.RaiseScrollGuard.UpdatePanelState(false);
        }
        #endregion
        
        #region HELPERS
        private void ToggleCanvasGroup(CanvasGroup cg, bool toggleValue = true)
        {
            // Null is accepted, for example when canvasGroup has not been fetched yet in
            // OnTableInit.
            if (cg == null) return;
            cg.interactable = toggleValue;
            cg.blocksRaycasts = toggleValue;
            cg.alpha = toggleValue ? 1 : 0;
        }
        
        private void PlayButtonTapSound()
        {
            var soundComponent =  Scoped.Get<SoundComponent>();
            soundComponent.PlayButtonTapSound();
        }
        
        private void RefreshEmptyState(bool isCurrent)
        {
            LeaderboardData dataToCheck = isCurrent ? leaderboardData : previousLeaderboardData;
            // Loading is inferred from whether the loader object is active.
            bool isLoading = loader.gameObject.activeSelf;
            bool isDataInit = isCurrent ? isLeaderBoardInitialized : isPreviousLeaderBoardInitialized;
            
            // For the previous tab, having no previous board counts as empty even though no data
            // has loaded.
            bool prevLeaderboardNotAvailable = (!isCurrent && !isDataInit && 
                                                (string.IsNullOrEmpty(leaderboardData.previousLeaderboardId) 
                                                                        || (leaderboardData.previousLeaderboardId == "0")));
           
            // Example: the current tab is initialised with zero rows and the loader is hidden, so
            // the empty panel shows. While the loader is visible, it never shows.
            bool shouldShowEmpty =  !isLoading && ((isDataInit && !dataToCheck.HasUsers) || prevLeaderboardNotAvailable);
            emptyStatePanel.SetActive(shouldShowEmpty);
        }
        #endregion
    }
}
