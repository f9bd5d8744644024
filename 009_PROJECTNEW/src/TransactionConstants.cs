/// <summary>
/// Maps transaction button labels, claim states, the waitlist label and numbered error codes to
/// AppStringKey members. Errors nests the error mapping, so callers write
/// TransactionConstants.Errors.Error500.
/// </summary>
public class TransactionConstants
{
    #region Buttons

    public const AppStringKey OK = AppStringKey.TransactionConstant_OkLabel;
    public const AppStringKey Cancel = AppStringKey.TransactionConstant_CancelLabel;
    public const AppStringKey TopUp = AppStringKey.TransactionConstant_TopUp;
    public const AppStringKey BuyIn = AppStringKey.TransactionConstant_BuyIn;
    public const AppStringKey AddCash = AppStringKey.TransactionConstant_AddCash;

    #endregion

    #region Claim Chips
    public const AppStringKey ClaimChips = AppStringKey.TransactionConstant_ClaimChips;
    public const AppStringKey Claimed = AppStringKey.TransactionConstant_Claimed;

    #endregion

    #region Waitlist

    /// <summary>
    /// WaitList is a plain static field rather than const, so it is read at runtime and can be
    /// reassigned.
    /// </summary>
    public static AppStringKey WaitList = AppStringKey.Common_JoinWaitlist;
    #endregion

    #region ErrorMessages

    public class Errors
    {
        public const AppStringKey Error500 = AppStringKey.GameEngine_GameSomethingWentWrong500;

        /// <summary>
        /// Error103 maps to EmptyHolder rather than to a GameEngine_ member.
        /// </summary>
        public const AppStringKey Error103 = AppStringKey.EmptyHolder;
        public const AppStringKey Error102 = AppStringKey.GameEngine_GameSeatReserved102;
        public const AppStringKey Error5008 = AppStringKey.GameEngine_GameReserveSeat5008;
        public const AppStringKey Error_InviteCodeRequired = AppStringKey.TransactionComponent_InvitecodeRequiredError;
        public const AppStringKey Error6012 = AppStringKey.TransactionComponent_InvitecodeError_6012;
        /// <summary>
        /// Error6011 is static readonly, so it is set once when the class initialises instead of at
        /// compile time.
        /// </summary>
        public static readonly AppStringKey Error6011 = AppStringKey.Error6011;
        /// <summary>
        /// Error6013 shares its key with Error_InviteCodeRequired, so both resolve to the same
        /// member.
        /// </summary>
        public const AppStringKey Error6013 = AppStringKey.TransactionComponent_InvitecodeRequiredError;

    }


    #endregion
}
