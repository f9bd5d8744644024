/*
 * Builds tournament rebuy requests and a rebuy timer query, both sent through the inherited Send.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class ReBuyParams
    {
        public bool isCash { get; set; }
        public bool isRebuy { get; set; }
        public bool isDoubleRebuy { get; set; }
        public bool isAutoRebuy { get; set; }
        public long? ticketId { get; set; }
    }

    public class ReBuyHandler : BaseEventHandler
    {
        public static void ReBuyRequest(bool isReBuy, bool isDoubleReBuy, bool isAutoReBuy, long ticketId)
        {
            // isCash is true exactly when ticketId is 0, and ticketId is set only when nonzero, so
            // 0 leaves it null. Example: 0 gives isCash true, ticketId null; 42 gives isCash
            // false, ticketId 42.
            ReBuyParams reBuyParams = new()
            {
                isCash = ticketId == 0,
                isRebuy = isReBuy,
                isDoubleRebuy = isDoubleReBuy,
                isAutoRebuy = isAutoReBuy,
            };

            if (ticketId != 0)
            {
                reBuyParams.ticketId = ticketId;
            }

            Send("tournamentgame.rebuy", reBuyParams);
        }

        public static void ReBuyInfoRequest() 
        {        
            Send<string>("tournamentgame.rebuy_timer", null);
        }
    }
}
