/*
 * Carries the dealer seat (-1 when unset), the tournament stage and an optional dealButton flag.
 */
namespace NorneVel.TableEvents.Model
{
    public class GameStartBean : BaseBean
    {
        public int dealerSeatId { get; set; } = -1;
        public int tournamentCurrentStage { get; set; }
        public bool? dealButton { get; set; }
    }
}
