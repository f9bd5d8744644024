/*
 * Records the disconnect and reconnect timestamps and the reconnect time as raw DateTime and
 * double values rather than formatted strings.
 */
using System;

namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class TableReconnectedGAParams : AIC.BaseTableConnectionParams
    {
        public DateTime disconnected_timestamp { get; set; }
        public DateTime reconnected_timestamp { get; set; }
        /// <summary>
        /// Supplied by the caller rather than computed here from the two timestamps, so the three
        /// values agree only if the caller makes them agree.
        /// </summary>
        public double time_taken_to_reconnect { get; set; }

        public TableReconnectedGAParams(DateTime disconnectedTimeStamp, DateTime reconnectedTimeStamp,double timeTakenToReconnect)
        {
            disconnected_timestamp = disconnectedTimeStamp;
            reconnected_timestamp = reconnectedTimeStamp;
            time_taken_to_reconnect = timeTakenToReconnect;
        }
    }
}
