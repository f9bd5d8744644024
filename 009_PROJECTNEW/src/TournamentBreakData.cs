/*
 * Holds tournament break data in three int-keyed dictionaries: rank info for the chip leaderboard,
 * prizes by rank, and current-table leaders. Each dictionary starts empty.
 */
using System.Collections.Generic;
using NorneVel.TourneyLobbyEvents.Model;

public class TournamentBreakData
{
    //ChipLeaderBoard
    public Dictionary<int, RankInfo> RankInfos = new Dictionary<int, RankInfo>();

    public Dictionary<int, TourneyPrizeListBean.Prize> PrizeByRank =
        new Dictionary<int, TourneyPrizeListBean.Prize>();

    public Dictionary<int, CurrentTableLeaderData> CurrentTableLeaders =
        new Dictionary<int, CurrentTableLeaderData>();
}
