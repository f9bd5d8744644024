/*
 * Computes tiled screen positions for a set of windows and writes them into the given
 * TablePosition objects. TileAllTables gets a grid from GetTileLayoutConfig. When more tables are
 * asked for than minimum-size tables fit without overlap, GetMaximumNumberOfTables tries adding a
 * row or column with overlap; otherwise TileLayoutConfig picks a grid without overlap. Slot
 * origins are centred on the screen, shifted by the offsets and pulled together by the overlap.
 * _setPositionOfTables then gives each slot to the nearest table not yet placed. One shared
 * instance is created lazily.
 */
using System;
using System.Collections.Generic;
using NorneVel.Models;

namespace PBBridge.TableLayout;

public class TileManager
{
    private TileManager()
    {
    }

    public static TileManager Instance => SingleInstance.Value;

    /// <summary>
    /// Width divided by height of a table's content, titlebar excluded.
    /// </summary>
    private const double AspectRatio = 1.3675;
    /// <summary>
    /// Minimum table width in pixels; with the ratio and a 28 titlebar it gives a minimum height of
    /// 409+28=437.
    /// </summary>
    private const int MinimumWidth = 560;
    /// <summary>
    /// Overlap limits in percent of the minimum table size; GetEffectiveOverlapping picks among
    /// them by screen size.
    /// </summary>
    private const int MaxOverlapOnWidthPercentage = 20;
    private const int MaxOverlapOnHeightPercentage = 22;
    private const int MaxOverlapOnWidthPercentageSmallScreen = 20;
    private const int MaxOverlapOnHeightPercentageSmallScreen = 36;
    /// <summary>
    /// Screens at or below these sizes count as small in GetEffectiveOverlapping.
    /// </summary>
    private const int MinDisplayThresholdWidth = 1400;
    private const int MinDisplayThresholdHeight = 800;
    private static readonly Lazy<TileManager> SingleInstance = new(() => { return new TileManager(); }
    );

    public void TileAllTables(int screenHeight, int screenWidth,
        TablePosition[] tablePositionListWithRoomName, int xOffset = 0, int yOffset = 0, int titlebarHeight = 28)
    {
        var numberOfTables = tablePositionListWithRoomName.Length;
        var tileLayoutConfig = GetTileLayoutConfig(screenWidth, screenHeight, numberOfTables, titlebarHeight);
        var tableWidth = tileLayoutConfig.TableWidth;
        var tableHeight = tileLayoutConfig.TableHeight;

        // Leftover space is split evenly so the grid is centred; a grid wider or taller than the
        // screen gets no padding. Example: 4 tables on 1920x1080 get a 2x2 grid of 700x540,
        // leaving 520 by 0, so padLeft is 260 and padTop 0.
        var extraWidth = Math.Max(0, screenWidth - (tileLayoutConfig.NumberOfColumns) * tableWidth);
        var extraHeight = Math.Max(0, screenHeight - (tileLayoutConfig.NumberOfRows) * tableHeight);

        var padLeft = extraWidth / 2;
        var padTop = extraHeight / 2;

        var newTablePositionList = new List<TablePosition>();

        // Slots go row by row. Each column step is tableWidth minus the x overlap and each row
        // step tableHeight minus the y overlap. The grid may hold more slots than tables, e.g. 6
        // for 5 tables.
        for (var i = 0; i < tileLayoutConfig.NumberOfRows; i++)
        {
            for (var j = 0; j < tileLayoutConfig.NumberOfColumns; j++)
            {
                newTablePositionList.Add(new TablePosition(j * tableWidth + padLeft + xOffset - j * tileLayoutConfig.GetXOverlap(), i * tableHeight + padTop + yOffset - i * tileLayoutConfig.GetYOverlap()));
            }
        }

        _setPositionOfTables(tablePositionListWithRoomName, newTablePositionList, tableWidth, tableHeight);
    }

