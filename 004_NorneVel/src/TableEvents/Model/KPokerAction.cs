/*
 * A keyed action with an on/off flag; percent and amount are nullable, so absent values stay null
 * rather than 0.
 */
using Newtonsoft.Json;
using NorneVel.TableEvents.Enums;

namespace NorneVel.TableEvents.Model
{
    public class KPokerAction
    {
        public string key { get; set; }

        public int? percent { get; set; }

        public decimal? amount { get; set; }

        public bool enabled { set; get; }
    }


}
