/// <summary>
/// Maps readable popup names to AppStringKey members, grouped into generic buttons, specific
/// popups, 3Bet offers and the MinVpip join and kicked popups. Every member is const, so
/// AppStringKey is an enum and each name is fixed at compile time, usable in switch cases and
/// attribute arguments. The class holds no state and no methods.
/// </summary>
public class PopupConstantsKeys
{
    #region Generic

    /// <summary>
    /// These generic labels point at different enum members from TransactionConstants.OK and
    /// Cancel, so remapping one set leaves the other untouched.
    /// </summary>
    public const AppStringKey Alert                                       = AppStringKey.PopupConstant_Alert;
    public const AppStringKey Ok                                          = AppStringKey.PopupConstant_Ok;
    public const AppStringKey Cancel                                      = AppStringKey.PopupConstant_Cancel;
    public const AppStringKey Yes                                         = AppStringKey.PopupConstant_Yes;

    #endregion

    #region Generic-Pop-Up

    /// <summary>
    /// Most names here match the enum member after its PopupConstant_ prefix, which makes a member
    /// easy to find by name.
    /// </summary>
    public const AppStringKey AutoSitOutTitle = AppStringKey.PopupConstant_AutoSitOutTitle;
    public const AppStringKey JoinNow = AppStringKey.PopupConstant_JoinNow;
    public const AppStringKey RebuyTitle = AppStringKey.PopupConstant_RebuyTitle;
    public const AppStringKey RebuyDescription = AppStringKey.PopupConstant_RebuyDescription;
    /// <summary>
    /// ClaimChips, ClaimedChips and AddCash repeat names found in TransactionConstants but resolve
    /// to PopupConstant_ members, not TransactionConstant_ ones.
    /// </summary>
    public const AppStringKey ClaimChips = AppStringKey.PopupConstant_ClaimChips;
    public const AppStringKey ClaimedChips = AppStringKey.PopupConstant_ClaimedChips;
    public const AppStringKey AddCash = AppStringKey.PopupConstant_AddCash;
    public const AppStringKey TopUp = AppStringKey.PopupConstant_TopUp;
    public const AppStringKey LeaveSeat = AppStringKey.PopupConstant_LeaveSeat;
    public const AppStringKey LeaveExit = AppStringKey.PopupConstant_LeaveExit;
    public const AppStringKey LeaveSeatMsg = AppStringKey.PopupConstant_LeaveSeatMsg;
    public const AppStringKey WindowCloseMsg = AppStringKey.PopupConstant_WindowCloseMsg;
    public const AppStringKey AutoSitOutMsg = AppStringKey.PopupConstant_AutoSitOutMsg;
    public const AppStringKey FoldAlertMsg = AppStringKey.PopupConstant_FoldAlertMsg;
    public const AppStringKey WinnerBigPot = AppStringKey.PopupConstant_WinnerBigPot;
    public const AppStringKey WinnerBigHandStrength = AppStringKey.PopupConstant_WinnerBigHandStrength;
    public const AppStringKey WinnerBlindsText = AppStringKey.PopupConstant_WinnerBlindsText;
    /// <summary>
    /// FoldPopUpTitle breaks the naming pattern and points at FoldAlertTitle, so searching the enum
    /// for FoldPopUpTitle finds nothing.
    /// </summary>
    public const AppStringKey FoldPopUpTitle = AppStringKey.PopupConstant_FoldAlertTitle;
    /// <summary>
    /// FoldText and CheckText drop the Text suffix on the enum side.
    /// </summary>
    public const AppStringKey FoldText = AppStringKey.PopupConstant_Fold;
    public const AppStringKey CheckText = AppStringKey.PopupConstant_Check;
    #region 3Bet

