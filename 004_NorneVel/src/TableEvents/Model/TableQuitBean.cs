/*
 * Reports the outcome of leaving a table: a response id, a success flag defaulting to false, and a
 * TableQuitReason code that stays null when not sent.
 */
using Newtonsoft.Json;
using NorneVel.TableEvents.Enums;



namespace NorneVel.TableEvents.Model
{
    public class TableQuitBean : BaseBean
    {
        [JsonProperty("responseId")]
        public string responseId { get; set; } = "";

        [JsonProperty("isSuccess")]
        public bool isSuccess { get; set; } = false;

        [JsonProperty("code")]
        public TableQuitReason? code { get; set; }
    }
}
