/*
 * Sends the game.quit_table event with a null payload object.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class TableQuitHandler : BaseEventHandler
    {
        public static void QuitTable()
        {
            Send<string>("game.quit_table", null);
        }
    }
}
