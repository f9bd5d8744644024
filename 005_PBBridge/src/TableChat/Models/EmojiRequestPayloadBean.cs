namespace PBBridge.TableChat.Models
{
    /// <summary>
    /// game.smily request body; the key spelling smilyId is what the server reads.
    /// </summary>
    public class EmojiRequestPayloadBean
    {
        public int smilyId { get; set; }

        public EmojiRequestPayloadBean(int smilyId)
        {
            this.smilyId = smilyId;
        }
    }
}
