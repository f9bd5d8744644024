/*
 * Coordinates one tiling round across the table windows and the lobby window. LayoutTable stores
 * the request, arms a 1.5 second fallback timer and broadcasts get_table_position to every table
 * pipe and the lobby pipe. Replies come back through TablePositionReceived for tables and
 * OgeTablePositionReceived for the lobby's list, and each reply calls ApplyLayout. ApplyLayout
 * proceeds once the lobby list is in and either as many table replies as open tables have arrived
 * or the timer has fired. It then has TileManager rewrite the positions in place, remembers them
 * per room name and sends each new position back to its owner.
 */
using System.Collections.Generic;
using System.Linq;
using NorneVel.Models;
using System.Timers;
using NorneVel.Utils;
using Timer = System.Timers.Timer;

namespace PBBridge.TableLayout;

public static class TableLayoutManager
{
    /// <summary>
    /// Fallback timer so a layout still happens when some tables never reply; a new one replaces it
    /// on each request.
    /// </summary>
    private static Timer? _layoutTimer;
    /// <summary>
    /// Timer interval in milliseconds.
    /// </summary>
    private const int LayoutTimeout = 1500;
    /// <summary>
    /// Positions reported by table windows for the current request; cleared when a request starts
    /// and after a layout is sent.
    /// </summary>
    private static readonly List<TablePosition> TablePositions = [];
    /// <summary>
    /// Latest lobby-side position list; each reply replaces it whole, and it is merged into
    /// TablePositions only when a layout runs.
    /// </summary>
    private static List<TablePosition> _ogeTablePositions = [];
    /// <summary>
    /// Gate for ApplyLayout: nothing is laid out until the lobby list for the current request has
    /// arrived, even when the timer forces it.
    /// </summary>
    private static bool _ogeTablePositionsReceived = false;
    private static readonly object TablePositionsLock = new object();
    /// <summary>
    /// Last accepted request, replayed by ReArrange and read by ApplyLayout for screen size,
    /// offsets and filters.
    /// </summary>
    private static TableLayoutRequest? _tableLayoutRequest;
    /// <summary>
    /// Positions from the last applied tiling, keyed by room name. An empty map makes non-forced
    /// requests do nothing, and a match for every window lets ApplyLayout skip re-tiling.
    /// </summary>
    private static readonly Dictionary<string,TablePosition> TiledTablesPositions=new Dictionary<string,TablePosition>();

    public static void ReArrange()
    {
        if (_tableLayoutRequest != null)
        {
            LayoutTable(_tableLayoutRequest);
        }
    }

    public static void LayoutTable(TableLayoutRequest tableLayoutRequest)
    {
        lock (TablePositionsLock)
        {
            switch (tableLayoutRequest.TableLayoutType)
            {
                case IPCBridgeEvents.TableLayoutType.Tile:
                case IPCBridgeEvents.TableLayoutType.Original:

                    // Without ForceTile, a request only re-tiles when something was tiled before;
                    // otherwise it is ignored and the previous request stays stored.
                    if (!tableLayoutRequest.ForceTile && TiledTablesPositions.Count == 0)
                    {
                        return;
                    }

                    _tableLayoutRequest = tableLayoutRequest;

                    // Clearing both before the broadcast makes ApplyLayout wait for fresh replies
                    // rather than finish on data gathered for the previous request.
                    TablePositions.Clear();

                    _ogeTablePositions.Clear();
                    _ogeTablePositionsReceived = false;

                    StartLayoutTimer();

                    var eventMessage = new Dictionary<string, object>
                    {
                        { "event_type", "get_table_position" }
                    };

                    TableManager.Instance.SendMessageToAllTablePipes("received_from_bridge", eventMessage);
                    LobbyPipeManager.Instance.SendMessageToPipe("receive_from_bridge", eventMessage);
                    break;

                default:
                    // Unknown layout types are only logged; the stored request and collected
                    // positions are left as they were.
                    SeldeFen.Instance.LogWithFunctionName(
                        $"Layout type {tableLayoutRequest.TableLayoutType} not handled", nameof(LayoutTable));
                    break;
            }
        }
    }

    private static void StartLayoutTimer()
    {
        // Stopping the previous timer keeps an older request's expiry from forcing a layout for
        // this one.
        _layoutTimer?.Stop();

        _layoutTimer = new(LayoutTimeout);
        _layoutTimer.Elapsed += (sender, args) =>
        {
            _layoutTimer?.Stop();
            SeldeFen.Instance.LogWithFunctionName("Layout timer expired. Proceeding with available table positions.",
                nameof(StartLayoutTimer));
            // forceLayout skips the reply-count check, so whatever positions have arrived are
            // tiled.
            ApplyLayout(forceLayout: true);
        };
        _layoutTimer.AutoReset = false;
        _layoutTimer.Start();
    }

    public static void OgeTableLayoutRequest(Dictionary<string, object> data)
    {
        // The payload under the data key is converted through its string form; a payload that does
        // not convert is dropped.
        data.TryGetValue("data", out object? dataObject);
        var request = BaseUtils.SafeConvertToClassType<TableLayoutRequest>($"{dataObject}");

        if (request == null)
        {
            return;
        }

        LayoutTable(request);
    }

