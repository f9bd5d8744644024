/*
 * Applies seating-related server messages to the seat buttons and table options: auto-post big
 * blind, straddle offers, waiting-list joins and sit-out state.
 */
using _PROJECT_NEW.Components.Player_Component;
using NorneVel.TableEvents.Enums;
using NorneVel.TableEvents.Model;
using UnityEngine;

namespace _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI
{
    /// <summary>
    /// This class controls the different seating mode based on the data that is recieved from the server 
    /// </summary>
    public class PlayerSeatingControl : GenericMonoSingleton<PlayerSeatingControl>
    {
        [SerializeField] private PlayerButtonsController playerButtonsController;
        [SerializeField] private TableOptionsController tableOptionsController;

        public void TogglePostBlindButton(AutoPostBbBean autoPostBbBean)
        {
            // When auto-post is offered, the current player, if there is one, is checked for
            // blackout with the waiting-for-blinds status. The play-next-game panel is then shown
            // with the auto-post setting.
            if (autoPostBbBean.showAutoPostBB)
            {
                PlayerComponent playerComponent = GenericMonoSingleton<ScriptReferenceManager>.Instance.playersComponent.GetCurrentPlayerComponent();
                if (playerComponent != null)
                {
                    playerComponent.blackOutManager.CheckIfBlackOut(StatusLabel.WaitingForBlinds);
                }
                playerButtonsController.ShowPlayNextGamePanel(autoPostBbBean.autoPostBB);
            }
            else
            {
                playerButtonsController.HidePlayNextGamePanel();
            }
        }

        public void Straddle(StraddleBean straddleBean)
        {
            // Session straddle messages change nothing here.
            if (straddleBean.sessionStraddle == true)
            {
                return;
            }

            if (straddleBean.straddle != true)
            {
                playerButtonsController.HidePlayNextGamePanel();
            }

            // The panel flag is the inverse of straddle. Any value other than true hides the
            // play-next-game panel and passes true, while true passes false.
            playerButtonsController.ToggleStraddlePanel(straddleBean.straddle != true);
        }

        public void UpdateWaitingList(JoinWaitListBean joinWaitListBean)
        {
            playerButtonsController.HandleJoinWaitingList(joinWaitListBean);
        }

        public void HandleSitOut(SitOutBean sitOutBean)
        {
            // Only an auto sit-out sets the global flag and shows Join Now. The three toggles
            // below are synced from sitOutMap on every sit-out message.
            if (sitOutBean.msgId == SitOutType.AutoSitOut)
            {
                GameState.IsCurrentPlayerAutoSitOut = true;
                playerButtonsController.ToggleJoinNowPanel(true);
            }

            tableOptionsController.UpdateSitoutToggle(sitOutBean.sitOutMap.sitOutNextHand);
            tableOptionsController.UpdateSitOutAllTablesNextHandToggle(sitOutBean.sitOutMap.sitOutAllClusters);
            tableOptionsController.UpdateSitOutAllTablesNextBBToggle(sitOutBean.sitOutMap.sitOutAllNextBB);
        }
    }
}
