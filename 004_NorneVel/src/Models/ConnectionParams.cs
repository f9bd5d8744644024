// Class to store connection parameters.

namespace NorneVel.Models
{
	public class ConnectionParams
	{
        public readonly string Address;
        public readonly string RoomName;

	    /// <summary>
	    /// Private, so neither outside code nor a subclass can create one without an address and
	    /// room name; TableOpenParams passes both to the public constructor.
	    /// </summary>
	    private ConnectionParams()
        {}

        public ConnectionParams(string address, string roomName)
        {
            Address = address;
            RoomName = roomName;
        }

        /// <summary>
        /// A null field prints as empty text.
        /// </summary>
        public override string ToString()
        {
            return $"Address - {Address}, RoomName - {RoomName}";
        }
    }
}
