/*
 * Holds add-on result figures (balance, chips, amount) as doubles, plus a message.
 */
namespace NorneVel.TableEvents.Model
{
    public class AddOnInfoBean : BaseBean 
    {
        public double balance { get; set; }
        public double addOnChips { get; set; }
        public double addonamount { get; set; }
        public string message { get; set; }

    }
}
