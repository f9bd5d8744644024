using System.Globalization;
using _PROJECT_NEW.Scripts.Composition;

/// <summary>
/// Static factory for table popup contents plus the single show/hide entry point; CurrentPopupType
/// records what the last shown popup declared.
/// </summary>
public class PopupManager
{
    /// <summary>
    /// Reset to Default only by HidePopUp, so a popup closed by other means leaves its type here.
    /// </summary>
    public static PopupType CurrentPopupType { get; private set; }

    public static PopupData GetLeaveSeatPopupData()
    {
        return new PopupData()
        {
            Title = AppStringKey.LEAVE_TABLE_POPUP_TITLE,
            Description = AppStringKey.LEAVE_TABLE_POPUP_DESCRIPTION,
            PrimaryButton = AppStringKey.CANCEL,
            DangerButton = AppStringKey.LEAVE_TABLE
        };
    }

    public static PopupData GetWindowClosePopupData()
    {
        return new PopupData()
        {
            Title = AppStringKey.LEAVE_TABLE_POPUP_TITLE,
            Description = AppStringKey.LEAVE_TABLE_POPUP_WINDOW_CLOSED_DESCRIPTION,
            PrimaryButton = AppStringKey.CLOSE_WINDOW,
            DangerButton = AppStringKey.LEAVE_TABLE
        };
    }

    public static PopupData GetAutoSitOutPopupData()
    {
        return new PopupData()
        {
            Title = AppStringKey.AUTO_SIT_OUT_POPUP_TITLE,
            Description = AppStringKey.AUTO_SIT_OUT_POPUP_DESCRIPTION,
            PrimaryButton = AppStringKey.SIT_OUT_NEXT_HAND,
            DangerButton = AppStringKey.AUTO_SIT_OUT_POPUP_LEAVE_SEAT
        };
    }
    /// <summary>
    /// The only factories that set PopupType are this one and the min-VPIP kick-out, so callers can
    /// tell these apart via CurrentPopupType.
    /// </summary>
    public static PopupData GetFoldAlertPopupData()
    {
        return new PopupData()
        {
            Title = AppStringKey.FOLD_ALERT_POPUP_TITLE,
            Description = AppStringKey.FOLD_ALERT_DESCRIPTION,
            DangerButton = AppStringKey.FOLD_ALERT_NO,
            DangerButton2 = AppStringKey.FOLD_ALERT_YES,
            DangerButtonColor = UnityEngine.Color.white,
            DangerButton2Color = UnityEngine.Color.white,
            PopupType = PopupType.FoldAlert,
        };
    }

    /// <summary>
    /// Secondary button depends on table kind: practice tables offer free chips until claimed,
    /// real-money tables offer add-cash only when the cashier allows it, otherwise no secondary
    /// button is set.
    /// </summary>
    public static PopupData GetRebuyPopupData()
    {
        var popup = new PopupData();
        popup.Title = AppStringKey.OUT_OF_CHIPS_POPUP_TITLE;
        popup.Description = AppStringKey.OUT_OF_CHIPS_POPUP_DESCRIPTION;
        popup.PrimaryButton = AppStringKey.REBUY_NOW;

        if (TableDataManager.IsPracticeGame())
        {
            if (TableDataManager.isPracticeChipsClaimed)
            {
                popup.SecondaryButton = AppStringKey.OUT_OF_CHIPS_POPUP_COME_BACK;
            }
            else
            {
                popup.SecondaryButton = AppStringKey.OUT_OF_CHIPS_POPUP_CLAIM_FREE_CHIPS;
            }
        }
        else if (TableDataManager.GetCashierConfig().isAddCashEnabled)
        {
            popup.SecondaryButton = AppStringKey.OUT_OF_CHIPS_POPUP_ADD_CASH;
        }
        
        popup.DangerButton = AppStringKey.LEAVE_SEAT;

        // Checked independently of the practice branch, so on a practice table with add-cash
        // enabled the claim or come-back button also takes the primary colour.
        if (TableDataManager.GetCashierConfig().isAddCashEnabled)
        {
            popup.SecondaryButtonColor = popup.PrimaryButtonColor;
        }

        return popup;
    }

    /// <summary>
    /// Reduced rebuy variant with no secondary button and no dependency on practice or cashier
    /// state.
    /// </summary>
    public static PopupData GetRebuyPopupDataInCP() 
    {
        var popup = new PopupData();
        popup.Title = AppStringKey.OUT_OF_CHIPS_POPUP_TITLE;
        popup.Description = AppStringKey.OUT_OF_CHIPS_POPUP_DESCRIPTION;
        popup.PrimaryButton = AppStringKey.REBUY_NOW;
        popup.DangerButton = AppStringKey.LEAVE_SEAT;
        return popup;
    }

    public static PopupData GetAICPopupData()
    {
        var popup = new PopupData();
        popup.Title = AppStringKey.AIC_POPUP_TITLE;
        popup.Description = AppStringKey.AIC_POPUP_DESCRIPTION_1;
        popup.DangerButton = AppStringKey.AIC_POPUP_BTN_JOIN;
        popup.PrimaryButton = AppStringKey.LEAVE_TABLE;
        
        // Both description placeholders fall back to a zero value when member or benefits data has
        // not arrived, so formatting never receives a missing argument.
        popup.DescriptionParams = new object[]
        {
            TableDataManager.AicMemberData?.rakeBackPowerUpRatio ?? 0D,
            TableDataManager.AicBenefitsData?.powerUpDurationInHours ?? "0"
        };
        
        return popup;
    }

