/*
 * Describes cards shown by a seat. showCardsList holds plain ints, and showCardIndexMap holds
 * index and Card pairs; both lists start empty.
 */
using Newtonsoft.Json;
using NorneVel.TableEvents.Utils;
using System.Collections.Generic;

namespace NorneVel.TableEvents.Model
{
    public class ShowCardIndexMap
    {
        [JsonProperty("index")]
        public int index { get; set; } = 0;

        [JsonProperty("card")]
        public Card card { get; set; }
    }

    [System.Serializable]
    public class ShowCardsBean : BaseBean
    {
        /// <summary>
        /// Defaults to 1, not 0, so a payload without seatId refers to seat 1.
        /// </summary>
        [JsonProperty("seatId")]
        public int seatId { get; set; } = 1;

        [JsonProperty("showCardsList")]
        public List<int> showCardsList { get; set; } = new List<int>();

        [JsonProperty("showCardIndexMap")]
        public List<ShowCardIndexMap> showCardIndexMap { get; set; } = new List<ShowCardIndexMap>();
    }
}
