/*
 * Serializable data shapes for bounty outcomes. BountyWinnerBean carries a list of per-player
 * records and a string-keyed map of mystery bounty results. Each player record nests its
 * eliminations and two balance blocks. The classes hold no logic, only auto-properties.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerBountyInfoBean
{
    public int playerId { get; set; }
    public string playerName { get; set; }
    public int seatId { get; set; }
    public List<EliminationDetails> eliminationDetails { get; set; }
    public BountyOnHead bountyOnHead { get; set; }
    public BountyInWallet bountyInWallet { get; set; }
}

[Serializable]
public class BountyWinnerBean : NorneVel.TableEvents.Model.BaseBean
{
    public List<PlayerBountyInfoBean> bountyWinnerData { get; set; }
    public Dictionary<string, MysteryBountyWinnerData> mysteryBountyWinnerData { get; set; }
}

[Serializable]
public class MysteryBountyWinnerData
{
    public List<long> losers { get; set; }
    public List<double> bountyAmount { get; set; }
    public List<string> bountyType { get; set; }
    /// <summary>
    /// The timestamp is kept as text, unlike the long timestamps used in the lobby models.
    /// </summary>
    public string initTimeStamp { get; set; }
}

[Serializable]
public class EliminationDetails
{
    public int elimPlayerId { get; set; }
    public string elimPlayerName { get; set; }
    public int elimSeatId { get; set; }
    /// <summary>
    /// Elimination bounty figures are ints, unlike the double balances in BountyOnHead and
    /// BountyInWallet, so they cannot hold fractional amounts.
    /// </summary>
    public int elimPlayerSelfBounty { get; set; }
    public int bountyCreditedToWallet { get; set; }
    public int bountyTransferred { get; set; }
    public string bountyType { get; set; }
}

[Serializable]
public class BountyOnHead
{
    public double openingBalance { get; set; }
    public double amountAdded { get; set; }
    public double closingBalance { get; set; }
}

[Serializable]
public class BountyInWallet
{
    public double openingBalance { get; set; }
    public double amountAdded { get; set; }
    public double closingBalance { get; set; }
}
