/*
 * Reports whether a subscription service is enabled and whether it was availed, with the
 * discounted buy-in breakdown held in DiscountedBuyInData.
 */
using System;
using NorneVel.TableEvents.Model;

namespace NorneVel.TourneyLobbyEvents.Model
{
    public class TourneySubscriptionInfoBean : BaseBean
    {
        public bool subscriptionServiceEnabled { get; set; }

        public DiscountedBuyInData discountedBuyInData { get; set; }

        public Boolean isAvailed { get; set; }
    }

    public class DiscountedBuyInData
    {
        /// <summary>
        /// Amounts are double here, while TourneyRoomPropertiesBean stores fees as decimal, so
        /// comparing them needs an explicit conversion.
        /// </summary>
        public double buyIn { get; set; }
        public double totalBuyIn { get; set; }
        public double bountyAmount { get; set; }
        public double registerEntryFee { get; set; }
        public double bountyEntryFee { get; set; }
        public string initTimeStamp { get; set; }
    }
}
