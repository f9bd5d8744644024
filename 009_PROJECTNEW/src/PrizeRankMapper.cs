/*
 * Matches ranked players to prizes by rank and returns rank-keyed details for prized players only.
 * As a side effect it replaces the shared PrizeByRank lookup with the new prize list.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using NorneVel.TourneyLobbyEvents.Model;

/// <summary>
/// The mapper fills name, location, amount, coin type, user id and chips. PoyPoints and AvatarId
/// keep their defaults here.
/// </summary>
public class RankInfo
{
    public string? Username { get; set; }
    public string? Location { get; set; }
    public decimal? Amount { get; set; }
    public int UserId { get; set; }
    public int PoyPoints { get; set; }
    public int AvatarId { get; set; }

    public int CoinTypeId { get; set; }

    public decimal Chips { get; set; }
}


public class PrizeRankMapper
{
    /// <summary>
    /// Returns null when anything throws: a null list, two prizes with the same rank (ToDictionary
    /// throws), or a player with no userId value.
    /// </summary>
    public static Dictionary<int, RankInfo>? GetRankDictionary(
        List<TourneyRankListBean.RankEntry> players,
        List<TourneyPrizeListBean.Prize> prizes)
    {
        try
        {
            // Assigned before the player loop, so if a later player throws, the static lookup
            // already holds the new prizes while the method returns null.
            TournamentBreakLeaderboard.TourneyBreakDataObject.PrizeByRank =
                prizes.ToDictionary(p => p.rank, p => p);
            
            var result = new Dictionary<int, RankInfo>();

            foreach (var player in players)
            {
                // Players whose rank has no prize are left out. For example, with prizes for ranks
                // 1–3, a player ranked 5 is skipped. A repeated player rank overwrites the earlier
                // entry.
                if (TournamentBreakLeaderboard.TourneyBreakDataObject.PrizeByRank.TryGetValue(player.rank, out var matchingPrize))
                {
                    result[player.rank] = new RankInfo
                    {
                        Username = player.playerName,
                        Amount = matchingPrize.amount,
                        CoinTypeId = matchingPrize.coinTypeId,
                        Location = player.location,
                        UserId = (int)player.userId.Value,
                        Chips = player.chips,
                    };
                }
            }
            return result;
        }
        catch (Exception)
        {
            return null;
        }
    }
}
