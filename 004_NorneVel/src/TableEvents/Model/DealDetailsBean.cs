/*
 * Describes a deal offer: one DealData row per player with chips, rank, payout and ICM figures,
 * plus the acceptance time, start time and a running flag.
 */
using System;
using System.Collections.Generic;

namespace NorneVel.TableEvents.Model
{
    public class DealDetailsBean : BaseBean
    {
       

        public class DealData
        {
            public double chips { set; get; }
            public int rank { set; get; }
            public string player { set; get; }
            public double payOut { set; get; }
            public double ICM { set; get; }
            public Boolean deal { set; get; }
            public string playerId { get; set; }
        }
        /// <summary>
        /// Null until assigned, so code that loops over it must check for null first.
        /// </summary>
        public List<DealData> dealData { get; set; }
        public int dealAcceptanceTime { get; set; }
        public long dealStartTime { get; set; }
        public Boolean isDealRunning { get; set; }
    }
}