    public static void OgeTablePositionReceived(Dictionary<string, object> data)
    {
        data.TryGetValue("data", out object? dataObject);
        var tablePositionList = BaseUtils.SafeConvertToClassType<List<TablePosition>>($"{dataObject}");

        if (tablePositionList == null)
        {
            return;
        }

        // Replaced, not appended to, so only the latest lobby reply counts.
        _ogeTablePositions = tablePositionList;
        _ogeTablePositionsReceived = true;
        SeldeFen.Instance.LogWithFunctionName(BaseUtils.ConvertToString(tablePositionList),
            nameof(OgeTablePositionReceived));

        ApplyLayout();
    }

    public static void TablePositionReceived(TablePosition tablePosition)
    {
        // ApplyLayout takes the same lock again; C# locks are reentrant on one thread, so the
        // nested acquire does not block.
        lock (TablePositionsLock)
        {
            TablePositions.Add(tablePosition);
            ApplyLayout();
        }
    }

    private static void ApplyLayout(bool forceLayout = false)
    {
        if (!_ogeTablePositionsReceived)
        {
            return;
        }

        lock (TablePositionsLock)
        {
            // Without force, this waits until the number of table replies equals the open table
            // count; a duplicate reply counts twice.
            if (!forceLayout && TablePositions.Count != TableManager.Instance.GetOpenTableCount())
            {
                return;
            }

            // Stopping here keeps a pending timer from running a layout that the replies already
            // completed.
            _layoutTimer?.Stop();

            // An Original request ends here: it only ends the wait, and no positions are changed
            // or sent.
            if (_tableLayoutRequest == null || _tableLayoutRequest.TableLayoutType != IPCBridgeEvents.TableLayoutType.Tile)
            {
                return;
            }

            // Lobby positions join the table replies so both kinds of window are tiled together;
            // the IsPrimary filter then keeps only windows matching the request.
            TablePositions.AddRange(_ogeTablePositions);
            TablePosition[] tablePositionList = TablePositions.FindAll(p => p.IsPrimary == _tableLayoutRequest.IsPrimary)
                .ToArray();
            SeldeFen.Instance.LogWithFunctionName("Table positions -" + BaseUtils.ConvertToString(tablePositionList),
                nameof(ApplyLayout));

            if (tablePositionList.Length < 2)
            {
                return;
            }

            if (!_tableLayoutRequest.ForceTile)
            {
                // The requesting room is left out only for the two checks below; it is still tiled
                // with the others.
                var tablePositionListWithRoomName = tablePositionList
                    .ToList()
                    .FindAll(t => t.RoomName != _tableLayoutRequest.RoomName);
                SeldeFen.Instance.Log("Filtered tables - " + BaseUtils.ConvertToString(tablePositionListWithRoomName));
                SeldeFen.Instance.Log("tablePositionListWithRoomName - " + BaseUtils.ConvertToString(tablePositionList));
                
                if (tablePositionListWithRoomName.Count <= 1)
                {
                    return;
                }
                
                // If every other window still sits at its last tiled X, Y and IsOGE state, nothing
                // is re-tiled; a window with no room name or no earlier entry counts as changed.
                if (tablePositionListWithRoomName.All(tablePosition =>
                    {
                        if (tablePosition.RoomName == null)
                        {
                            return false;
                        }
                        TiledTablesPositions.TryGetValue(tablePosition.RoomName, out var matchingTablePosition);
                        return matchingTablePosition != null &&
                               matchingTablePosition.PositionX == tablePosition.PositionX &&
                            matchingTablePosition.PositionY == tablePosition.PositionY &&
                               matchingTablePosition.IsOGE == tablePosition.IsOGE; 
                    }))
                {
                    return;
                }
            }

            // TileAllTables writes new X, Y, width and height into the objects of
            // tablePositionList, so the list logged and sent below carries the new values.
            TileManager.Instance.TileAllTables(_tableLayoutRequest.ScreenHeight, _tableLayoutRequest.ScreenWidth,
                tablePositionList,
                _tableLayoutRequest.XOffset, _tableLayoutRequest.YOffset, _tableLayoutRequest.TitlebarHeight);

            SeldeFen.Instance.LogWithFunctionName("New table positions -" + BaseUtils.ConvertToString(tablePositionList),
                nameof(ApplyLayout));
            // Rebuilt from this tiling alone; windows without a room name are not recorded.
            TiledTablesPositions.Clear();
            foreach (var tablePosition in tablePositionList)
            {
                if (tablePosition.RoomName != null)
                {
                    TiledTablesPositions[tablePosition.RoomName] = tablePosition;
                }
            }

            foreach (var position in tablePositionList)
            {
                var eventMessage = new Dictionary<string, object>
                {
                    { "event_type", "set_table_position" },
                    { "data", BaseUtils.ConvertToString(position) }
                };

                // Lobby positions go to the lobby pipe and table positions to their room's pipe; a
                // table position without a room name is not sent.
                if (position.IsOGE)
                {
                    LobbyPipeManager.Instance.SendMessageToPipe("receive_from_bridge", eventMessage);
                }
                else if (position.RoomName != null)
                {
                    TableManager.Instance.SendMessageToPipe("received_from_bridge", position.RoomName, eventMessage);
                }
            }
            // Collected replies are dropped only after a completed layout; the earlier returns
            // keep them.
            TablePositions.Clear();
        }
    }
}
