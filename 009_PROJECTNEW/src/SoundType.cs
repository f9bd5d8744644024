/// <summary>
/// All the sounds that can be played.
/// </summary>
public enum SoundType
{
    /// <summary>
    /// Each member has an explicit value, 0 to 42 with no gaps, so a member's number doesn't depend
    /// on its place in the list. Reordering or inserting lines keeps the numbers that anything
    /// storing these as ints relies on.
    /// </summary>
    ButtonTapSound                = 0,
    TableOpenSound                = 1,
    CardDealSound                 = 2,
    CardDealFlipSound             = 3,
    CardDealRiverSound            = 4,
    CardDealTurnSound             = 5,
    ChipCollectionSound           = 6,
    ChipDistributionSound         = 7,
    PlayerAllInSound              = 8,
    PlayerFoldDealerSound         = 9,
    PlayerBetSound                = 10,
    PlayerCheckSound              = 11,
    PlayerFoldSound               = 12,
    PlayerTurnActSound            = 13,
    PlayerTurnExtraTimeSound      = 14,
    WinnerSelfSound               = 15,
    WinnerOpponentSound           = 16,
    WinnerAOFSound                = 17,
    BetRaiseSlider                = 18,
    Equity                        = 19,
    PlayerExtraTimerThrowSound    = 20,
    BombThePotSound               = 21,
    BombThePotSoundLegacy         = 22,
    NormalSplashThePotSound       = 23,
    MegaSplashThePotSound         = 24,
    ShuffleUpAndDeal              = 25,
    UserRewardAchievementSound    = 26,
    BlindsUp                      = 27,
    BubbleLottieSound             = 28,
    ITMLottieSound                = 29,
    FTEliminationSound            = 30,
    FTLottieSound                 = 31,
    AICSelfPowerUpSound           = 32,
    AICOpponentPowerUpSound       = 33,
    CardOutsDead                  = 34,
    TableShiftSound               = 35,
    KnockOutSound                 = 36,
    AvatarBulletSound             = 37,
    MBITMSound                    = 38,
    MBEliminationSound            = 39,
    MBNormalRevealSound           = 40,
    MBGoldenRevealSound           = 41,
    /// <summary>
    /// Add new sounds after this one with the next free value, 43, and keep every existing value
    /// unchanged.
    /// </summary>
    MBPostITMSound                = 42
}
