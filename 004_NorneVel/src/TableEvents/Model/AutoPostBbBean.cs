/*
 * Holds two flags, autoPostBB and showAutoPostBB, each false unless set.
 */
namespace NorneVel.TableEvents.Model
{
    public class AutoPostBbBean : BaseBean
    {
        public bool autoPostBB { get; set; }
        public bool showAutoPostBB { get; set; }
    }
}
