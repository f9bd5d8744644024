namespace PBBridge.TableChat.Models
{
    /// <summary>
    /// game.chating request body, with lowercase names as serialized; a null reply id is sent as
    /// null.
    /// </summary>
    public class ChatRequestPayloadBean
    {
        public string message { get; set; }
        public string type { get; set; }
        public string replyToChatMessageId { get; set; }

        public ChatRequestPayloadBean(string message, string type, string replyToChatMessageId)
        {
            this.message = message;
            this.type = type;
            this.replyToChatMessageId = replyToChatMessageId;
        }
    }
}