    /// <summary>
    /// The 3Bet names copy the enum members exactly, prefix included, with a Title key and a
    /// DescriptionText key paired for each popup.
    /// </summary>
    public const AppStringKey ThreeBet_ExclusiveThrowables_Title = AppStringKey.ThreeBet_ExclusiveThrowables_Title;
    public const AppStringKey ThreeBet_ExclusiveThrowables_DescriptionText = AppStringKey.ThreeBet_ExclusiveThrowables_DescriptionText;
    public const AppStringKey ThreeBet_ExclusiveAvatars_Title = AppStringKey.ThreeBet_ExclusiveAvatars_Title;
    public const AppStringKey ThreeBet_ExclusiveAvatars_DescriptionText = AppStringKey.ThreeBet_ExclusiveAvatars_DescriptionText;
    public const AppStringKey ThreeBet_PowerUpNonMember_Title = AppStringKey.ThreeBet_PowerUpNonMember_Title;
    public const AppStringKey ThreeBet_PowerUpNonMember_DescriptionText = AppStringKey.ThreeBet_PowerUpNonMember_DescriptionText;
    public const AppStringKey ThreeBet_ThreeBetNonMember_Title = AppStringKey.ThreeBet_ThreeBetNonMember_Title;
    public const AppStringKey ThreeBet_ThreeBetNonMember_DescriptionText = AppStringKey.ThreeBet_ThreeBetNonMember_DescriptionText;

    /// <summary>
    /// ActivatePowerUp follows the same pairing; Proceed, Activate, PowerUp, EndsIn and
    /// PowerUpActive below are single keys with no pair.
    /// </summary>
    public const AppStringKey ThreeBet_ActivatePowerUp_Title = AppStringKey.ThreeBet_ActivatePowerUp_Title;

    public const AppStringKey ThreeBet_ActivatePowerUp_DescriptionText = AppStringKey.ThreeBet_ActivatePowerUp_DescriptionText;

    public const AppStringKey ThreeBet_Proceed = AppStringKey.ThreeBet_Proceed;
    public const AppStringKey ThreeBet_Activate = AppStringKey.ThreeBet_Activate;
    public const AppStringKey ThreeBet_PowerUp = AppStringKey.ThreeBet_PowerUp;
    public const AppStringKey ThreeBet_EndsIn = AppStringKey.ThreeBet_EndsIn;
    public const AppStringKey ThreeBet_PowerUpActive = AppStringKey.ThreeBet_PowerUpActive;
    /// <summary>
    /// ExclusiveEmojis sits after the single keys but is another Title and DescriptionText pair,
    /// like the other Exclusive entries.
    /// </summary>
    public const AppStringKey ThreeBet_ExclusiveEmojis_Title = AppStringKey.ThreeBet_ExclusiveEmojis_Title;
    public const AppStringKey ThreeBet_ExclusiveEmojis_DescriptionText = AppStringKey.ThreeBet_ExclusiveEmojis_DescriptionText;
    #endregion

    #region MinVpip

    /// <summary>
    /// The MinVpip keys come from AppStaticConfig_MinVPIPConfig members. The join popup uses three
    /// of them: header, message and one button. The kicked popup uses four, with separate observe
    /// and lobby buttons.
    /// </summary>
    public const AppStringKey minVpip_JoinHeaderTitle = AppStringKey.AppStaticConfig_MinVPIPConfig_JoinPopup_HeaderTitle;
    public const AppStringKey minVpip_JoinMessageText = AppStringKey.AppStaticConfig_MinVPIPConfig_JoinPopup_MessageDescriptionText;
    public const AppStringKey minVpip_JoinButtonText = AppStringKey.AppStaticConfig_MinVPIPConfig_JoinPopup_ButtonText;
    public const AppStringKey minVpip_KickedHeaderTitle = AppStringKey.AppStaticConfig_MinVPIPConfig_KickedOutPopup_HeaderTitle;
    public const AppStringKey minVpip_KickedMessageText = AppStringKey.AppStaticConfig_MinVPIPConfig_KickedOutPopup_MessageDescriptionText;
    public const AppStringKey minVpip_KickedObserveButtonText = AppStringKey.AppStaticConfig_MinVPIPConfig_KickedOutPopup_ObserveButtonText;
    public const AppStringKey minVpip_KickedLobbyButtonText = AppStringKey.AppStaticConfig_MinVPIPConfig_KickedOutPopup_LobbyButtonText;



    #endregion
    #endregion
}
