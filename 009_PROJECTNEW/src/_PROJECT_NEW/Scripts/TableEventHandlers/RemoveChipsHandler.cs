/*
 * Same payload shape as the offload request but sent as afgame.hand_end_buyout_new; buyoutAmount
 * defaults to 0.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class RemoveChipsHandler : BaseEventHandler
    {
        public static void RemoveUserChips(bool enableAutoBuyout, double buyoutAmount = 0)
        {
            var offloadChipsRequest = new { enableAutoBuyout, buyoutAmount };
            Send("afgame.hand_end_buyout_new", offloadChipsRequest);
        }
    }
}
