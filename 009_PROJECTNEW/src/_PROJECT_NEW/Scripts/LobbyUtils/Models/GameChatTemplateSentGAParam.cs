/*
 * Attaches the chosen chat template text to the extended table snapshot.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class GameChatTemplateSentGAParam : BaseExtendedGAParams
    {
        public string Chat { get; private set; }

        public GameChatTemplateSentGAParam(string chat)
        {
            Chat = chat;
        }
    }
}
