/*
 * Tracks tournament stages: CurrentStage names the present stage, and Stage maps four stages to
 * int values that each start at 0.
 */
using Newtonsoft.Json;
using NorneVel.TableEvents.Enums;
using System.Collections.Generic;

namespace NorneVel.TableEvents.Model
{
    public class TournamentThemeBean : BaseBean
    {
        /// <summary>
        /// StringEnumConverter makes current_stage read and write as the stage name instead of a
        /// number.
        /// </summary>
        [JsonProperty("current_stage")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public TournamentStages CurrentStage { get; set; } = TournamentStages.TOUR_START;

        /// <summary>
        /// Under Json.NET's default object-creation handling, this pre-filled dictionary is reused.
        /// Keys in the payload overwrite their entries, and any stage left out keeps 0. For
        /// example, a payload holding only FINAL_TABLE with 2 leaves TOUR_START, LATE_REG_FINISHED
        /// and IN_THE_MONEY at 0.
        /// </summary>
        [JsonProperty("stage")]
        public Dictionary<TournamentStages, int> Stage { get; set; } = new Dictionary<TournamentStages, int>()
        {                 
                { TournamentStages.TOUR_START, 0 },
                { TournamentStages.LATE_REG_FINISHED, 0 },
                { TournamentStages.IN_THE_MONEY, 0},
                { TournamentStages.FINAL_TABLE, 0 },
        };
    }
}
