/*
 * Builds the payload for opening a table chat window from the room name and table bounds, written
 * with fixed camelCase keys rather than through BaseParams.
 */
using System.Collections.Generic;

namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class OpenTableChatWindowParams
    {
        public string RoomName { get; set; }
        public float TablePositionX { get; set; }
        public float TablePositionY { get; set; }
        public float TableWidth { get; set; }
        public float TableHeight { get; set; }

        /// <summary>
        /// A null RoomName is sent as an empty string, and tableBounds always holds x, y, width and
        /// height.
        /// </summary>
        public Dictionary<string, object> ToDictionary()
        {
            return new Dictionary<string, object>
            {
                { "roomName", RoomName ?? "" },
                { "tableBounds",
                    new Dictionary<string, object>
                    {
                        { "x", TablePositionX }, { "y", TablePositionY },
                        { "width", TableWidth }, { "height", TableHeight }
                    }
                }
            };
        }
    }
}
