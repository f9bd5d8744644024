/*
 * Sends the game.extra_time_preflop event with a null payload object.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class UserTurnHandler : BaseEventHandler
    {
        public static void PreFlopExtraTime()
        {
            Send<string>("game.extra_time_preflop", null);
        }
    }
}
