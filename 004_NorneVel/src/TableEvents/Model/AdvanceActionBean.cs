/*
 * Pairs an optional advance action id, null when absent, with UserTurnOptions.
 */
namespace NorneVel.TableEvents.Model
{
    public class AdvanceActionBean : BaseBean 
    {
        public int? advanceActionId { get; set; }
        public UserTurnOptions userTurnOptions { get; set; }
    }
}
