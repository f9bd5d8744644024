/*
 * Carries a tournament's winner list; each nested TournamentWinner holds a prize, rank, name and
 * player id. winnerList has no initializer, so it is null when absent.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace NorneVel.TableEvents.Model
{
    public class TournamentWinnerInfoBean : BaseBean
    {
        [JsonProperty("winnerList")]
        public List<TournamentWinner> winnerList{ get; set; }

        public class TournamentWinner
        {
            /// <summary>
            /// prize is a float here, while TournamentMessageBean.prize is decimal?, so converting
            /// between them needs an explicit cast.
            /// </summary>
            [JsonProperty("prize")]
            public float prize { get; set; }
            [JsonProperty("rank")]
            public int rank { get; set; }
            [JsonProperty("name")]
            public string name { get; set; }
            [JsonProperty("playerId")]
            public int playerId { get; set; }
        }
    }
}
