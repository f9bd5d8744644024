/*
 * Describes bomb-pot state; ante and both hand counters are nullable and read null when unset,
 * while the two flags default to false.
 */
namespace NorneVel.TableEvents.Model
{
    public class BombThePotBean  : BaseBean
    {
        public double? ante { get; set; }
        public bool isBombpotHand { get; set; }
        public int? totalHandCount { get; set; }
        public int? currentHandNumber { get; set; }
        public bool bombpotInducesDoubleBoard { get; set; }
    }
}
