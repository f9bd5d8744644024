/*
 * Carries one integer interval, plus BaseBean's hand id and timestamp.
 */
namespace NorneVel.TableEvents.Model
{
    public class AddOnStatusBean : BaseBean
    {
        public int interval { get; set; }

    }
}
