/*
 * Describes whose turn it is and what the player may do. UserTurnBean gives the player, turn and
 * extra-time settings, bet and pot amounts, display flags, and no-limp and K-Poker state, and
 * nests a UserTurnOptions object keyed by numeric JSON keys. IsKPokerActionPresent is the one
 * method and reports whether any K-Poker action was sent.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace NorneVel.TableEvents.Model
{
    /// <summary>
    /// Each property binds a numeric string key to a C# name. Json.NET matches by key, so
    /// declaration order does not affect reading.
    /// </summary>
    public class UserTurnOptions
    {
        /// <summary>
        /// Kept as object, so Json.NET stores whatever it reads, for example a JObject or JArray
        /// for containers or a primitive for a plain value. Callers must check its runtime type.
        /// </summary>
        [JsonProperty("4")]
        public object? Four { get; set; }

        /// <summary>
        /// This and the other five lists start empty. Under default object-creation handling,
        /// Json.NET fills the existing list, so an absent key leaves it empty rather than null.
        /// </summary>
        [JsonProperty("3")]
        public List<double> Three { get; set; } = new List<double>();

        [JsonProperty("6")]
        public List<double> Six { get; set; } = new List<double>();

        [JsonProperty("5")]
        public List<double> Five { get; set; } = new List<double>();

        [JsonProperty("7")]
        public List<double> Seven { get; set; } = new List<double>();

        [JsonProperty("8")]
        public List<double> Eight { get; set; } = new List<double>();

        [JsonProperty("9")]
        public List<double> Nine { get; set; } = new List<double>();
    }
    public class UserTurnBean : BaseBean
    {
        /// <summary>
        /// Has no initializer, so userTurnOptions is null when the key is absent; check it before
        /// reading any option list.
        /// </summary>
        [JsonProperty("userTurnOptions")]
        public UserTurnOptions userTurnOptions { get; set; }
        [JsonProperty("whoseTurn")]
        public string whoseTurn { get; set; } = "";

        [JsonProperty("turnTime")]
        public int turnTime { get; set; } = 0;

        [JsonProperty("timerName")]
        public string timerName { get; set; } = "";

        [JsonProperty("roundMaxBet")]
        public decimal roundMaxBet { get; set; } = 0;

        [JsonProperty("totalPot")]
        public decimal totalPot { get; set; } = 0;

        [JsonProperty("extraTimePreflop")]
        public int extraTimePreflop { get; set; } = 0;

        [JsonProperty("extraTurnTime")]
        public int extraTurnTime { get; set; } = 0;

        [JsonProperty("extraTimerEnabled")]
        public bool extraTimerEnabled { get; set; } = false;

        /// <summary>
        /// showBetTag and the four amounts below are omitted from written JSON when null, but
        /// showOpeningBetSizeOptions between them has no such setting.
        /// </summary>
        [JsonProperty("showBetTag", NullValueHandling = NullValueHandling.Ignore)]
        public bool? showBetTag { get; set; } = null;

        [JsonProperty("showOpeningBetSizeOptions")]
        public bool? showOpeningBetSizeOptions { get; set; } = null;

        [JsonProperty("potRaiseValue", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? potRaiseValue { get; set; } = null;

        [JsonProperty("potAmount", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? potAmount { get; set; } = null;

        [JsonProperty("callAmount", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? callAmount { get; set; } = null;

        [JsonProperty("valueAmount", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? valueAmount { get; set; } = null;


        // No Limp
        [JsonProperty("noLimpForcedAction")]
        public bool? noLimpForcedAction { get; set; } = null;

        [JsonProperty("noLimpAllIn")]
        public bool? noLimpAllIn { get; set; } = null; // determines whether all-in button should be turned ON or OFF

        // K-Poker
        [JsonProperty("kpokerActions")]
        public List<KPokerAction>? kpokerActions { get; set; } // determines whether k-poker options are present while all-in

        /// <summary>
        /// Returns true only when kpokerActions is non-null and has at least one item. The null
        /// test comes first, so &amp;&amp; short-circuits and Count is never read on null. For
        /// example, null gives false, an empty list gives false, and a list of one action gives
        /// true. kpokerActions has no initializer, so it stays null unless the payload sends the
        /// key.
        /// </summary>
        public bool IsKPokerActionPresent()
        {
            return kpokerActions != null && kpokerActions.Count > 0;
        }
    }
}