    private void _setPositionOfTables(TablePosition[] tablePositionListWithRoomName,
        List<TablePosition> newTablePositionList, int tableWidth, int tableHeight)
    {
        // Slots are visited in row-major order, and each takes the closest table not yet placed,
        // measured from the table's current top-left corner. Ties go to the earlier table in the
        // array.
        foreach (var newTablePosition in newTablePositionList)
        {
            var nearestTable = tablePositionListWithRoomName[0];
            var minDistance = 1000000d;
            foreach (var table in tablePositionListWithRoomName)
            {
                if (!table.IsProcessed)
                {
                    var distance = GetDistance(newTablePosition, table);
                    if (distance < minDistance)
                    {
                        minDistance = distance;
                        nearestTable = table;
                    }
                }
            }

            // Once every table is placed, nearestTable stays the processed first entry and the
            // slot is left empty.
            if (!nearestTable.IsProcessed)
            {
                nearestTable.IsProcessed = true;
                nearestTable.PositionX = newTablePosition.PositionX;
                nearestTable.PositionY = newTablePosition.PositionY;
                nearestTable.Width = tableWidth;
                nearestTable.Height = tableHeight;
            }
        }

        var isAllTableProcessed = true;
        {
            foreach (var tablePosition in tablePositionListWithRoomName)
            {
                if (!tablePosition.IsProcessed)
                {
                    isAllTableProcessed = false;
                }
            }

            // With more tables than slots, which happens when the count was capped, another pass
            // reuses the same slots, so the remaining tables are placed on already used positions.
            if (!isAllTableProcessed)
            {
                _setPositionOfTables(tablePositionListWithRoomName, newTablePositionList, tableWidth, tableHeight);
            }
        }
    }

    private static double GetDistance(TablePosition p1, TablePosition p2)
    {
        return Math.Sqrt(Math.Pow((p1.PositionX - p2.PositionX), 2) + Math.Pow((p1.PositionY - p2.PositionY), 2));
    }

    public static int ConvertToInt(double value)
    {
        // Floors, so negative values round down rather than toward zero.
        return (int)Math.Floor(value);
    }

    private static int CalculatePercentage(double numerator, int denominator)
    {
        // Example: 106 of 560 gives floor(18.93)=18.
        return (int)Math.Floor(numerator * 100 / denominator);
    }

