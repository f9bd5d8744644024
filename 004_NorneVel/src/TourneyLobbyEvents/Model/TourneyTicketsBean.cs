/*
 * Lists tickets as TicketsResponseItem entries, each with an id, optional promotional and
 * refundable flags, and descriptive strings.
 */
using NorneVel.TableEvents.Model;
using System;
using System.Collections.Generic;

namespace NorneVel.TourneyLobbyEvents.Model
{
    public class TourneyTicketsBean : BaseBean 
    {
			public List<TicketsResponseItem> ticketsResponseDataList { get; set; }
    }

    public class TicketsResponseItem
    {
        public int id { get; set; }
        public Boolean? isPromotional { get; set; }
        public Boolean? isRefundable { get; set; }
        /// <summary>
        /// These start as empty strings instead of null, so they read non-null unless null is
        /// explicitly assigned.
        /// </summary>
        public string ticketDescription { get; set; } = string.Empty;
        public string ticketName { get; set; } = string.Empty;
        public string ticketType { get; set; } = string.Empty;
    }
}
