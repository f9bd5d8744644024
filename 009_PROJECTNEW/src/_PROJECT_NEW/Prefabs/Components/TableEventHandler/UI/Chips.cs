/*
 * Sends pot and chip events to the bank and player chip widgets. UpdatePotInfo pushes the total,
 * splash and per-pot amounts to the bank component. At a round end other than the ante, it sweeps
 * every playing seat's bet chips into the pot through CollectUsersChips. ShowRITIcon shows the RIT
 * or RIT-plus-one indicator on the table-scoped component. ReturnRemainingChipsToPlayer triggers
 * the chip return for a single seat.
 */
using System.Linq;
using NorneVel.TableEvents.Constants;
using NorneVel.TableEvents.Enums;
using _PROJECT_NEW.Scripts.Composition;
using NorneVel.TableEvents.Model;
using UnityEngine;

namespace _PROJECT_NEW.Prefabs.Components.TableEventHandler.UI
{
    public class Chips : GenericMonoSingleton<Chips>
    {
        [SerializeField] private BankChipsComponent bankChipsComponent;
        [SerializeField] private PlayersComponent playersComponent;
        
        /// <summary>
        /// Resolved from TableScope on each access rather than cached in a field.
        /// </summary>
        private RITComponent RunItTwice => TableScope.Require<RITComponent>();

        #region Private Methods
        private void CollectUsersChips(bool isFromTableInit = false)
        {
            // Only users flagged isPlaying are collected, and their 1-based seat ids are converted
            // to 0-based indexes.
            var playerSeats = GameState.GetPlayerList()
                .Where(user => user.isPlaying)
                .Select(user => user.seatId - 1)
                .ToArray();

            bankChipsComponent.CollectChips(playerSeats, isFromTableInit);
        }

        #endregion Private Methods

        #region Public Methods

        public void UpdatePotInfo(PotInfoBean potInfoBean, bool isFromTableInit = false)
        {
            // A zero total leaves the displayed total as it was, and so does a negative one.
            if (potInfoBean.totalPotAmount > decimal.Zero)
            {
                bankChipsComponent.UpdateTotalPotAmount((double)potInfoBean.totalPotAmount);
            }

            if (potInfoBean.splashPotDropAmount > 0)
            {
                bankChipsComponent.UpdateSplashPotAmount(potInfoBean.splashPotDropAmount);
            }

            if (potInfoBean.potAmountList != null)
            {
                // When either the RIT or the double-board list is present, each main pot amount is
                // doubled in place, so 50 becomes 100. The bean itself is modified, so passing the
                // same instance again doubles it again.
                if (potInfoBean.potAmountListRit != null || potInfoBean.potAmountListDoubleBoard != null)
                {
                    for (var i = 0; i < potInfoBean.potAmountList.Count; i++)
                    {
                        potInfoBean.potAmountList[i] *= 2;
                    }
                }
                bankChipsComponent.UpdatePotsAmounts(potInfoBean, isFromTableInit);
            }

            // An ANTE update never collects chips, even when isRoundEnd is set.
            if (potInfoBean.roundName == "ANTE") return;
            
            if (potInfoBean.isRoundEnd)
            {
                CollectUsersChips(isFromTableInit);
            }
        }

        public void ShowRITIcon(RitInfoBean ritDetail)
        {
            // Any other runId shows neither indicator.
            if (ritDetail.runId == InteractiveRITOption.RunItTwice)
            {
                RunItTwice.ShowRIT();
            }
            
            if (ritDetail.runId == InteractiveRITOption.RunItTwicePlusOne)
            {
                RunItTwice.ShowRITPlusOne();
            }
        }

        public void ReturnRemainingChipsToPlayer(ReturnChipsBean returnChipsBean)
        {
            // seatId is nullable and .Value throws when it has no value. The null-conditional only
            // covers a missing playersComponent reference.
            var playerComponent = playersComponent?.GetPlayerComponent(returnChipsBean.seatId.Value - 1);
            if (playerComponent == null) return;

            playerComponent.userChipsComponent?.ReturnChips();
        }
        
        #endregion Public Methods
    }
}
