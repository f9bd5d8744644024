/*
 * Snapshot of a table at game initialization: seat roles, up to three dealer-card boards, and
 * nullable blind and ante amounts.
 */
using NorneVel.TableEvents.Utils;

namespace NorneVel.TableEvents.Model
{
    public class GameInitBean:BaseBean
    {
        public bool isActive{ get; set; }
        /// <summary>
        /// Stored as float, so whole ids are exact only up to 16,777,216, and larger ids round;
        /// gameId below has the same limit.
        /// </summary>
        public float tableId { get; set; }
        public float gameId { get; set; }
        /// <summary>
        /// Starts at -1, so a value that is never assigned reads -1 instead of 0.
        /// </summary>
        public int dealerSeatId { get; set; } = -1;
        public int whoseTurnSeatId { get; set; }
        public int smallBlindSeatId { get; set; }
        public int bigBlindSeatId { get; set; }
        public DealerCards dealerCards { get; set; }
        public DealerCards dealerCardsRit { get; set; }
        public DealerCards dealerCardsDoubleBoard { get; set; }

        public string timestamp { get; set; }
        public float? bigBlind { get; set; }
        public float? smallBlind { get; set; }
        public float? ante { get; set; }
    }
}
