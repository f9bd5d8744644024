/// <summary>
/// Two enums naming popup types and popup handler kinds, numbered from zero in declaration order.
/// </summary>
public enum PopupType
{
    Default,
    FoldAlert,
    MinVpipKickedOut,
}

public enum PopupHandlerType
{
    EvCashOutInfo,
    SplashThePotInfo,
    RitInfo,
    MustShowInfo,
    BombThePotInfo,
    NoLimpInfo,
    OffloadChipsInfo,
    KPokerInfo,
    FastTrackInfo,
    MinVPIP,
}
