/*
 * Lists prizes by rank with a coin type id; the percentage cannot be null, while the amount may
 * be.
 */
using System.Collections.Generic;
using NorneVel.TableEvents.Model;

namespace NorneVel.TourneyLobbyEvents.Model {
    public class TourneyPrizeListBean : BaseBean {
        public List<Prize> prizeList { get; set; }
        
        public class Prize {
            public int rank { get; set; }
            public decimal prizePercent { get; set; }
            public decimal? amount { get; set; }
            public int coinTypeId { get; set; }
        }
    }
}
