/*
 * Assembles PopupData objects for table popups, each naming its title, description, button labels
 * and, where needed, button colours, format parameters and popup type. Some builders read
 * TableDataManager to pick buttons or fill in description values. ShowPopUp gives a PopupData and
 * optional button handlers to the GenericModalComponent taken from TableScope, then records the
 * popup's type in CurrentPopupType. HidePopUp hides that component and sets the type back to
 * Default, so other code can check which popup is open.
 */
using System.Globalization;
using _PROJECT_NEW.Scripts.Composition;

public class PopupManager
{
    /// <summary>
    /// Set by ShowPopUp from PopupData.PopupType; builders that never set PopupType leave
    /// PopupData's default in place.
    /// </summary>
    public static PopupType CurrentPopupType { get; private set; }

    public static PopupData GetLeaveSeatPopupData()
    {
        return new PopupData()
        {
            Title = AppStringKey.PopupConstant_Alert,
            Description = AppStringKey.PopupConstant_LeaveSeatMsg,
            PrimaryButton = AppStringKey.PopupConstant_LeaveSeat,
            DangerButton = AppStringKey.PopupConstant_Cancel
        };
    }

    public static PopupData GetWindowClosePopupData()
    {
        return new PopupData()
        {
            Title = AppStringKey.PopupConstant_Alert,
            Description = AppStringKey.PopupConstant_WindowCloseMsg,
            PrimaryButton = AppStringKey.PopupConstant_LeaveExit,
            DangerButton = AppStringKey.PopupConstant_Cancel
        };
    }

    public static PopupData GetAutoSitOutPopupData()
    {
        return new PopupData()
        {
            Title = AppStringKey.PopupConstant_AutoSitOutTitle,
            Description = AppStringKey.PopupConstant_AutoSitOutMsg,
            PrimaryButton = AppStringKey.PopupConstant_JoinNow,
            DangerButton = AppStringKey.PopupConstant_LeaveSeat
        };
    }
    /// <summary>
    /// Two danger-style buttons, Fold and Check, both forced to white; the popup is tagged as
    /// FoldAlert so CurrentPopupType can identify it.
    /// </summary>
    public static PopupData GetFoldAlertPopupData()
    {
        return new PopupData()
        {
            Title = AppStringKey.PopupConstant_FoldAlertTitle,
            Description = AppStringKey.PopupConstant_FoldAlertMsg,
            DangerButton = AppStringKey.PopupConstant_Fold,
            DangerButton2 = AppStringKey.PopupConstant_Check,
            DangerButtonColor = UnityEngine.Color.white,
            DangerButton2Color = UnityEngine.Color.white,
            PopupType = PopupType.FoldAlert,
        };
    }

    /// <summary>
    /// The secondary button depends on table state. A practice game shows either the claim or the
    /// claimed label, depending on whether practice chips were already claimed. A cash game shows
    /// Add Cash only when the cashier allows it; otherwise no secondary label is set.
    /// </summary>
    public static PopupData GetRebuyPopupData()
    {
        var popup = new PopupData();
        popup.Title = AppStringKey.PopupConstant_RebuyTitle;
        popup.Description = AppStringKey.PopupConstant_RebuyDescription;
        popup.PrimaryButton = AppStringKey.PopupConstant_TopUp;

        if (TableDataManager.IsPracticeGame())
        {
            if (TableDataManager.isPracticeChipsClaimed)
            {
                popup.SecondaryButton = AppStringKey.PopupConstant_ClaimedChips;
            }
            else
            {
                popup.SecondaryButton = AppStringKey.PopupConstant_ClaimChips;
            }
        }
        else if (TableDataManager.GetCashierConfig().isAddCashEnabled)
        {
            popup.SecondaryButton = AppStringKey.PopupConstant_AddCash;
        }
        
        popup.DangerButton = AppStringKey.PopupConstant_LeaveSeat;

        // This is checked apart from the practice branch, so a practice game also gets the matched
        // secondary colour whenever add cash is enabled.
        if (TableDataManager.GetCashierConfig().isAddCashEnabled)
        {
            popup.SecondaryButtonColor = popup.PrimaryButtonColor;
        }

        return popup;
    }

    /// <summary>
    /// Only Top Up and Leave Seat; no secondary button and no TableDataManager checks.
    /// </summary>
    public static PopupData GetRebuyPopupDataInCP() 
    {
        var popup = new PopupData();
        popup.Title = AppStringKey.PopupConstant_RebuyTitle;
        popup.Description = AppStringKey.PopupConstant_RebuyDescription;
        popup.PrimaryButton = AppStringKey.PopupConstant_TopUp;
        popup.DangerButton = AppStringKey.PopupConstant_LeaveSeat;
        return popup;
    }

    public static PopupData GetAICPopupData()
    {
        var popup = new PopupData();
        popup.Title = AppStringKey.ThreeBet_ActivatePowerUp_Title;
        popup.Description = AppStringKey.ThreeBet_ActivatePowerUp_DescriptionText;
        popup.DangerButton = AppStringKey.ThreeBet_Activate;
        popup.PrimaryButton = AppStringKey.PopupConstant_Cancel;
        
        // Falls back to 0D and "0" when either data object is null, so the description always gets
        // two values.
        popup.DescriptionParams = new object[]
        {
            TableDataManager.AicMemberData?.rakeBackPowerUpRatio ?? 0D,
            TableDataManager.AicBenefitsData?.powerUpDurationInHours ?? "0"
        };
        
        return popup;
    }

