/*
 * Sends game.straddle with the isStraddle and sessionStraddle flags passed through exactly as
 * given.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class StraddleHandler : BaseEventHandler
    {
        public static void Straddle(bool isStraddle, bool sessionStraddle)
        {
            var straddleRequest = new { isStraddle, sessionStraddle };
            Send("game.straddle", straddleRequest);
        }
    }
}
