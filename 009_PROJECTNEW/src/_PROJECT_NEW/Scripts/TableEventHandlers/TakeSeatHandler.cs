/*
 * Sends game.take_Seat with the seat id and buy-in amount, adding the password only when one is
 * given.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class TakeSeatHandler : BaseEventHandler
    {
        public static void TakeSeat(int seatId, decimal buyinAmount, string password = null)
        {
            // Null and empty both take the else branch, so that payload has no password property
            // at all.
            if (!string.IsNullOrEmpty(password))
            {
                var takeseatRequest = new { seatId, buyinAmount, password };
                Send("game.take_Seat", takeseatRequest);
            }
            else
            {
                var takeseatRequest = new { seatId, buyinAmount };
                Send("game.take_Seat", takeseatRequest);
            }
        }
    }
}
