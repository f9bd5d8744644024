/*
 * Sends game.sitout with the doSitOut flag and the caller's integer sitOutType, unchecked here.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class SitOutHandler : BaseEventHandler
    {
        public static void SitOut(bool doSitOut, int sitOutType)
        {
            var sitOutRequest = new { doSitOut, sitOutType };
            Send("game.sitout", sitOutRequest);
        }
    }
}