    private static (int, TileLayoutConfig?) GetMaximumNumberOfTables(int screenWidth, int screenHeight,
        int numberOfTables, int titlebarHeight)
    {
        GetEffectiveOverlapping(screenWidth, screenHeight, out var effectiveW, out var effectiveH);

        // Counts how many minimum-size tables fit without overlap; integer division truncates both
        // counts.
        var numberOfColumns = screenWidth / MinimumWidth;
        var minimumHeight = ConvertToInt(MinimumWidth / AspectRatio) + titlebarHeight;
        var numberOfRows = ConvertToInt(screenHeight / minimumHeight);
        var numberOfTilesByMinDimension = numberOfRows * numberOfColumns;

        // When they all fit, only the count is returned, and TileLayoutConfig sizes a grid for
        // them.
        if (numberOfTables <= numberOfTilesByMinDimension)
        {
            return (numberOfTilesByMinDimension, null);
        }

        // Copies of the grid that grow by one row or column when overlap lets one more fit.
        var rowsWithOverlap = numberOfRows;
        var columnsWithOverlap = numberOfColumns;

        // Overlap per gap needed to fit one more column, and below one more row, as pixels and as
        // a percentage of the minimum size.
        var calColumns = (columnsWithOverlap + 1);
        var xOverlap = ((MinimumWidth * calColumns - screenWidth) / (calColumns - 1));
        var overlapPercentageOnWidth = CalculatePercentage(xOverlap, MinimumWidth);

        var calRows = (rowsWithOverlap + 1);
        var yOverlap = ConvertToInt(((double)((minimumHeight * calRows) - screenHeight) / (calRows - 1)));
        var overlapPercentageOnHeight = CalculatePercentage(yOverlap, minimumHeight);

        var overlapPercentageOnWidthAdjustScreenSize = CalculatePercentage(xOverlap, MinimumWidth);
        var overlapPercentageOnHeightAdjustScreenSize = CalculatePercentage(yOverlap, minimumHeight);

        var appliedXOverlap = 0;
        var appliedYOverlap = 0;

        // The direction needing the smaller overlap is tried first. The other direction is added
        // only if tables are still left over and its overlap is also under the limit.
        var isWidthOverlapSmaller = overlapPercentageOnWidthAdjustScreenSize < overlapPercentageOnHeightAdjustScreenSize;

        // Example, 1920x1080, titlebar 28, 7 tables: 3 columns and 2 rows fit. A 4th column needs
        // 320/3=106 px (18%) and a 3rd row 115 px (26%). The limits are 22% and 20%, so only the
        // column is added, and the result is a 4x2 grid of 560x437 tables with 106 px x overlap.
        if (isWidthOverlapSmaller && overlapPercentageOnWidth < effectiveW)
        {
            columnsWithOverlap++;
            appliedXOverlap = xOverlap;

            if (numberOfTables > columnsWithOverlap * rowsWithOverlap &&
                overlapPercentageOnHeight < effectiveH)
            {
                rowsWithOverlap++;
                appliedYOverlap = yOverlap;
            }
        }

        // Tries a row when no column was added or when height needed the smaller overlap.
        if (((rowsWithOverlap == numberOfRows && columnsWithOverlap == numberOfColumns) || !isWidthOverlapSmaller) &&
            overlapPercentageOnHeight < effectiveH)
        {
            rowsWithOverlap++;
            appliedYOverlap = yOverlap;

            if (numberOfTables > columnsWithOverlap * rowsWithOverlap && overlapPercentageOnWidth < effectiveW)
            {
                columnsWithOverlap++;
                appliedXOverlap = xOverlap;
            }
        }

        // No growth within the limits: the plain count is returned, and GetTileLayoutConfig caps
        // the table count to it.
        if (rowsWithOverlap == numberOfRows && columnsWithOverlap == numberOfColumns)
        {
            return (numberOfRows * numberOfColumns, null);
        }

        var tileLayoutConfig = new TileLayoutConfig(rowsWithOverlap, columnsWithOverlap,
            MinimumWidth,
            minimumHeight);
        tileLayoutConfig.SetOverlap(appliedXOverlap, appliedYOverlap);
        return (rowsWithOverlap * columnsWithOverlap, tileLayoutConfig);
    }

    private static TileLayoutConfig? GetTileLayoutConfig(int screenWidth, int screenHeight, int numberOfTables,
        int titlebarHeight)
    {
        var (maximumTables, tileLayoutConfig) = GetMaximumNumberOfTables(screenWidth, screenHeight, numberOfTables, titlebarHeight);
        if (tileLayoutConfig != null)
        {
            return tileLayoutConfig;
        }

        // The count passed on is capped at the maximum that fits; tables beyond it share slots in
        // _setPositionOfTables.
        return TileLayoutConfig.GetMyTileConfig(
            numberOfTables >= maximumTables ? maximumTables : numberOfTables, screenWidth,
            screenHeight, AspectRatio, titlebarHeight);
    }

    private static void GetEffectiveOverlapping(int screenWidth, int screenHeight, out int effectiveW,
        out int effectiveH)
    {
        // The width limit is 20% for screens up to 1400 wide and 22% above. The height limit is
        // 36% for screens up to 800 high and 20% above.
        effectiveW = screenWidth <= MinDisplayThresholdWidth
            ? MaxOverlapOnWidthPercentage
            : MaxOverlapOnHeightPercentage;

        effectiveH = screenHeight <= MinDisplayThresholdHeight
            ? MaxOverlapOnHeightPercentageSmallScreen
            : MaxOverlapOnWidthPercentage;
    }
}
