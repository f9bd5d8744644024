using NorneVel.TableEvents.Enums;

namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class UserActionHandler : BaseEventHandler
    {
        public static void UserAction(ActionId userAction, float? potValue)
        {
            // potValue is only sent for a bet (ActionId.Raise); every other action, or a null value,
            // sends 0. Example: Call with 50 sends 0, Raise with null sends 0.
            var userActionRequest = new { userAction, potValue = userAction == ActionId.Raise ? potValue ?? default : default };
            Send("game.user_action", userActionRequest);
        }
        
        /// <summary>
        /// Uses the same event name as UserAction but sends a bet key and no action id.
        /// </summary>
        public static void KPokerUserAction(string kpokerBetKey)
        {
            var userActionRequest = new { kpokerBetKey };
            Send("game.user_action", userActionRequest);
        }
    }
}
