/*
 * Sends game.topup_load with isOverride, which is false unless the caller passes true.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class TopUpLoadHandler : BaseEventHandler
    {
        public static void TopUpLoadRequest(bool isOverride = false)
        {
            var topupRequestt = new { isOverride };
            Send("game.topup_load", topupRequestt);
        }
    }
}
