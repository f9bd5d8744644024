/*
 * Wraps the chosen InteractiveRITOption as ritOptionId and sends it as
 * game.interactive_rit_options.
 */
using NorneVel.TableEvents.Enums;

namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class InteractiveRitHandler : BaseEventHandler
    {
        public static void ProcessOptions(InteractiveRITOption ritOptionId)
        {
            var ritRequest = new { ritOptionId };
            Send("game.interactive_rit_options", ritRequest);
        }
    }
}
