/// <summary>
/// Coin type ids of prizes. A tournament ticket is 8: the tournament info and prize code shows the
/// ticket icon for coin type 8. Ticket and TOURNEYTICKET are the same id.
/// </summary>
public enum CoinType
{
    TOURNEYTICKET = 8,
    Ticket = TOURNEYTICKET
}
