/*
 * Sends the game.leave_Seat event with a null payload.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class LeaveSeatHandler : BaseEventHandler
    {
        public static void LeaveSeat()
        {
            Send<string>("game.leave_Seat", null);
        }
    }
}
