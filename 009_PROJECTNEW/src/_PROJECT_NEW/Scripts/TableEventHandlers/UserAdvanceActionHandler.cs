/*
 * Sends the integer actionType, passed through unchecked, in a game.advance_player_action request.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class UserAdvanceActionHandler : BaseEventHandler
    {
        public static void UserAdvanceAction(int actionType)
        {
            var userActionRequest = new { actionType };
            Send("game.advance_player_action", userActionRequest);
        }
    }
}
