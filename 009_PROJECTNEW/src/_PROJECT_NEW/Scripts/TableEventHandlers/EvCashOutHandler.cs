/*
 * Sends the optedForEVChop flag as game.ev_chop_action, the same event and payload EvChopHandler
 * sends.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class EvCashOutHandler : BaseEventHandler
    {
        public static void RegisterAction(bool optedForEVChop)
        {
            var data = new { optedForEVChop };
            Send("game.ev_chop_action", data);
        }
    }
}
