/*
 * Records a wait duration as a two-decimal string in the current culture, so 3 becomes 3.00, on
 * top of AIC.BaseTableConnectionParams.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class TableStuckOnLoadingGAParams : AIC.BaseTableConnectionParams
    {
        public string wait_duration_before_close { get; private set; }

        public TableStuckOnLoadingGAParams(double waitDurationBeforeClose)
        {
            wait_duration_before_close = waitDurationBeforeClose.ToString("F2");
        }
    }
}