    public static PopupData GetAICPowerUpInfoPopupData(AppStringKey appStringKey) {
        var popup = new PopupData();
        popup.Title = AppStringKey.AIC_POPUP_TITLE_RAKEBACK_POWERUP_INFO;
        popup.Description = AppStringKey.AIC_POPUP_DESCRIPTION_RAKEBACK_POWERUP_INFO;
        popup.DangerButton = appStringKey;
        // Unlike GetAICPopupData, no fallback here: a missing benefits object passes null into the
        // description arguments.
        popup.DescriptionParams = new object[]
        {
            TableDataManager.AicBenefitsData?.powerUpDurationInHours
        };
        
        return popup;
    }

    public static PopupData GetAICInviteOnlyPopupData(AppStringKey appStringKey) {
        var popup = new PopupData();
        popup.Title = AppStringKey.AIC_POPUP_INVITE_ONLY_TITLE;
        popup.Description = AppStringKey.AIC_POPUP_INVITE_ONLY_DESCRIPTION;
        popup.DangerButton = appStringKey;
        return popup;
    }
    
    private static bool IsAicActiveMember()
    {
        return TableDataManager.AicMemberData?.aicActiveMember ?? false;
    }

    public static PopupData GetCGWCPopupData() {
        var popup = new PopupData();
        popup.Title = AppStringKey.CGWC_POPUP_MINCASH_SUCCESS_TITLE;
        popup.Description = AppStringKey.CGWC_POPUP_MINCASH_SUCCESS_DESCRIPTION;
        popup.DangerButton = AppStringKey.CG_POPUP_CLOSE;
        return popup;
    }
    public static PopupData GetMinVPIPKickedOutPopupData()
    {
        var popup = new PopupData();
        popup.Title = AppStringKey.CG_MIN_VPIP_KICK_OUT_TITLE;
        popup.Description = AppStringKey.CG_MIN_VPIP_KICK_OUT_DESCRIPTION;
        popup.PrimaryButton = AppStringKey.CG_MIN_VPIP_REJOIN_AFTER_REBUY;
        popup.DangerButton = AppStringKey.CG_MIN_VPIP_LEAVE_TABLE;
        popup.PopupType = PopupType.MinVpipKickedOut;
        return popup;
    }
    /// <summary>
    /// banRemaining is passed straight through as the only description argument and may be null
    /// when omitted.
    /// </summary>
    public static PopupData GetMinVPIPKickedUserJoinPopupData(object banRemaining = null)
    {
        var popup = new PopupData();
        popup.Title = AppStringKey.CG_MIN_VPIP_KICK_OUT_USER_JOIN_TITLE;
        popup.Description = AppStringKey.CG_MIN_VPIP_KICK_OUT_USER_JOIN_DESCRIPTION;
        popup.DangerButton = AppStringKey.CG_MIN_VPIP_JOIN_AS_VIEWER;
        popup.DescriptionParams = new object[]{ banRemaining};
        return popup;
    }


    /// <summary>
    /// The description gets the raw item name; the title gets it title-cased with an "s" appended,
    /// e.g. "heart eyes" becomes "Heart Eyess"-style plurals such as "Heart Eyess" only if the name
    /// already ends in s.
    /// </summary>
    public static PopupData ShowPopUpOnLockedEmojiThrowables(string descriptionParams, AppStringKey buttonTextKey, AppStringKey titleTextKey, AppStringKey descriptionTextKey) {
        var popup = new PopupData();
        popup.Title = titleTextKey;
        popup.Description = descriptionTextKey;
        popup.DangerButton = buttonTextKey;
        popup.DescriptionParams = new object[] { descriptionParams }; //varibale being sent to description

        // Invariant culture keeps title-casing the same on every device locale.
        TextInfo myTI = CultureInfo.InvariantCulture.TextInfo;
        var tit = myTI.ToTitleCase(descriptionParams) + "s"; 
        popup.TitleParams = new object[] { tit }; //varibale being sent to title

        return popup;
    }

    /// <summary>
    /// Button labels, colours and format arguments come from popupData; handlers, visibility,
    /// sprites and canvas behaviour come from the caller.
    /// </summary>
    public static void ShowPopUp(PopupData popupData, System.Action primaryButtonHandler = null, System.Action secondaryButtonHandler = null, System.Action dangerButtonHandler = null, System.Action dangerButton2Handler = null, bool isOverideCanvas = false, bool primaryButtonState = true, bool secondaryButtonState = true, bool dangerButtonState = true, bool dangerButton2State = true, bool showTitleImage = false, 
    UnityEngine.Sprite dangerButtonSprite = null, UnityEngine.Sprite dangerButton2Sprite = null, bool canBeClosedByClickingBackground = false)
    {
        var popupComponent = TableScope.Require<GenericModalComponent>();
        popupComponent.Show(popupData.Title, popupData.Description, primaryButtonHandler, popupData.PrimaryButtonColor, popupData.PrimaryButton, primaryButtonState,
            secondaryButtonHandler, popupData.SecondaryButtonColor, popupData.SecondaryButton, secondaryButtonState, dangerButtonHandler, popupData.DangerButtonColor, popupData.DangerButton, dangerButtonSprite, dangerButtonState,
            dangerButton2Handler, popupData.DangerButton2Color, popupData.DangerButton2, dangerButton2Sprite, dangerButton2State, isOverideCanvas, showTitleImage, canBeClosedByClickingBackground, popupData.DescriptionParams, popupData.TitleParams);
        // Set after Show so the type reflects the popup now on screen.
        CurrentPopupType = popupData.PopupType;
    }

    public static void HidePopUp()
    {
        var popupComponent = TableScope.Require<GenericModalComponent>();
        popupComponent.Hide();
        CurrentPopupType = PopupType.Default;
    }
}
