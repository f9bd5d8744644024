/// <summary>
/// Plain data for one chip leaderboard row, with Stack already formatted as text.
/// </summary>
public class ChipLeaderData
{
    public int UserId;
    public int Rank;
    public string UserName;
    public string Location;
    public string Stack;
    public int PoyPoint;
    public double Payout;
    public int CoinTypeId;
}
