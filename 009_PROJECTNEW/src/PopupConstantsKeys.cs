public class PopupConstantsKeys
{
    #region Generic

    public const AppStringKey Alert                                       = AppStringKey.alert_title;
    public const AppStringKey Ok                                          = AppStringKey.Ok;
    public const AppStringKey Cancel                                      = AppStringKey.Cancel;
    public const AppStringKey Yes                                         = AppStringKey.Yes;

    #endregion

    #region Generic-Pop-Up

    public const AppStringKey AutoSitOutTitle = AppStringKey.Popup_AutoSitOut_Title;
    public const AppStringKey JoinNow = AppStringKey.Popup_AutoSitOut_JoinNowBtn;
    public const AppStringKey RebuyTitle = AppStringKey.Rebuy_RebuyLabel;
    public const AppStringKey RebuyDescription = AppStringKey.Rebuy_MsgDescription;
    public const AppStringKey ClaimChips = AppStringKey.Popup_ClaimChips;
    public const AppStringKey ClaimedChips = AppStringKey.Popup_ClaimedChips;
    public const AppStringKey AddCash = AppStringKey.Popup_AddCash;
    public const AppStringKey TopUp = AppStringKey.CommonButton_TopUp;
    public const AppStringKey LeaveSeat = AppStringKey.LeaveSeat_Title;
    public const AppStringKey LeaveExit = AppStringKey.Leave_Title;
    public const AppStringKey LeaveSeatMsg = AppStringKey.LeaveSeat_Msg;
    public const AppStringKey WindowCloseMsg = AppStringKey.WaitForDealerToCloseTable_Description;
    public const AppStringKey AutoSitOutMsg = AppStringKey.Popup_AutoSitOut_Msg;
    public const AppStringKey FoldAlertMsg = AppStringKey.FoldAlert_Msg;
    public const AppStringKey WinnerBigPot = AppStringKey.BigPot_Msg;
    public const AppStringKey WinnerBigHandStrength = AppStringKey.BigHand_Msg;
    public const AppStringKey WinnerBlindsText = AppStringKey.KingOfBlinds_Msg;
    public const AppStringKey FoldPopUpTitle = AppStringKey.FoldPopUp_Title;
    public const AppStringKey FoldText = AppStringKey.FoldPopUp_Fold;
    public const AppStringKey CheckText = AppStringKey.FoldPopUp_Check;
    #region 3Bet

    public const AppStringKey ThreeBet_ExclusiveThrowables_Title = AppStringKey.ThreeBet_ExclusiveThrowables_Title;
    public const AppStringKey ThreeBet_ExclusiveThrowables_DescriptionText = AppStringKey.ThreeBet_ExclusiveThrowables_DescriptionText;
    public const AppStringKey ThreeBet_ExclusiveAvatars_Title = AppStringKey.ThreeBet_ExclusiveAvatars_Title;
    public const AppStringKey ThreeBet_ExclusiveAvatars_DescriptionText = AppStringKey.ThreeBet_ExclusiveAvatars_DescriptionText;
    public const AppStringKey ThreeBet_PowerUpNonMember_Title = AppStringKey.ThreeBet_PowerUpNonMember_Title;
    public const AppStringKey ThreeBet_PowerUpNonMember_DescriptionText = AppStringKey.ThreeBet_PowerUpNonMember_DescriptionText;
    public const AppStringKey ThreeBet_ThreeBetNonMember_Title = AppStringKey.ThreeBet_ThreeBetNonMember_Title;
    public const AppStringKey ThreeBet_ThreeBetNonMember_DescriptionText = AppStringKey.ThreeBet_ThreeBetNonMember_DescriptionText;

    public const AppStringKey ThreeBet_ActivatePowerUp_Title = AppStringKey.ThreeBet_ActivatePowerUp_Title;

    public const AppStringKey ThreeBet_ActivatePowerUp_DescriptionText = AppStringKey.ThreeBet_ActivatePowerUp_DescriptionText;

    public const AppStringKey ThreeBet_Proceed = AppStringKey.ThreeBet_Proceed;
    public const AppStringKey ThreeBet_Activate = AppStringKey.ThreeBet_Activate;
    public const AppStringKey ThreeBet_PowerUp = AppStringKey.ThreeBet_PowerUp;
    public const AppStringKey ThreeBet_EndsIn = AppStringKey.ThreeBet_EndsIn;
    public const AppStringKey ThreeBet_PowerUpActive = AppStringKey.ThreeBet_PowerUpActive;
    public const AppStringKey ThreeBet_ExclusiveEmojis_Title = AppStringKey.ThreeBet_ExclusiveEmojis_Title;
    public const AppStringKey ThreeBet_ExclusiveEmojis_DescriptionText = AppStringKey.ThreeBet_ExclusiveEmojis_DescriptionText;
    #endregion

    #region MinVpip

    public const AppStringKey minVpip_JoinHeaderTitle = AppStringKey.minVpip_JoinHeaderTitle;
    public const AppStringKey minVpip_JoinMessageText = AppStringKey.minVpip_JoinMessageText;
    public const AppStringKey minVpip_JoinButtonText = AppStringKey.minVpip_JoinButtonText;
    public const AppStringKey minVpip_KickedHeaderTitle = AppStringKey.minVpip_KickedHeaderTitle;
    public const AppStringKey minVpip_KickedMessageText = AppStringKey.minVpip_KickedMessageText;
    public const AppStringKey minVpip_KickedObserveButtonText = AppStringKey.minVpip_KickedObserveButtonText;
    public const AppStringKey minVpip_KickedLobbyButtonText = AppStringKey.minVpip_KickedLobbyButtonText;



    #endregion
    #endregion
}
