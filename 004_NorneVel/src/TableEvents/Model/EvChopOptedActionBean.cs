/*
 * Lists, per seat, whether the player opted for EV chop; the item type is nested as
 * EvChopOptedActionBean.EvChopOptedItem and the list is null until assigned.
 */
using System.Collections.Generic;

namespace NorneVel.TableEvents.Model
{
    public class EvChopOptedActionBean : BaseBean
    {
        public List<EvChopOptedItem> optedEvChopActionData { get; set; }

        public class EvChopOptedItem
        {
            public int seatId { get; set; }
            public bool optedForEVChop { get; set; }
        }
    }
}
