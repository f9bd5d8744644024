/*
 * Sends the run-it-twice choice as isRit in a game.rit request.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class RunItTwiceHandler : BaseEventHandler
    {
        public static void RunItTwiceRequest(bool isRit)
        {
            var ritRequest = new { isRit };
            Send("game.rit", ritRequest);
        }
    }
}
