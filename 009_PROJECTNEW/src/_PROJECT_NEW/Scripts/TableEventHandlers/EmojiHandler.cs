/*
 * Sends the chosen smily id to the table room as the game.smily event.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class EmojiHandler : BaseEventHandler
    {
        public static void SendEmoji(int smilyId)
        {
            var data = new { smilyId };
            Send("game.smily", data);
        }
    }
}
