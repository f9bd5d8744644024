/*
 * Requests tournament add-on info and status from the current table room; both calls send a null
 * payload.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class AddOnHandler : BaseEventHandler
    {
        public static void Info()
        {
            Send<string>("tournamentgame.player_addon_info");
        }

        public static void Status()
        {
            Send<string>("tournamentgame.addOnStatus");
        }
    }
}
