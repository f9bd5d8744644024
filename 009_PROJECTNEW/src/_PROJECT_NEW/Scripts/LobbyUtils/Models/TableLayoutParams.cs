/*
 * Describes a table's position and size and pairs it with a layout value. ToDictionary turns
 * CurrentTable into a nested dictionary because TablePositionLobby is itself a BaseParams.
 */
using System.Runtime.InteropServices;

namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class TablePositionLobby : BaseParams
    {
        public float X { get; set; }
        public float Y { get; set; }
        public bool IsPrimary { get; set; }
        public float Height { get; set; }
        public float Width { get; set; }

        /// <summary>
        /// height and width are Optional with no default, so omitting them stores 0.
        /// </summary>
        public TablePositionLobby(float x, float y, bool isPrimary, [Optional] float height, [Optional] float width)
        {
            X = x;
            Y = y;
            IsPrimary = isPrimary;
            Height = height;
            Width = width;
        }

        /// <summary>
        /// For example, X 10, Y 20 and IsPrimary true with the sizes omitted gives "X - 10, Y - 20,
        /// Width - 0, Height - 0, IsPrimary - True".
        /// </summary>
        public override string ToString()
        {
            return $"X - {X}, Y - {Y}, Width - {Width}, Height - {Height}, IsPrimary - {IsPrimary}";
        }
    }

    public class TableLayoutParams : BaseParams
    {
        public TableLayout Layout { get; set; }
        public TablePositionLobby CurrentTable { get; set; }

        public TableLayoutParams(TableLayout layout, TablePositionLobby currentTable)
        {
            Layout = layout;
            CurrentTable = currentTable;
        }
    }
}
