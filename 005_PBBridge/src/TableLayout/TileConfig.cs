/*
 * Fixed row and column count of one candidate grid shape, listed per table count in the
 * TileLayoutConfig lookup map.
 */
namespace PBBridge.TableLayout;

public class TileConfig
{
    public readonly int NumberOfRows;
    public readonly int NumberOfColumns;

    public TileConfig(int rows, int columns)
    {
        NumberOfRows = rows;
        NumberOfColumns = columns;
    }

    public override string ToString()
    {
        return $"NumberOfColumns: {NumberOfColumns}, NumberOfRows: {NumberOfRows}";
    }
}
