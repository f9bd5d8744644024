/*
 * Sends the game.users_profit_loss event with a null payload object.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class UserProfitLossHandler : BaseEventHandler
    {
        public static void UserProfitLoss()
        {
            Send<string>("game.users_profit_loss", null);
        }
    }
}
