/*
 * Sends game.topup with the requested top-up amount as its only field.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class TopUpHandler : BaseEventHandler
    {
        public static void TopUpRequest(decimal topupAmount)
        {
            var topupRequestt = new { topupAmount };
            Send("game.topup", topupRequestt);
        }
    }
}
