/*
 * Pairs a string timestamp with a list of per-seat win data.
 */
using System.Collections.Generic;

namespace NorneVel.TableEvents.Model
{
    public class UserWinData
    {
        public int seatId { get; set; }
        /// <summary>
        /// winChance is decimal while tiePer is float, so combining them needs a cast.
        /// </summary>
        public decimal winChance { get; set; }
        public float tiePer { get; set; }
        public int winCount { get; set; }
        public int tieCount { get; set; }
        public bool isAhead { get; set; }
    }

    public class WinningPercentageBean : BaseBean
    {

        public string timestamp { get; set; }
        public List<UserWinData> hands { get; set; }
    }
}
