/*
 * Identifies the table emoji that was clicked; emoji_ID is cased differently from emoji_Id in
 * EmojiClickedGAParams.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class GameTableEmojiClickedGaParam : BaseExtendedGAParams
    {
        public string emoji_ID { get; private set; }

        public GameTableEmojiClickedGaParam(string emojiID)
        {
            emoji_ID = emojiID;
        }
    }
}
