/*
 * Requests the hand history from the table room with a null payload.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class HandHistoryHandler : BaseEventHandler
    {
        public static void HandHistoryRequest()
        {
            Send<string>("game.hand_history");
        }
    }
}
