/*
 * Handles a wait-list join or leave tap. During black hours it turns the button off and shows a
 * toast. Otherwise it tracks the click, plays the tap sound, and then either requests the user
 * balance when a buy-in is needed or sends the wait-list request directly. The callback given at
 * construction sets the button state at each of these steps.
 */
using System;
using _PROJECT_NEW.Scripts.Composition;
using _PROJECT_NEW.Scripts.LobbyUtils;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.State;

namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class WaitListJoinRequest
    {
        /// <summary>
        /// Optional callback; every call uses ?.Invoke, so null is accepted.
        /// </summary>
        private readonly Action<bool> _setButtonState;

        public WaitListJoinRequest(Action<bool> setButtonState)
        {
            _setButtonState = setButtonState;
        }

        public void Send(bool join)
        {
            // Checked first, so during black hours no tracking, sound or request happens and the
            // button is forced off.
            if (TableDataManager.IsBlackHours())
            {
                _setButtonState?.Invoke(false);
                ShowBlackHourToast();
                return;
            }
            
            LobbyTrackEventManager.JoinWaitListClicked(new BaseExtendedGAParams());
            _setButtonState?.Invoke(join);
            
            var sound = Scoped.Get<SoundComponent>();
            sound.PlayButtonTapSound();

            // When a buy-in is needed, only the balance is requested and the button is reset to
            // false; no wait-list request is sent from here.
            if (RequiresBuyIn(join))
            {
                UserBalanceHandler.GetUserBalance();
                _setButtonState?.Invoke(false);
            }
            else
            {
                WaitingListHandler.JoinWaitingList(join, null);
            }
        }
        
        /// <summary>
        /// Buy-in is required if the table does not allow default buy-in or user is in ALL_IN_FOLD state.
        /// </summary>
        private static bool RequiresBuyIn(bool join)
        {
            // Missing settings or buy-in data count as not allowed. Example: join true with null
            // settings requires a buy-in, while join false never does.
            var default_buy_in_allowed = TableSettingsComponent.CurrentTableSettings?.buyIn?.isdefaultBuyinAllowed ?? false;
            return join && (!default_buy_in_allowed || TableDataManager.IsAllInFold());
        }
        
        private static void ShowBlackHourToast()
        {
            string toastMsg = TableDataManager.AppStaticConfig?.RestrictedStateConfig?.ToastMsgData?.RestrictedMode?.Title;
            // Nothing is shown when the configured title is null or empty.
            if (!string.IsNullOrEmpty(toastMsg))
            {
                Scoped.Get<GenericNotificationComponent>()
                    .Show(toastMsg,
                        GenericNotificationComponent.NotificationType.Maintenance,
                        titleText: "");
            }
        }
    }
}
