/// <summary>
/// Plain data for one current-table leaderboard row, read by CurrentTableLeaderboardItem.
/// </summary>
public class CurrentTableLeaderData
{
    public int UserId;
    public int Rank;
    public string UserName;
    public string Location;
    public int SeatNumber;
    public int PoyPoint;
    public double TotalWinning;
}
