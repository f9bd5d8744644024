/*
 * Reports tournament results: a ranked winnerList, and a topBountyInfo with its own winner list
 * and top amount. The nested types are referenced as TourneyWinnersBean.Winner,
 * TourneyWinnersBean.TopBountyInfo and so on.
 */
using NorneVel.TableEvents.Model;
using System.Collections.Generic;

namespace NorneVel.TourneyLobbyEvents.Model
{
    public class TourneyWinnersBean : BaseBean
    {
        public class Winner
        {
            public int rank { set; get; }
            public string name { get; set; }
            /// <summary>
            /// prize and bountyAmount are strings here, while TopBountyWinner.bountyAmt is
            /// decimal?, so arithmetic on Winner amounts requires parsing first.
            /// </summary>
            public string prize { get; set; }
            public int playerId { get; set; }
            public bool? dealMakingAccepted { get; set; }
            public bool? isPlayerBubbleProtected { get; set; }
            public string bountyAmount { get; set; }
        }
        public List<Winner> winnerList { get; set; }
        

        public class TopBountyWinner
        {
            public long? playerId { get; set; }
            public string playerName { get; set; }
            public long? avatarId { get; set; }
            public decimal? bountyAmt { get; set; }
        }

        public class TopBountyInfo
        {
            public List<TopBountyWinner> topBountyWinnerList { get; set; }
            public decimal? topBountyAmount { get; set; }
        }


        public TopBountyInfo topBountyInfo { get; set; }
    }
}
