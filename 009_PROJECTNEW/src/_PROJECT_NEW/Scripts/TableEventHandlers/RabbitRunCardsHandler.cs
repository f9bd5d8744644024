/*
 * Sends the game.rabbit_run_new event with a null payload object.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class RabbitRunCardsHandler : BaseEventHandler
    {
        public static void RabbitRunRequest()
        {
            Send<string>("game.rabbit_run_new", null);
        }
    }
}
