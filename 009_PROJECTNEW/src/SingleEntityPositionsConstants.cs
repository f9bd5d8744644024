/// <summary>
/// Holds dealer icon X,Y offsets for tables of zero to eight players. Two base seat tables are
/// defined, and DealerIconPositions picks rows from them by player count, reusing the same inner
/// arrays rather than copying them.
/// </summary>
static public class SingleEntityPositionsConstants
{
    /// X,Y
    static private readonly float[][] dealerIconPositions6Players = new float[][]
    {
        new float[] { -186.3f, 194.1f },
        new float[] { 175.5f, 168.81f },
        new float[] { 201f, -249f },
        new float[] { 198f, -148.8f },
        new float[] { -201f, -249f },
        new float[] { -175.5f, 168.81f }
    };

    /// <summary>
    /// Seats pair up with mirrored X and equal Y: 1 with 7, 2 with 6 and 3 with 5. The 6-player
    /// table mirrors 1 with 5 and 2 with 4.
    /// </summary>
    static private readonly float[][] dealerIconPositions8Players = new float[][]
    {
        new float[] { -186.3f, 194.1f },
        new float[] { 251.7f, -19.5f },
        new float[] { 234.3f, -125f },
        new float[] { 250f, -26.1f },
        new float[] { 198f, -175.5f },
        new float[] { -250f, -26.1f },
        new float[] { -234.3f, -125f },
        new float[] { -251.7f, -19.5f }
    };


    /// <summary>
    /// The index is the player count. For 3 players the rows are 6-player seats 0, 2 and 4, so
    /// DealerIconPositions[3][1] is {201, -249}. Counts 0 and 1 hold a single {0, 0} row. Because
    /// rows are shared, writing into one row changes every count that uses it.
    /// </summary>
    static public float[][][] DealerIconPositions = new float[][][]
    {
        new float[][] { new float[2]{ 0, 0 } },//0
        new float[][] { new float[2] { 0, 0 } },//1
        new float[][] { dealerIconPositions6Players[0], dealerIconPositions6Players[3] }, //2
        new float[][] { dealerIconPositions6Players[0], dealerIconPositions6Players[2], dealerIconPositions6Players[4] }, //3
        new float[][] { dealerIconPositions8Players[0], dealerIconPositions8Players[2], dealerIconPositions8Players[4], dealerIconPositions8Players[6] }, //4
        new float[][] { dealerIconPositions6Players[0], dealerIconPositions6Players[1], dealerIconPositions6Players[2], dealerIconPositions6Players[4], dealerIconPositions6Players[5] },//5
        dealerIconPositions6Players,//6
        new float[][]
            {
                 dealerIconPositions8Players[0],
                 dealerIconPositions8Players[1],
                 dealerIconPositions8Players[2],
                 dealerIconPositions8Players[3],
                 dealerIconPositions8Players[5],
                 dealerIconPositions8Players[6],
                 dealerIconPositions8Players[7],
                  },
        dealerIconPositions8Players,
    };

    static public readonly float[] PlayerTImerPosition = { 0f, 0.4f };
}
