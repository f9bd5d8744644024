/*
 * Carries two optional straddle flags. Each stays null when its key is absent, so three states are
 * possible.
 */
using Newtonsoft.Json;

namespace NorneVel.TableEvents.Model
{
    public class StraddleBean : BaseBean
    {
        [JsonProperty("sessionStraddle")]
        public bool? sessionStraddle { get; set; } = null;

        [JsonProperty("straddle")]
        public bool? straddle { get; set; } = null;

    }
}
