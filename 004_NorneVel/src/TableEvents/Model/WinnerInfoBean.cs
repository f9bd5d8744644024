/*
 * Holds winner results: a per-player list of hand strength texts, a list of winners with seat,
 * profit or loss and win type, and two pot totals. Unlike WinnerHandStrengthInfoBean, the amounts
 * here are non-nullable decimals, so a missing value reads as 0.
 */
using NorneVel.TableEvents.Enums;
using System.Collections.Generic;

namespace NorneVel.TableEvents.Model
{
    public class WinnerInfoBean : BaseBean
    {
        public List<PlayersData> playersData
        {
            get;
            set;
        }

        public List<WinnersData> winnersData
        {
            get;
            set;
        }

        public decimal cumulativePotAmount
        {
            get;
            set;
        }

        public decimal cumulativePotAmountWithoutRake
        {
            get;
            set;
        }

        /// <summary>
        /// Each strength field is a separate string; the Rit, Rit2 and DoubleBoard variants stay
        /// null when absent.
        /// </summary>
        public class PlayersData
        {
            public string playerName { get; set; }
            public string handStrength { get; set; }
            public string handStrengthRit { get; set; }
            public string handStrengthRit2 { get; set; }

            public string handStrengthDoubleBoard { get; set; }
        }

        public class WinnersData
        {
            public string userName { get; set; }
            public decimal cumulativeProfitLoss { get; set; }
            public int seatId { get; set; }
            public string winType { get; set; }
            public string winTypeRit { get; set; }
            public string winTypeRit2 { get; set; }
            public bool isEVChopWinner { get; set; }
            public bool isSplashPotWinner { get; set; }
        }
    }
}
