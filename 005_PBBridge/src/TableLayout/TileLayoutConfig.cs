/*
 * Chooses a grid shape and a table size for tiling and carries the result. GetMyTileConfig takes
 * the candidate shapes for a table count from a lazily filled static map. It scores each shape
 * with _getTableArea, which sizes tables both width-first and height-first through
 * GetTableDimension, and keeps the shape and strategy that give the largest total area. The
 * winning size is computed once more and returned as a new instance. Its overlap starts at zero
 * and changes only through SetOverlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PBBridge.TableLayout;

public class TileLayoutConfig
{
    public readonly int NumberOfRows;
    public readonly int NumberOfColumns;
    public readonly int TableWidth;
    public readonly int TableHeight;
    /// <summary>
    /// Horizontal and vertical overlap in pixels between neighbouring tables.
    /// </summary>
    private int widthOverlap;
    private int heightOverlap;
    /// <summary>
    /// Candidate grid shapes keyed by the largest table count they hold; built on first use.
    /// </summary>
    private static Dictionary<int, List<TileConfig>>? _tableTileConfigMap;

    public TileLayoutConfig(int rows, int columns, int width, int height)
    {
        NumberOfColumns = columns;
        NumberOfRows = rows;
        TableWidth = width;
        TableHeight = height;
    }

    public override string ToString()
    {
        return
            $"TileLayoutConfig{{NumberOfRows={NumberOfRows}, NumberOfColumns={NumberOfColumns}, TableWidth={TableWidth}, TableHeight={TableHeight}, widthOverlap={widthOverlap}, heightOverlap={heightOverlap}}}";
    }

    public void SetOverlap(int overlapOnX, int overlapOnY)
    {
        widthOverlap = overlapOnX;
        heightOverlap = overlapOnY;
    }

    public int GetXOverlap()
    {
        return widthOverlap;
    }

    public int GetYOverlap()
    {
        return heightOverlap;
    }

    private static Dictionary<int, List<TileConfig>> _getTileConfigMap()
    {
        if (_tableTileConfigMap == null)
        {
            _tableTileConfigMap = new Dictionary<int, List<TileConfig>>();
        }
        else
        {
            return _tableTileConfigMap;
        }

        // Keys are added in ascending order, and GetMyTileConfig takes the first key in
        // enumeration order that is at least the table count.
        _tableTileConfigMap[1] = new List<TileConfig> { new(1, 1) };
        _tableTileConfigMap[2] = new List<TileConfig> { new(2, 1), new(1, 2) };
        _tableTileConfigMap[4] = new List<TileConfig> { new(2, 2) };
        _tableTileConfigMap[6] = new List<TileConfig> { new(2, 3), new(3, 2) };
        _tableTileConfigMap[9] = new List<TileConfig> { new(3, 3) };
        _tableTileConfigMap[12] = new List<TileConfig> { new(3, 4), new(4, 3) };
        _tableTileConfigMap[16] = new List<TileConfig> { new(4, 4) };
        _tableTileConfigMap[20] = new List<TileConfig> { new(5, 4), new(4, 5) };

        return _tableTileConfigMap;
    }

    public static TileLayoutConfig? GetMyTileConfig(int numberOfTables, int screenWidth, int screenHeight,
        double aspectRatio, int titlebarHeight)
    {
        var tableTileConfigMap = _getTileConfigMap();

        // Counts above the largest key fall back to the last entry enumerated, which is the
        // 20-table shapes.
        var tileConfigsList = tableTileConfigMap.ToList().Last().Value;
        // Example: 5 tables skip keys 1, 2 and 4 and stop at 6, giving the shapes 2x3 and 3x2.
        foreach (var (key, value) in tableTileConfigMap)
        {
            if (numberOfTables <= key)
            {
                tileConfigsList = value;
                break;
            }
        }

        var tileConfig = tileConfigsList[0];
        var maxTableArea = 0;
        var isWidthBasedAlgorithm = false;
        // Strict greater-than keeps the earlier shape on a tie, and the first shape stays chosen
        // if every area is zero.
        foreach (var config in tileConfigsList)
        {
            var (area, bestAlgorithm) = _getTableArea(config, screenWidth, screenHeight, numberOfTables, aspectRatio, titlebarHeight);
            if (area > maxTableArea)
            {
                maxTableArea = area;
                isWidthBasedAlgorithm = bestAlgorithm;
                tileConfig = config;
            }
        }

        // Dimensions are recomputed with the strategy that won for the chosen shape.
        var (tableWidth, tableHeight) = GetTableDimension(screenWidth, screenHeight, tileConfig.NumberOfRows, tileConfig.NumberOfColumns, aspectRatio, isWidthBasedAlgorithm, titlebarHeight);
        return new TileLayoutConfig(tileConfig.NumberOfRows, tileConfig.NumberOfColumns, tableWidth, tableHeight);
    }

    private static (int, bool) _getTableArea(TileConfig tileConfig, int screenWidth, int screenHeight,
        int numberOfTables, double aspectRatio, int titlebarHeight)
    {
        var (tableWidth, tableHeight) = GetTableDimension(screenWidth, screenHeight, tileConfig.NumberOfRows, tileConfig.NumberOfColumns, aspectRatio, true, titlebarHeight);
        // Area uses the height including the titlebar and is multiplied by the table count rather
        // than the grid's slot count, so every shape is compared for the same number of tables.
        var areaWithWidthBase = tableWidth * tableHeight * numberOfTables;

        var (tableWidth1, tableHeight1) =
            GetTableDimension(screenWidth, screenHeight, tileConfig.NumberOfRows, tileConfig.NumberOfColumns, aspectRatio, false, titlebarHeight);
        var areaWithHeightBase = tableWidth1 * tableHeight1 * numberOfTables;

        Console.WriteLine(
            $"TileConfig: {tileConfig}, areaWithWidthBase: {areaWithWidthBase}, areaWithHeightBase: {areaWithHeightBase}");
        Console.WriteLine(
            $"TableWidth: {tableWidth}, TableHeight: {tableHeight}, TableWidth1: {tableWidth1}, TableHeight1: {tableHeight1}");

        // A tie prefers width-based sizing.
        if (areaWithWidthBase < areaWithHeightBase)
        {
            return (areaWithHeightBase, false);
        }

        return (areaWithWidthBase, true);
    }

    private static (int tableWidth, int tableHeight) GetTableDimension(int screenWidth, int screenHeight, int numberOfRows,
        int numberOfColumns, double aspectRatio,
        bool isWidthBase, int titlebarHeight)
    {
        int tableWidth;
        int tableHeight;
        // Titlebars sit outside the aspect-ratio sizing: each row reserves one titlebar height,
        // and the titlebar is added back onto the returned height.
        int availableScreenHeight = screenHeight - numberOfRows * titlebarHeight;

        // Example, 1920x1080 screen, 2x2 grid, ratio 1.3675, titlebar 28: available height is
        // 1024. Width-first gives 960 wide and 702 high, more than 512 per row, so the height
        // becomes 512 and the width floor(512*1.3675)=700. The result is 700x540.
        if (isWidthBase)
        {
            tableWidth = screenWidth / numberOfColumns;
            tableHeight = TileManager.ConvertToInt(tableWidth / aspectRatio);
            // titlebarHeight on both sides cancels out, so this compares the content height with
            // each row's share of the available height.
            if (tableHeight + titlebarHeight > (availableScreenHeight / numberOfRows) + titlebarHeight)
            {
                tableHeight = availableScreenHeight / numberOfRows;
                tableWidth = TileManager.ConvertToInt(tableHeight * aspectRatio);
            }
        }
        else
        {
            tableHeight = availableScreenHeight / numberOfRows;
            tableWidth = TileManager.ConvertToInt(tableHeight * aspectRatio);
            // Height-first shrinks to the column width when the width derived from the height
            // would not fit in one column.
            if (tableWidth > screenWidth / numberOfColumns)
            {
                tableWidth = screenWidth / numberOfColumns;
                tableHeight = TileManager.ConvertToInt(tableWidth / aspectRatio);
            }
        }

        tableHeight += titlebarHeight;
        return (tableWidth, tableHeight);
    }
}