    public static PopupData GetAICPowerUpInfoPopupData(AppStringKey appStringKey) {
        var popup = new PopupData();
        popup.Title = AppStringKey.ThreeBet_PowerUpNonMember_Title;
        popup.Description = AppStringKey.ThreeBet_PowerUpNonMember_DescriptionText;
        popup.DangerButton = appStringKey;
        // Passes null as the only parameter when AicBenefitsData is null.
        popup.DescriptionParams = new object[]
        {
            TableDataManager.AicBenefitsData?.powerUpDurationInHours
        };
        
        return popup;
    }

    public static PopupData GetAICInviteOnlyPopupData(AppStringKey appStringKey) {
        var popup = new PopupData();
        popup.Title = AppStringKey.ThreeBet_ThreeBetNonMember_Title;
        popup.Description = AppStringKey.ThreeBet_ThreeBetNonMember_DescriptionText;
        popup.DangerButton = appStringKey;
        return popup;
    }
    
    private static bool IsAicActiveMember()
    {
        // Treats missing member data as not active.
        return TableDataManager.AicMemberData?.aicActiveMember ?? false;
    }

    public static PopupData GetCGWCPopupData() {
        var popup = new PopupData();
        popup.Title = AppStringKey.AppStaticConfig_Cgwc_InfoPopUp_TitleText;
        popup.Description = AppStringKey.AppStaticConfig_Cgwc_InfoPopUp_DescriptionText;
        popup.DangerButton = AppStringKey.PopupConstant_Close;
        return popup;
    }
    public static PopupData GetMinVPIPKickedOutPopupData()
    {
        var popup = new PopupData();
        popup.Title = AppStringKey.AppStaticConfig_MinVPIPConfig_KickedOutPopup_HeaderTitle;
        popup.Description = AppStringKey.AppStaticConfig_MinVPIPConfig_KickedOutPopup_MessageDescriptionText;
        popup.PrimaryButton = AppStringKey.AppStaticConfig_MinVPIPConfig_KickedOutPopup_ObserveButtonText;
        popup.DangerButton = AppStringKey.AppStaticConfig_MinVPIPConfig_KickedOutPopup_LobbyButtonText;
        popup.PopupType = PopupType.MinVpipKickedOut;
        return popup;
    }
    /// <summary>
    /// banRemaining defaults to null, and that null is still passed as the description's single
    /// parameter.
    /// </summary>
    public static PopupData GetMinVPIPKickedUserJoinPopupData(object banRemaining = null)
    {
        var popup = new PopupData();
        popup.Title = AppStringKey.AppStaticConfig_MinVPIPConfig_JoinPopup_HeaderTitle;
        popup.Description = AppStringKey.AppStaticConfig_MinVPIPConfig_JoinPopup_MessageDescriptionText;
        popup.DangerButton = AppStringKey.AppStaticConfig_MinVPIPConfig_JoinPopup_ButtonText;
        popup.DescriptionParams = new object[]{ banRemaining};
        return popup;
    }


    /// <summary>
    /// The same string fills the description, and a title-cased plural form fills the title.
    /// </summary>
    public static PopupData ShowPopUpOnLockedEmojiThrowables(string descriptionParams, AppStringKey buttonTextKey, AppStringKey titleTextKey, AppStringKey descriptionTextKey) {
        var popup = new PopupData();
        popup.Title = titleTextKey;
        popup.Description = descriptionTextKey;
        popup.DangerButton = buttonTextKey;
        popup.DescriptionParams = new object[] { descriptionParams }; //varibale being sent to description

        TextInfo textInfo = CultureInfo.InvariantCulture.TextInfo;
        // Invariant-culture title case plus "s", so "rose" becomes "Roses". descriptionParams must
        // not be null, because ToTitleCase throws on null.
        var pluralTitle = textInfo.ToTitleCase(descriptionParams) + "s"; 
        popup.TitleParams = new object[] { pluralTitle }; //varibale being sent to title

        return popup;
    }

    /// <summary>
    /// Every button's label and colour come from popupData; handlers, enabled states, sprites and
    /// canvas options come from the arguments. All handlers default to null.
    /// </summary>
    public static void ShowPopUp(PopupData popupData, System.Action primaryButtonHandler = null, System.Action secondaryButtonHandler = null, System.Action dangerButtonHandler = null, System.Action dangerButton2Handler = null, bool isOverideCanvas = false, bool primaryButtonState = true, bool secondaryButtonState = true, bool dangerButtonState = true, bool dangerButton2State = true, bool showTitleImage = false, 
    UnityEngine.Sprite dangerButtonSprite = null, UnityEngine.Sprite dangerButton2Sprite = null, bool canBeClosedByClickingBackground = false)
    {
        var popupComponent = TableScope.Require<GenericModalComponent>();
        popupComponent.Show(popupData.Title, popupData.Description, primaryButtonHandler, popupData.PrimaryButtonColor, popupData.PrimaryButton, primaryButtonState,
            secondaryButtonHandler, popupData.SecondaryButtonColor, popupData.SecondaryButton, secondaryButtonState, dangerButtonHandler, popupData.DangerButtonColor, popupData.DangerButton, dangerButtonSprite, dangerButtonState,
            dangerButton2Handler, popupData.DangerButton2Color, popupData.DangerButton2, dangerButton2Sprite, dangerButton2State, isOverideCanvas, showTitleImage, canBeClosedByClickingBackground, popupData.DescriptionParams, popupData.TitleParams);
        // Recorded only after Show returns, so the type shows which popup was last opened.
        CurrentPopupType = popupData.PopupType;
    }

    public static void HidePopUp()
    {
        var popupComponent = TableScope.Require<GenericModalComponent>();
        popupComponent.Hide();
        // Resets to Default so checks against CurrentPopupType stop matching the hidden popup.
        CurrentPopupType = PopupType.Default;
    }
}
