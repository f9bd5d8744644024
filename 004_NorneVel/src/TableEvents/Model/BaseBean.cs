/*
 * Base class giving derived beans a string gameHandId and a string initTimeStamp.
 */
namespace NorneVel.TableEvents.Model
{
    public class BaseBean 
    {
        public string gameHandId { get; set; }
        public string initTimeStamp { get; set; }
    }
}
