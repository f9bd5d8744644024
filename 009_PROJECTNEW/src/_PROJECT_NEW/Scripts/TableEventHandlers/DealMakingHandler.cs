/*
 * Requests tournament deal-making details with a null payload, and sends the player's accept or
 * reject answer in an isDealAccepted object.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class DealMakingHandler : BaseEventHandler
    {
        public static void GetDetails()
        {
            Send<string>("tournamentgame.deal_making_details");
        }
        
        public static void MakeDeal(bool isDealAccepted)
        {
            Send("tournamentgame.make_deal", new { isDealAccepted });
        }
    }
}
