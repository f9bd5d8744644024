/*
 * Sends game.reserve_Seat with the seat id and reserve flag; autoReserve is always sent as false.
 */
namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class ReserveSeatHandler : BaseEventHandler
    {
        public static void ReserveSeat(int seatId, bool reserve)
        {
            var reserveSeatRequest = new { seatId, reserve, autoReserve = false };
            Send("game.reserve_Seat", reserveSeatRequest);
        }
    }
}
