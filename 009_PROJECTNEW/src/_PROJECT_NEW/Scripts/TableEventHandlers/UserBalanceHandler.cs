/*
 * Sends game.user_balance_info with a null payload; the wait-list flow calls it when a buy-in is
 * needed.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class UserBalanceHandler : BaseEventHandler
    {
        public static void GetUserBalance()
        {
            Send<string>("game.user_balance_info", null);
        }
    }
}
