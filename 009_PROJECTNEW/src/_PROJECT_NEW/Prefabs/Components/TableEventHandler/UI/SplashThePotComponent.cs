/*
 * Hosts a single swappable splash-the-pot view under its own transform: the info popup, the
 * history view or the win animation. SetCurrentView destroys the previous view before
 * instantiating the next, so at most one instance exists at a time. Handlers attach to
 * AppLevelEvents in Awake and detach in OnDestroy. UpdateGameDynamicProperties raises the toggle
 * event that this component also handles, which stores the enabled flag and may show the rules
 * popup. MegaSplash shows a notification that can open the table where the splash dropped, once
 * the amount in big blinds reaches a configured threshold.
 */
using System;
using System.Threading.Tasks;
using _PROJECT_NEW.Scripts;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using NorneVel.TableEvents.Model;
using UnityEngine;
using VGExtension;

namespace _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI
{
    public class SplashThePotComponent : MonoBehaviour
    {
        /// <summary>
        /// A hex colour placed inside a rich-text color tag in the mega splash title.
        /// </summary>
        private const string splashTitleHighlightColor = "#FFD988";
        /// <summary>
        /// The value is in milliseconds for Task.Delay, so the animation starts 1.5 seconds after
        /// its view is created.
        /// </summary>
        private const int delayInSTPAnimStart = 1500;
        
        [SerializeField] private GameObject splashHistoryObject;
        [SerializeField] private SplashThePotInfoPopup splashInfoPopupPrefabObject;
        [SerializeField] private GameObject splashAnimationPrefabObject;
        [SerializeField] private GameObject splashNotificationPrefabObject;

        private GameObject currentViewObject;
        
        /// <summary>
        /// Set after the first popup is shown, so later non-forced requests are skipped for the
        /// lifetime of this component.
        /// </summary>
        private bool isAlreadyShownSplashInfoPopup;

        private void Awake()
        {
            AppLevelEvents.OnToggleSplashThePotAction += OnToggleSplashThePotAction;
            AppLevelEvents.OnToggleSplashHistoryAction += OnToggleSplashHistoryAction;

            AppLevelEvents.ShowPopupType += ShowSplashInfoPopup;
        }

        private void OnDestroy()
        {
            AppLevelEvents.OnToggleSplashThePotAction -= OnToggleSplashThePotAction;
            AppLevelEvents.OnToggleSplashHistoryAction -= OnToggleSplashHistoryAction;
            
            AppLevelEvents.ShowPopupType -= ShowSplashInfoPopup;
        }

        private void OnToggleSplashThePotAction(bool toggleValue)
        {
            TableDataManager.IsSplashThePotEnabled = toggleValue;
            
            if (!toggleValue) return;
            
            // The rules popup is shown only while the user's stored shown-count is below the
            // configured maximum. A missing config or missing prefs skips it. The count is not
            // incremented here.
            if (TableDataManager.AppStaticConfig?.SplashThePotConfig != null && 
                UserPrefs.CurrentUserPrefData != null &&
                UserPrefs.CurrentUserPrefData.currentSplashInfoPopupShownCount < TableDataManager.AppStaticConfig.SplashThePotConfig.RulesModalMaxCount)
            {
                ShowSplashInfoPopup();
            }
        }

        private void OnToggleSplashHistoryAction(bool toggleValue)
        {
            if (toggleValue)
            {
                ShowSplashHistoryView();
            }
            else
            {
                // Expects a current view to exist. A history view closes through its own out
                // animation, and any other view is destroyed immediately.
                SplashThePotHistoryView splashThePotHistoryView = currentViewObject.GetComponent<SplashThePotHistoryView>();
                if (splashThePotHistoryView != null)
                {
                    splashThePotHistoryView.OutAnim();
                }
                else
                {
                    DestroyCurrentView();
                }
            }
        }

        private void ShowSplashHistoryView()
        {
            SendGAEventOnClickSplashHistoryIcon();
            SetCurrentView(splashHistoryObject);
        }

        private void SendGAEventOnClickSplashHistoryIcon()
        {
            LobbyTrackEventManager.SplashHistoryIconClicked();
        }

        private void ShowSplashInfoPopup(bool forceShow = false)
        {
            // forceShow bypasses the once-per-instance guard, but the flag is still set
            // afterwards.
            if (isAlreadyShownSplashInfoPopup && !forceShow) return;
            // SetupUI is called on the serialized reference, not on the copy that SetCurrentView
            // instantiates.
            splashInfoPopupPrefabObject.SetupUI();
            isAlreadyShownSplashInfoPopup = true;
            SetCurrentView(splashInfoPopupPrefabObject.gameObject);
        }

