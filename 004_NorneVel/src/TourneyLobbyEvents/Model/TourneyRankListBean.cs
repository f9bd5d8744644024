/*
 * Lists ranked players with decimal chip and bounty figures; the table id stays text, and user id
 * and instance number are optional.
 */
using System.Collections.Generic;
using NorneVel.TableEvents.Model;

namespace NorneVel.TourneyLobbyEvents.Model {
    public class TourneyRankListBean : BaseBean {
        public List<RankEntry> rankList { get; set; }
        
        public class RankEntry {
            public int rank { get; set; }
            public decimal chips { get; set; }
            public string playerName { get; set; }
            public string location { get; set; }
            public decimal bounty { get; set; }
            public string tableId { get; set; }
            /// <summary>
            /// A long user id, wider than the int userId in TopRank, and null when not given.
            /// </summary>
            public long? userId { get; set; }
            public int? instanceNumber { get; set; }
        }
    }
}
