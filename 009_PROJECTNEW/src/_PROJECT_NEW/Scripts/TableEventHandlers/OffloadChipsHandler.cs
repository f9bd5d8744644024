/*
 * Sends game.hand_end_buy_out_new with the auto-buyout flag and amount; the amount is 0 when
 * omitted.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class OffloadChipsHandler : BaseEventHandler
    {
        public static void OffloadUserChips(bool enableAutoBuyout, double buyoutAmount = 0)
        {
            var offloadChipsRequest = new { enableAutoBuyout, buyoutAmount };
            Send("game.hand_end_buy_out_new", offloadChipsRequest);
        }
    }
}
