/*
 * Models a played hand's history. PlayerDetails holds one player's hole cards, position, fold and
 * muck state, winnings and starting chips, together with a HandRank list and an EVChopDetail.
 * EVChopDetail lists EVChopDetailItem entries, and each of those holds one EquityPotDetail.
 * PlayerActionDetail sorts PlayerAction records by round. None of these types derive from
 * BaseBean, so several declare their own initTimeStamp.
 */
using NorneVel.TableEvents.Utils;
using System.Collections.Generic;

namespace NorneVel.TableEvents.Model
{
    /// <summary>
    /// One action within a round; timeStamp (long) and initTimeStamp (string) are separate, and
    /// nothing here fills one from the other.
    /// </summary>
    public class PlayerAction
    {
        public string playerName { get; set; }
        public double betAmount { get; set; }
        public bool isAutoAction { get; set; }
        public string playerAction { get; set; }
        public string newPlayerAction { get; set; }
        public long timeStamp { get; set; }
        public string initTimeStamp { get; set; }
    } 

    public class HandRank
    {
        public string handRank { get; set; }
        public bool isWin { get; set; }
        public string bestHandCards { get; set; }
        public string initTimeStamp { get; set; }
    }

    public class EquityPotDetail
    {
        public double pot_amount { get; set; }
        public double equity_percentage { get; set; }
    }

    /// <summary>
    /// Property names in the EV chop types are snake_case, unlike the camelCase in the rest of this
    /// file, so any name-based mapping has to match them exactly.
    /// </summary>
    public class EVChopDetailItem
    {
        public int ev_fee { get; set; }
        public double pot_id { get; set; }
        public double ev_amount_won { get; set; }
        public EquityPotDetail equity_pot_details { get; set; }
    }

    public class EVChopDetail
    {
        public double ev_fees { get; set; }
        public string round_name { get; set; }
        public double profit_loss { get; set; }
        public double amount_won { get; set; }
        public List<EVChopDetailItem> ev_chop_details { get; set; }
    }

    public class PlayerDetails
    {
        public string playerName { get; set; }
        public int playerId { get; set; }
        public List<string> holeCards { get; set; }
        public string playerPosition { get; set; }
        public bool isFold { get; set; }
        public bool isMuck { get; set; }
        public bool isCardFlip { get; set; }
        public double winAmount { get; set; }
        public string winType { get; set; }
        public List<HandRank> handRankList { get; set; }
        public string playerAnonymousName { get; set; }
        public int seatId { get; set; }
        public double startingChips { get; set; }
        public int? avatarId { get; set; }
        public EVChopDetail evChopDetailsAll { get; set; }
        public SplashDetails splashDetails { get; set; }
        public string initTimeStamp { get; set; }
    }

    /// <summary>
    /// Each property is one round, in play order; the lists are null until assigned, so a round
    /// that was never set reads null rather than empty.
    /// </summary>
    public class PlayerActionDetail
    {
        public List<PlayerAction> ANTE { get; set; }
        public List<PlayerAction> PREFLOP { get; set; }
        public List<PlayerAction> FLOP { get; set; }
        public List<PlayerAction> TURN { get; set; }
        public List<PlayerAction> RIVER { get; set; }
    }
}
