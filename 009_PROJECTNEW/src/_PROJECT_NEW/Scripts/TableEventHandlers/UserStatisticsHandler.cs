/*
 * Sends the game.user_statistics event with a null payload object.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class UserStatisticsHandler : BaseEventHandler
    {
        public static void UserStatisticsRequest()
        {
            Send<string>("game.user_statistics", null);
        }
    }
}
