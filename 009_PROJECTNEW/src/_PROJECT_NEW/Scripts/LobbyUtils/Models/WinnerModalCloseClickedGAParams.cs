/*
 * Names the winner modal that was closed, alongside the extended table snapshot.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class WinnerModalCloseClickedGAParams : BaseExtendedGAParams
    {
        public string modal_name { get; set; }

        public WinnerModalCloseClickedGAParams(string modalName)
        {
            modal_name = modalName;
        }
    }
}
