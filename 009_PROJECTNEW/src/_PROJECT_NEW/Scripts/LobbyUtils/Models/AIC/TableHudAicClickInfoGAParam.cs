/*
 * Records which player an AIC info click concerned, together with the full table snapshot
 * inherited from BaseExtendedGAParams.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models.AIC
{
    public class TableHudAicClickInfoGAParam : BaseExtendedGAParams
    {
        public string player { get; private set; }

        public TableHudAicClickInfoGAParam(string _player)
        {
            player = _player;
        }
    }
}
