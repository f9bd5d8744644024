/*
 * Identifies the emoji that was clicked and adds it to the extended table snapshot.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class EmojiClickedGAParams : BaseExtendedGAParams
    {
        public string emoji_Id { get; private set; }

        public EmojiClickedGAParams(string emojiId)
        {
            emoji_Id = emojiId;
        }
    }
}
