/*
 * Records a disconnection time and a wait duration, on top of AIC.BaseTableConnectionParams.
 */
using System;

namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class TableNotReconnectedGAParams : AIC.BaseTableConnectionParams
    {
        public DateTime disconnected_timestamp { get; set; }
        public string wait_duration_before_close { get; private set; }

        public TableNotReconnectedGAParams(DateTime disconnectedTimeStamp, double waitDurationBeforeClose)
        {
            disconnected_timestamp = disconnectedTimeStamp;
            // F2 formats with two decimals in the current culture, so 7.5 becomes 7.50.
            wait_duration_before_close = waitDurationBeforeClose.ToString("F2");
        }
    }
}
