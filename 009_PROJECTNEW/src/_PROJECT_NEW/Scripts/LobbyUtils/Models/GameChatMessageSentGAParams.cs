/*
 * Attaches the sent chat text to the extended table snapshot; the property name is PascalCase.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class GameChatMessageSentGAParams : BaseExtendedGAParams
    {
        public string ChatMessage { get; set; }

        public GameChatMessageSentGAParams(string chatMessage)
        {
            ChatMessage = chatMessage;
        }
    }
}
