/*
 * Carries a list of per-seat shared bonus amounts, each pairing a player id and seat id with a
 * double amount.
 */
using System.Collections.Generic;

public class SplashInfoSharedBonusBean : NorneVel.TableEvents.Model.BaseBean
{
    public List<SplashInfoBean> playerSplashSharedBonusDataList { get; set; }

    public class SplashInfoBean
    {
        public int playerId { get; set; }
        public int seatId { get; set; }
        public double sharedBonusAmount { get; set; }
    }
}
