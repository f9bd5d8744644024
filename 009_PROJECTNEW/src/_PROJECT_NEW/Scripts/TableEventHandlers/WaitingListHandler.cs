/*
 * Sends game.waiting_list with the join flag and an optional buy-in, null when omitted, then
 * records a tracking event only when joining.
 */
using _PROJECT_NEW.Scripts.LobbyUtils;

namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class WaitingListHandler : BaseEventHandler
    {
        public static void JoinWaitingList(bool joinWaitingList, decimal? buyInAmount = null)
        {
            var waitListRequest = new { joinWaitingList, buyInAmount };
            Send("game.waiting_list", waitListRequest);
            if (joinWaitingList)
            {
                LobbyTrackEventManager.JoinWaitlist();
            }
        }
    }
}