        private async void ShowSplashAnimation(SplashThePotBean splashThePotBean)
        {
            SetCurrentView(splashAnimationPrefabObject);

            if (currentViewObject.TryGetComponent(out SplashThePotAnimComponent splashPotAnimation))
            {
                // The illusion animation is switched off before the wait, so it does not overlap
                // the real animation.
                AppLevelEvents.OnSplashPotIllusionAnimAction?.Invoke(false);
                
                await Task.Delay(delayInSTPAnimStart);

                // Unity's overloaded equality makes a destroyed component compare equal to null.
                // If the view was replaced or destroyed during the wait, the animation is not
                // started.
                if (splashPotAnimation == null) return;
                
                splashPotAnimation.StartAnimation(splashThePotBean);
            }
        }

        private void SetCurrentView(GameObject viewPrefabObject)
        {
            DestroyCurrentView();
            // The new view is parented under this transform. Its reference replaces the previous
            // one, which DestroyCurrentView has already queued for destruction.
            currentViewObject = Instantiate(viewPrefabObject, transform);
        }

        private void ShowMegaSplashInfoNoti(MegaSplashBean megaSplashBean)
        {
            if (megaSplashBean is null) return;

            var formattedCurrencyAmount = megaSplashBean.amount.Taxonomy();
            var title = $"<b><color={splashTitleHighlightColor}>{formattedCurrencyAmount} Mega Splash</color></b> has just dropped!";
            
            // Captured by the notification's click callback, so pressing it requests that specific
            // table.
            var tableRequestParams = new OpenTableRequestParams(megaSplashBean.serverAddress, megaSplashBean.roomName, megaSplashBean.lobbyId, megaSplashBean.maxPlayerPerTable);
            Scoped.Get<GenericNotificationComponent>().ShowCustom(splashNotificationPrefabObject, -1)
                .GetComponent<SplashInfoNotification>().Setup(title, () => { OpenTable(tableRequestParams); });
        }
        
        private void OpenTable(OpenTableRequestParams openTableRequestParams)
        {
            LobbyActionManager.OpenTableRequest(openTableRequestParams);
        }

        public void DestroyCurrentView()
        {
            // Unity defers Destroy to the end of the frame. The field is not cleared, but
            // afterwards it compares equal to null.
            if (currentViewObject == null) return;
            Destroy(currentViewObject);
        }

        public void SplashPot(SplashThePotBean splashThePotBean)
        {
            // An illusion splash only raises the event with true and leaves the current view
            // untouched.
            if(splashThePotBean.isIllusion)
            {
                AppLevelEvents.OnSplashPotIllusionAnimAction?.Invoke(true);
            } 
            else
            {
                ShowSplashAnimation(splashThePotBean);
            }
        }
        
        public void MegaSplash(MegaSplashBean megaSplashBean)
        {
            if (megaSplashBean is null) return;

            var splashThePotConfig = TableDataManager.AppStaticConfig?.SplashThePotConfig;

            // The zero check on bigBlind keeps the division from throwing. For example, an amount
            // of 500 with bigBlind 2 is 250 big blinds, which passes a threshold of 200.
            if (splashThePotConfig is not null && megaSplashBean.bigBlind != decimal.Zero &&
                (decimal)splashThePotConfig.MegaSplashNotificationThresholdBB <= (decimal)megaSplashBean.amount / megaSplashBean.bigBlind)
            {
                ShowMegaSplashInfoNoti(megaSplashBean);
            }
        }

        /// <summary>
        /// The event also reaches this component's own OnToggleSplashThePotAction through its
        /// subscription, along with any other subscribers.
        /// </summary>
        public void UpdateGameDynamicProperties(GameDynamicPropertiesBean gameDynamicPropertiesBean)
        {
            // Enable/Disable SplashThePot UI
            AppLevelEvents.OnToggleSplashThePotAction?.Invoke(gameDynamicPropertiesBean.isSplashThePotEnabled);
        }
        
        private void ShowSplashInfoPopup(PopupHandlerType popupHandlerType)
        {
            // Other popup types are ignored. A SplashThePotInfo request always shows the popup,
            // even if it was already shown.
            if (popupHandlerType != PopupHandlerType.SplashThePotInfo) return;
            
            ShowSplashInfoPopup(true);
        }
    }
}
