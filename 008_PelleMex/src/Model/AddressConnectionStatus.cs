/*
 * Copies a connector's address and state into public fields. It picks one status string through a
 * fixed order of checks, and starts with an empty list of per-room name and status pairs.
 */
using System.Collections.Generic;

namespace PelleMex.Model
{
    public class RoomConnectionStatus
    {
        public string RoomName;
        public string Status;

        public RoomConnectionStatus(string roomName, string status)
        {
            RoomName = roomName;
            Status = status;
        }
    }

    public class AddressConnectionStatus
    {
        public const string Connected = "Connected";
        public const string InQueue = "InQueue";
        private const string Started = "Started";
        public const string InProgress = "InProgress";
        private const string LoginProgress = "LoginProgress";

        /// <summary>
        /// Address and Status are filled from the connector when the object is built. Later changes
        /// to the connector are not reflected.
        /// </summary>
        public string Address;
        public string Status;
        public bool IsConnected;
        public bool IsLoginInProgress;
        public bool IsConnectionInProgress;
        public List<RoomConnectionStatus> RoomConnectionStatusList;

        public AddressConnectionStatus(WSBaseConnector baseConnector)
        {
            RoomConnectionStatusList = new List<RoomConnectionStatus>();
            Address = baseConnector.GetAddress();
            
            // The checks run in priority order and the first true one wins. A connector that
            // reports both connection-in-progress and login-in-progress gets InProgress, and one
            // that reports none of the three gets Started.
            if (baseConnector.IsConnectorConnected())
            {
                Status = Connected;
            }
            else if (baseConnector.IsConnectionInProgress())
            {
                Status = InProgress;
            }
            else if (baseConnector.IsLoginInProgress())
            {
                Status = LoginProgress;
            }
            else
            {
                Status = Started;
            }
        }
    }

}
