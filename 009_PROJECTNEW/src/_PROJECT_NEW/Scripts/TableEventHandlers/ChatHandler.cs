/*
 * Defines the ChatData payload for table chat, including reply and voice fields, and sends it
 * unchanged as the game.chating event to the table room.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class ChatData
    {
        public string message { get; set; }
        public string type { get; set; }
        public string replyToMessageType { get; set; }
        public string replyToUsername { get; set; }
        public string replyToMessage { get; set; }
        public string voiceMessage { get; set; }
        public int voiceDuration { get; set; }
    }

    public class ChatHandler : BaseEventHandler
    {
        public static void ChatRequest(ChatData chatData)
        {
            Send("game.chating", chatData);
        }
    }
}
