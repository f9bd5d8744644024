/// <summary>
/// The sitOutType values of the game.sitout request. They are server codes, kept as int constants
/// because SitOutHandler sends them as ints.
///
/// No file in the tree states them. The server answers with a SitOutMap whose flags, in their
/// order, are numbered from 0 here (sitOutNextHand 0, sitOutAll 1, sitOutTourney 2, sitOutNextBB 3,
/// sitOutCash 4, sitOutAllNextBB 5, sitOutAllClusters 6); the server's own AutoSitOut code, 7 in
/// NorneVel's SitOutType, follows right after them.
/// </summary>
public static class SitoutType
{
    public const int SitOut = 0;
    public const int SitOutAllTables = 1;
    public const int TournamentSitOut = 2;
    public const int SitOutAllTablesNextBB = 5;
    public const int SitOutAllTablesNextHand = 6;
}
