/*
 * Attaches a chat template message to the extended table snapshot.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class GameChatTemplateCollapseGAParam : BaseExtendedGAParams
    {
        public string message { get; private set; }

        public GameChatTemplateCollapseGAParam(string msg)
        {
            message = msg;
        }
    }
}
