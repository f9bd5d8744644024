/*
 * Static helpers that send text to the scoped generic notification component. Top-up messages are
 * dropped when empty or in all-in-or-fold games. They play the game modal's success animation for
 * three cases and otherwise prefer localized text. Offload-chips notices show the chip difference
 * in big blinds outside practice games.
 */
using _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI;
using _PROJECT_NEW.Scripts.Composition;
using NorneVel.TableEvents.Model;
using SyteNia;
using UnityEngine;
using static _PROJECT_NEW.Prefabs.Components.TableEventHandler.GameState;
using static GenericNotificationComponent;

namespace _PROJECT_NEW.Overlays
{
    public class NotificationHandler
    {
        private const string topupSuccess = "Topup Successful";

        public static void ShowNotification(string message, NotificationType type = NotificationType.None, float duration = 5f, string titleText = "")
        {
            Scoped.Get<GenericNotificationComponent>().Show(message, type, duration, titleText);
        }

        public static void ShowTopUpNotification(TopupBean topUpBean)
        {
            if (string.IsNullOrEmpty(topUpBean.message) || TableDataManager.IsAllInFold())
                return;
            
            // A match on either the literal text or one of the two message ids plays the animation
            // and shows no text.
            if (topupSuccess.Equals(topUpBean.message)
                || topUpBean.messageId == (int)TableMessageId.WALLET_RESERVED_FOR_NEXT_HAND
                || topUpBean.messageId == (int)TableMessageId.PLAYER_TO_SIT_IN)
                Scoped.Get<GameModal>().PlayTopUpSuccessAnimation();
            
            else if (topUpBean.locId != null
                     && GameEngineLocalizationSupport.GameTableMessage.TryGetValue((int)topUpBean.locId,
                         out var topupNotification))
            {
                // Used only when locId is set and has an entry in the localization map; otherwise
                // the raw message is shown.
                ShowNotification(LanguageModule.GetTranslatedValue(topupNotification));
            }

            else
            {
                ShowNotification(topUpBean.message);
            }
        }

        public static void ShowOffloadChipsEligibleNotification(OffloadChipsMessageBean offloadChipsMessageBean)
        {
            if (TableDataManager.IsPracticeGame())
                return;
            if (IsBalanceExceededOffloadThreshold)
                    return;

            // Example: a difference of 500 with a big blind of 20 gives 25 big blinds.
            float balanceToCashOut = (float)offloadChipsMessageBean.difference / TableDataManager.GameBigBlind;

            // The threshold that is checked depends on game mode. A zero or negative threshold
            // shows no notice.
            var isOffloadingBBtoBeDisplayed = TableDataManager.IsAllInFold()
                ? TableDataManager.OffloadingChipsThresholdValueInBBAOF > 0
                : TableDataManager.OffloadingChipsThresholdValueInBBCashGame > 0;

            if (isOffloadingBBtoBeDisplayed)
            {
                double roundedBalance = System.Math.Round(balanceToCashOut, 2);
                // After rounding to two places, amounts below 0.005 become 0 and show nothing.
                if (roundedBalance > 0)
                    ShowNotification(LanguageModule.GetTranslatedValue(AppStringKey.GameEngineMessages_OffloadChips_OffloadChipsAway, string.Empty, new object[] { roundedBalance }));
            }
        }
    }
}
