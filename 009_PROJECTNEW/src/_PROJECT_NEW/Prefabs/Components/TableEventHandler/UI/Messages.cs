/*
 * Routes incoming table messages to the UI that handles them. Every message is first raised
 * through AppLevelEvents.OnTableMessage. Its messageID then picks one handler: a maintenance
 * notification, the EV cashout toast, the offload chips success or failure UI, or the interactive
 * info toast.
 */
namespace _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI
{
    using _PROJECT_NEW.Overlays;
    using _PROJECT_NEW.Scripts.Composition;
    using NorneVel.TableEvents.Enums;
    using NorneVel.TableEvents.Model;
    using UnityEngine;

    public class Messages : GenericMonoSingleton<Messages>
    {
        public void ShowMessage(MessageBean messageBean)
        {
            // The event fires before the switch, so listeners also receive message IDs that the
            // switch ignores.
            AppLevelEvents.OnTableMessage?.Invoke(messageBean);
            switch (messageBean.messageID)
            {
                case GameMessages.ServerMaintenance:
                    NotificationHandler.ShowNotification(messageBean.message, GenericNotificationComponent.NotificationType.Maintenance, 5f, "Server Maintenance");
                    break;
                case GameMessages.EvChop:
                    GenericMonoSingleton<ScriptReferenceManager>.Instance.EVCashoutComponent.ShowToastMessageForEVDecision(messageBean);
                    break;
                case GameMessages.OFFLOAD_SUCCESS:
                    TableScope.Require<OffloadChipsComponent>().ShowOffloadSuccessUI(messageBean.data);
                    break;
                case GameMessages.OFFLOAD_FAILURE:

                    // A failure whose localization ID maps to a key in GameTableMessage shows the
                    // translated text, and the inner break leaves the switch. In every other case,
                    // including a null locId or an ID with no key, the raw server message is
                    // shown.
                    if(messageBean.locId != null)
                    {
                        if(GameEngineLocalizationSupport.GameTableMessage.TryGetValue((int)messageBean.locId, out var key))
                        {
                            TableScope.Require<OffloadChipsComponent>().ShowOffloadFailurePopup(SyteNia.LanguageModule.GetTranslatedValue(key));
                            break;
                        }
                    }

                    TableScope.Require<OffloadChipsComponent>().ShowOffloadFailurePopup(messageBean.message);
                    break;
                // These five IDs share the same info toast, which receives the whole bean.
                case GameMessages.INDIVIDUAL_INSTANT_RUNOUT:
                case GameMessages.RIT_LEADERBOARD_WINNER:
                case GameMessages.InteractiveRit:
                case GameMessages.RIT_LEADERBOARD_INFO:
                case GameMessages.FTUE_CHIPS_CLAIMED_POPUP:
                    GenericMonoSingleton<ScriptReferenceManager>.Instance.InteractiveRITUI.ToggleInfoToast(messageBean);
                    break;
                default:
                    break;
            }
        }
    }
}
