/*
 * Carries one table's layout request: room, screen size and offsets, a TablePosition, the layout
 * type and two flags, each given a camelCase JSON name through Newtonsoft attributes. Position
 * data appears twice, because TablePosition has its own IsPrimary, XOffset and YOffset alongside
 * the request's.
 */
using Newtonsoft.Json;

namespace NorneVel.Models
{
    public class TableLayoutRequest
    {
        [JsonProperty("roomName")]
        public string RoomName;
        [JsonProperty("primaryScreenOffsetX")]
        public int PrimaryScreenOffsetX;
        [JsonProperty("screenWidth")]
        public int ScreenWidth;
        [JsonProperty("screenHeight")]
        public int ScreenHeight;
        [JsonProperty("tablePosition")]
        public TablePosition TablePosition;
        /// <summary>
        /// Newtonsoft writes enums as numbers unless a string converter is set, so "tableLayout"
        /// carries 0, 1 or 2 and TableLayoutType's numbers must not change.
        /// </summary>
        [JsonProperty("tableLayout")]
        public IPCBridgeEvents.TableLayoutType TableLayoutType;
        [JsonProperty("isPrimary")]
        public bool IsPrimary;
        [JsonProperty("xOffset")]
        public int XOffset;
        [JsonProperty("yOffset")]
        public int YOffset;
        [JsonProperty("titlebarHeight")]
        public int TitlebarHeight;
        [JsonProperty("forceTile")]
        public bool ForceTile;


        /// <summary>
        /// The arguments come in a different order from the fields, with screen size before the
        /// screen offset, so positional int arguments are easy to swap; ForceTile is true when
        /// omitted.
        /// </summary>
        public TableLayoutRequest(string roomName, int screenWidth, int screenHeight, TablePosition tablePosition,
            IPCBridgeEvents.TableLayoutType tableLayoutType, int primaryScreenOffsetX, bool isPrimary, int xOffset, int yOffset, int titlebarHeight, bool forceTile = true)
        {
            RoomName = roomName;
            ScreenHeight = screenHeight;
            ScreenWidth = screenWidth;
            TablePosition = tablePosition;
            TableLayoutType = tableLayoutType;
            PrimaryScreenOffsetX = primaryScreenOffsetX;
            IsPrimary = isPrimary;
            XOffset = xOffset;
            YOffset = yOffset;
            TitlebarHeight = titlebarHeight;
            ForceTile = forceTile;
        }

        /// <summary>
        /// The ?. operator prints an empty TablePosition part when it is null; RoomName, IsPrimary
        /// and ForceTile are left out.
        /// </summary>
        public override string ToString()
        {
            return
                $"-> TableLayoutRequest: PrimaryScreenOffsetX - {PrimaryScreenOffsetX}, ScreenWidth - {ScreenWidth}, " +
                $"ScreenHeight - {ScreenHeight}, TablePosition - {TablePosition?.ToString()}, TableLayoutType - " +
                $"{TableLayoutType.ToString()}, xOffset - {XOffset}, yOffset - {YOffset}" +
                $"titlebarHeight - {TitlebarHeight}";
        }
    }
}
