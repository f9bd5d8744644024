/*
 * Holds one table's position and optional size under camelCase JSON names; Newtonsoft builds
 * instances through the constructor marked JsonConstructor.
 */
using Newtonsoft.Json;

namespace NorneVel.Models
{
    public class TablePosition
    {
        [JsonProperty("positionX")]
        public int PositionX;
        [JsonProperty("positionY")]
        public int PositionY;
        /// <summary>
        /// Read-only, so only the constructors set it; the two-argument constructor leaves it null.
        /// </summary>
        [JsonProperty("roomName")]
        public readonly string RoomName;
        [JsonProperty("width")]
        public int? Width;
        [JsonProperty("height")]
        public int? Height;
        [JsonProperty("isPrimary")]
        public bool IsPrimary;
        [JsonProperty("isOGE")]
        public bool IsOGE;
        [JsonProperty("xOffset")]
        public int XOffset;
        [JsonProperty("yOffset")]
        public int YOffset;

        /// <summary>
        /// Has no JsonProperty, so if serialized it appears under its own name, "IsProcessed";
        /// ToString reports it.
        /// </summary>
        public bool IsProcessed;

        public TablePosition(int positionX, int positionY)
        {
            PositionX = positionX;
            PositionY = positionY;
        }

        /// <summary>
        /// A missing isPrimary or isOGE defaults to false; xOffset and yOffset are not parameters
        /// here.
        /// </summary>
        [JsonConstructor]
        public TablePosition(string roomName, int positionX, int positionY, int? width, int? height, bool isPrimary = false, bool isOGE = false)
        {
            RoomName = roomName;
            PositionX = positionX;
            PositionY = positionY;
            Width = width;
            Height = height;
            IsPrimary = isPrimary;
            IsOGE = isOGE;
        }

        /// <summary>
        /// Prints Y before X and leaves out size, flags and offsets.
        /// </summary>
        public override string ToString()
        {
            return $"PositionY - {PositionY}, PositionX - {PositionX}, RoomName - {RoomName}, IsProcessed - {IsProcessed}";
        }
    }
}
