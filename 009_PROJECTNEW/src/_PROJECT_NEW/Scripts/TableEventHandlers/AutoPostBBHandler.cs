/*
 * Sends the auto-post-BB flag to the table room in an anonymous object keyed isAutoPostBB.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class AutoPostBBHandler : BaseEventHandler
    {
        public static void AutoPostBb(bool isAutoPostBB)
        {
            Send("game.auto_post_bb", new { isAutoPostBB });
        }
    }
}
