public class TransactionConstants
{
    #region Buttons

    public const AppStringKey OK = AppStringKey.Transaction_Ok;
    public const AppStringKey Cancel = AppStringKey.Transaction_Cancel;
    public const AppStringKey TopUp = AppStringKey.AddCash_TopUpBtn;
    public const AppStringKey BuyIn = AppStringKey.AddCash_BuyinBtn;
    public const AppStringKey AddCash = AppStringKey.AddCash_AddCashBtn;

    #endregion

    #region Claim Chips
    public const AppStringKey ClaimChips = AppStringKey.ClaimChips_Title;
    public const AppStringKey Claimed = AppStringKey.ClaimChips_Claimed;

    #endregion

    #region Waitlist

    public static AppStringKey WaitList = AppStringKey.Title_WaitingList;
    #endregion

    #region ErrorMessages

    public class Errors
    {
        public const AppStringKey Error500 = AppStringKey.Error500;

        public const AppStringKey Error103 = 0;
        public const AppStringKey Error102 = AppStringKey.Error102;
        public const AppStringKey Error5008 = AppStringKey.Error5008;
        public const AppStringKey Error_InviteCodeRequired = AppStringKey.Error_InviteCodeRequired;
        public const AppStringKey Error6012 = AppStringKey.Error6012;
        public const AppStringKey Error6011 = AppStringKey.Error6011;
        public const AppStringKey Error6013 = AppStringKey.Error6013;

    }


    #endregion
}
