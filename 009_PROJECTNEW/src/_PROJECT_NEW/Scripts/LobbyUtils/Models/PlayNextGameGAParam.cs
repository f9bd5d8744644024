/*
 * Adds a status flag, converted to a string, to the extended table snapshot.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class PlayNextGameGAParam : BaseExtendedGAParams
    {
        public string status { get; set; }

        public PlayNextGameGAParam(bool _status)
        {
            // bool.ToString gives True or False.
            status = _status.ToString();
        }
    }
}
