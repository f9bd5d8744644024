/*
 * Carries a room's seat entries as a list of UserSeatBean, plus whether the game has started. The
 * list starts empty rather than null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace NorneVel.TableEvents.Model
{
    public class SeatInfoBean : BaseBean
    {
        [JsonProperty("seatResponseDataList")]
        public List<UserSeatBean> seatResponseDataList { get; set; } = new List<UserSeatBean>();

        [JsonProperty("isGameStarted")]
        public bool isGameStarted { get; set; }
    }
}
