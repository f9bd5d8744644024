/*
 * Holds an EV chop offer: a show flag, the pot and payout figures as decimal, and a display time.
 */
namespace NorneVel.TableEvents.Model
{
    public class EvChopBean : BaseBean
    {
        public bool showOption { get; set; }

        public decimal potAmount { get; set; }
        public decimal payOut { get; set; }
        public decimal payOutWithoutRake { get; set; }

        public int displayTime { get; set; }
    }
}
