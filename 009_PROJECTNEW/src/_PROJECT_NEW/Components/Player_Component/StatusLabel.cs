/*
 * Status labels for a player; None is 0, so a default-initialized value shows no label, and the
 * rest are numbered in declaration order.
 */
namespace _PROJECT_NEW.Components.Player_Component {
    public enum StatusLabel 
    {
        None,
        SB,
        BB,
        Call,
        Fold,
        Straddle,
        AllIn,
        Check,
        Raise,
        Muck,
        WaitingForBlinds,
        WaitingForReBuy,
        ExtraTime,
        Disconnected,
        Sitout,
        Ante,
        Bet,
        Pot,
        BTB
    }
}
