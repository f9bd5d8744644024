/*
 * Sends game.game_alldata to the table room with a null payload.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class TableInitHandler : BaseEventHandler
    {
        public static void TableInit()
        {
            Send<string>("game.game_alldata");
        }
    }
}
