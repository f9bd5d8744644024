/*
 * Sends the game.squeeze_open event with a null payload object.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class SqueezeHandler : BaseEventHandler
    {
        public static void SendOpen()
        {
            Send<string>("game.squeeze_open", null);
        }
    }
}
