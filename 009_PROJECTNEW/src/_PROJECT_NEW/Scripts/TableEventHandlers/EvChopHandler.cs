/*
 * Sends the optedForEVChop flag as game.ev_chop_action, matching the event and payload of
 * EvCashOutHandler.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class EvChopHandler : BaseEventHandler
    {
        public static void EvChopRequest(bool optedForEVChop)
        {
            var data = new { optedForEVChop };
            Send("game.ev_chop_action", data);
        }
    }
}
