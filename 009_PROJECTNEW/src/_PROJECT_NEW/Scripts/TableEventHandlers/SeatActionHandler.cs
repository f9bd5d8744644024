/*
 * Sends the game.seat event with a null payload object.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class SeatActionHandler : BaseEventHandler
    {
        public static void UserAction()
        {
            Send<string>("game.seat", null);
        }
    }
}
