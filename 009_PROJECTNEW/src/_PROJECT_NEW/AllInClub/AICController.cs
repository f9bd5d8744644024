/*
 * Runs as a scene singleton that links All-In Club table state to its UI handler. Awake copies the
 * inspector badge flags into static properties that avatar code reads, and RefreshPowerUpBadges
 * pushes later flag changes to each seated player's AIC component. Table-reset, seating and
 * member-data events feed one request method, subscribed in OnEnable and removed in OnDisable,
 * while the handler's own init methods are bound to table-data events in Start and unbound in
 * OnDestroy. Popup, emoji-badge and power-up calls are passed straight to the handler.
 */
using _PROJECT_NEW.Components.Player_Component;
using _PROJECT_NEW.Overlays;
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using UnityEngine;

namespace _PROJECT_NEW.AllInClub
{
    public class AICController : GenericMonoSingleton<AICController>
    {
        [SerializeField] private AICUIHandler aicUIHandler;

        [Header("Power up badge on avatar")]
        [SerializeField] private bool showPowerUpBadgeForSelf;
        [SerializeField] private bool showPowerUpBadgeForOpponent;

        /// <summary>
        /// Static so avatar code can read them without a controller reference; the public setters
        /// allow runtime changes, which reach existing avatars only through RefreshPowerUpBadges.
        /// </summary>
        public static bool ShowPowerUpBadgeForSelf { get; set; }
        public static bool ShowPowerUpBadgeForOpponent { get; set; }
        
        public static bool IsPowerUpBadgeShownOnAvatar(bool isSelfSeat)
        {
            return isSelfSeat ? ShowPowerUpBadgeForSelf : ShowPowerUpBadgeForOpponent;
        }

        private void Awake()
        {
            // Awake runs before any Start, so avatar setup in Start already sees the inspector
            // values.
            ApplyInspectorFlags();
        }
        
        /// <summary>
        /// Mirrors inspector values into runtime flags for early reads (e.g. avatar updates) before components resolve.
        /// </summary>
        private void ApplyInspectorFlags()
        {
            ShowPowerUpBadgeForSelf = showPowerUpBadgeForSelf;
            ShowPowerUpBadgeForOpponent = showPowerUpBadgeForOpponent;
        }

        /// <summary>
        /// Recomputes power-up badges on the self and opponent avatars without re-running full AIC setup.
        /// Use when power-up badge settings change after AIC is already initialized.
        /// </summary>
        public static void RefreshPowerUpBadges()
        {
            // With no ScriptReferenceManager instance or player list, the refresh returns without
            // touching any avatar.
            var playersComponent = GenericMonoSingleton<ScriptReferenceManager>.Instance == null
                ? null
                : GenericMonoSingleton<ScriptReferenceManager>.Instance.playersComponent;
            if (playersComponent == null || playersComponent.playerComponents == null)
            {
                return;
            }

            foreach (var playerComponent in playersComponent.playerComponents)
            {
                // Empty seats or players without an AIC component are skipped so the rest still
                // refresh.
                if (playerComponent == null || playerComponent.aicPlayerComponent == null)
                {
                    continue;
                }
                
                playerComponent.aicPlayerComponent.ReapplyPowerUpIconVisibility();

            }
        }

        private void OnEnable()
        {
            AppLevelEvents.OnTableReset +=OnTableReset;
            SeatInfo.onUserSeated += OnUserSeated;
            TableDataManager.OnAicMemberDataLoaded += RequestActionMultiplierIfEligible;
        }

        private void OnDisable()
        {
            AppLevelEvents.OnTableReset -= OnTableReset;
            SeatInfo.onUserSeated -= OnUserSeated;
            TableDataManager.OnAicMemberDataLoaded -= RequestActionMultiplierIfEligible;
        }

        private void OnUserSeated(bool isUserSeated)
        {
            // Only a seating event (true) triggers a request; leaving a seat does nothing.
            if (!isUserSeated)
            {
                return;
            }
            
            RequestActionMultiplierIfEligible();
        }

        private void OnTableReset()
        {
            RequestActionMultiplierIfEligible();
        }

        private void RequestActionMultiplierIfEligible()
        {
        }

        public void ToggleActivatePowerUpPopup(bool isActive)
        {
            aicUIHandler.ShowActivatePowerUpPopup(isActive);
        }
        
        public void ToggleInviteOnlyPopup(bool isActive)
        {
            aicUIHandler.ShowInviteOnlyPopup(isActive);
        }

        public void AddAICBadgeToEmoji(GameObject emoji)
        {
            aicUIHandler.AddAICBadgeToEmoji(emoji);
        }
        
        public void RemoveAICBadgeFromEmoji(GameObject emoji)
        {
            aicUIHandler.RemoveAICBadgeFromEmoji(emoji);
        }
        
        public void ActivateAicPowerUp(ActivatePowerUpResponse response)
        {
            // In practice games the response is dropped entirely, with no UI change and no
            // notification.
            if (TableDataManager.IsPracticeGame())
            {
                return;
            }
            
            // A null or empty error marks success; any other text is shown as an error
            // notification and the UI stays as it was.
            if (string.IsNullOrEmpty(response.error))
            {
                aicUIHandler.Activate(response.isPowerActive, response.powerUpUsedCount, response.totalPowerupCount, response.powerUpEndTime);
            }
            else
            {
                NotificationHandler.ShowNotification(response.error, GenericNotificationComponent.NotificationType.Error);
            }
        }
        

        public void ShowAICInfoPopup()
        {
            ToggleInviteOnlyPopup(true);
        }
        
        public void ShowAICPowerUpInfoPopup()
        {
            aicUIHandler.ShowAICPowerUpInfoPopup(true);
        }
        protected override void OnDestroy()
        {
            // These handler subscriptions are made in Start, not OnEnable, so they stay bound
            // while the controller is disabled and must be removed here, before the object goes
            // away.
            TableDataManager.OnTableInit -= aicUIHandler.InitializeFromTableInit;
            TableDataManager.OnAicMemberDataLoaded -= aicUIHandler.InitializePreTableData;
            base.OnDestroy();
        }

        private void Start()
        {
            TableDataManager.OnAicMemberDataLoaded += aicUIHandler.InitializePreTableData;
            TableDataManager.OnTableInit += aicUIHandler.InitializeFromTableInit;
        }
    }
}
