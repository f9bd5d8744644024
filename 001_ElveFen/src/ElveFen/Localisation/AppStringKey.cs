/*
 * Assigns an integer identifier to each localized string through one enum whose members carry no
 * explicit values, so each member's number is its zero-based position in the declaration. The
 * numbering starts at 0 with the placeholder and rises by exactly one per member; regions, blank
 * lines, // lines and attributes add nothing. Those numbers are tied to entry positions in a json
 * string table, so declaration order is the real contract: inserting, deleting or moving a member
 * changes the number of every member after it. Retired keys stay in place, and several keys sit
 * outside their named group near the end, which keeps every earlier number where it was.
 */
using System;
using System.Linq;
using ElveFen.Contracts;
using Newtonsoft.Json;

namespace ElveFen.Localisation
{
    /// <summary>
    /// All Localized Strings from application.
    /// </summary>
    public enum AppStringKey : int
    {
        /// <summary>
        /// default(AppStringKey), and any field of this type that was never assigned, equals this
        /// member with value 0, so an unset key resolves to the placeholder rather than to a real
        /// string. TableName_Holdem, on the next member line, is then 1. Because a cast from int is
        /// not checked, a number past the last member converts to a value that matches no member;
        /// Enum.IsDefined is the standard way to test for that.
        /// </summary>
        EmptyHolder,//Do not remove or change this, it maps with the json enum position.
                    //Manually enum value setting is also restricted. Check with test project before implementing the same.

        #region Common
        TableName_Holdem,
        /// <summary>
        /// TableName_Plo4 is 2 because TableName_Holdem takes 1 right after the placeholder. From
        /// here to Common_MarketsLabel the values rise by one per line, ending at 101. The #region
        /// Common marker above contributes no number, so regions can be renamed, split or merged
        /// freely; only the order of members counts.
        /// </summary>
        TableName_Plo4,
        TableName_Plo5,
        TableName_Texas6,
        TableName_Plo6,
        TableName_SuperHoldem,
        /// <summary>
        /// Common_TableNameWithBlindsLabel and the two keys after it are separate keys at 7, 8 and
        /// 9. Sharing part of a name links them in no way; the text each one shows is whatever the
        /// json entry at its own position holds, so editing one entry leaves the other two
        /// unchanged.
        /// </summary>
        Common_TableNameWithBlindsLabel,
        Common_Texas6PlusTableNameWithBlinds,
        Common_KPokerTableNameWithBlinds,
        Common_ActiveLabel,
        Common_InActiveLabel,
        Common_CheckFoldLabel,
        Common_RaiseLabel,
        Common_CheckLabel,
        Common_AdvanceCheckLabel,
        Common_Rabbit,
        Common_StraddleLabel,
        Common_CallAnyLabel,
        /// <summary>
        /// Keys whose names differ only in part, such as Common_CallWithAmount (19) and
        /// Common_CallLabel (20), or Common_AllInLabelInCaptial (37) and Common_AllInLabel (38),
        /// are still distinct values. Swapping two neighbours like these builds without any error
        /// but swaps which text each one shows, because the value goes with the position and not
        /// with the name.
        /// </summary>
        Common_CallWithAmount,
        Common_CallLabel,
        Common_CfLabel,
        Common_TableClosed,
        Common_PlayNextGame,
        Common_WaitingBlinds,
        Common_FindSeat,
        Common_JoinWaitlist,
        Common_WaitlistCount,
        Common_JoinWaitListMsg1,
        Common_JoinWaitListMsg2,
        Common_PrizeLabel,
        Common_CoinsLabel,
        Common_PlayerLabel,
        Common_PlayersLabel,
        Common_RankLabel,
        Common_PaidLabel,
        Common_LoadingLabel,
        Common_AllInLabelInCaptial,
        Common_AllInLabel,
        Common_FoldLabel,
        Common_JoinNowLabel,
        Common_OkayLabel,
        Common_PotLabel,
        Common_PotWithoutParamLabel,
        Common_RejectLabel,
        Common_AcceptLabel,
        Common_OnceLabel,
        Common_TwiceLabel,
        Common_TwicePlusOne,
        Common_UserLabel,
        Common_UsernameLabel,
        Common_NoteLabel,
        Common_BuyIn,
        /// <summary>
        /// Renaming a member leaves its number unchanged, while moving it changes it. Anything
        /// matched to this enum by number is therefore affected only by moves, inserts and
        /// deletions, whereas source references are affected only by renames. Names are used here
        /// exactly as they are spelled.
        /// </summary>
        Common_MineUserLable,
        Common_NewLable,
        Common_PlayerEmptySeatText,
        Common_CurrentLabel,
        Common_PreviousLabel,
        Common_CurrentBalanceLabel,
        Common_BalanceLabel,
        Common_CashLabel,
        Common_TableSpecsKnowMoreText,
        Common_NotApplicable,
        Common_BreakTimelabel,
        Common_TournamentSummary,
        Common_ViewTournamentSummary,
        Common_ChipLeadersLabel,
        Common_StackLabel,
        Common_PayoutLabel,
        Common_SeatLabel,
        Common_CurrentTableLabel,
        Common_LevelLabel,
        Common_PlacesPaidLabel,
        Common_FirstPrizeLabel,
        Common_NextPrizeLabel,
        Common_LateRegLabel,
        Common_AvgStackLabel,
        Common_MinStackLabel,
        Common_MoneyJumpLabel,
        Common_PlayerLeftLabel,
        Common_NextLevelLabel,
        Common_NextBreakLabel,
        Common_TotalPrizeLabel,
        Common_1stPlaceLabel,
        Common_EntrantsLabel,
        Common_ReEntriesLabel,
        Common_PayJumpLabel,
        Common_LargestLabel,
        Common_AverageLabel,
        Common_SmallestLabel,
        Common_FinalLevelLabel,
        Common_MyRankLabel,
        Common_RankBracketLabel,
        Common_ReconnectingLabel,
        Common_ShiftNewTableLabel,
        Common_ModalWinnerText,
        Common_BetLabel,
        Common_CasinoLabel,
        Common_LiveCasinoLabel,
        Common_SportsBookLabel,
        Common_NPlayer,
        /// <summary>
        /// Common_MarketsLabel closes the Common group at 101. A new Common key inserted after it
        /// would take 101 or 102 and push TableSettings_TableSettingsText, now 102, up by one along
        /// with every later member. Common_ViewAll, declared much further down at 820, shares the
        /// Common prefix but sits after all earlier groups, so its place leaves their numbers as
        /// they are.
        /// </summary>
        Common_MarketsLabel,
        #endregion

        #region TableSettings
        /// <summary>
        /// TableSettings keys run from 102 to 104. This group, TileTablesConfig (105 to 108) and
        /// RabbitConfig (109) are small regions that serve only as reading aids; collapsing or
        /// deleting the #region lines would not alter a single value.
        /// </summary>
        TableSettings_TableSettingsText,
        TableSettings_TableThemesText,
        TableSettings_QuickThemeSelectTitle,
        #endregion

        #region TileTablesConfig
        TileTablesConfig_TileTables,
        TileTablesConfig_CascadeTables,
        TileTablesConfig_FullSize,
        TileTablesConfig_StandardSize,
        #endregion

        #region RabbitConfig
        RabbitConfig_RabbitUsedMsgInfo,
        #endregion

        #region Banking
        /// <summary>
        /// TransactionComponent_Balance opens the Banking region at 110. The region name and the
        /// member prefix differ, and neither feeds into numbering. The blank line and the two //
        /// lines further down add no numbers either, so the keys in this region run from 110 to 118
        /// without a gap.
        /// </summary>
        TransactionComponent_Balance,
        TransactionComponent_Enteramount,
        TransactionComponent_Min,
        TransactionComponent_Max,

        TransactionComponent_ConfigureBuyInPref,
        TransactionComponent_DefaultBuyInSettings,
        //Buyin validation error messages
        TransactionComponent_InvitecodeRequiredError,
        //Inviate code error
        TransactionComponent_InvitecodeDescription,
        /// <summary>
        /// The trailing 6012 is part of the identifier only. This member's value is its position,
        /// 118, so casting the number 6012 to AppStringKey does not produce this member. Any
        /// numeric code coming from elsewhere has to be mapped to the key by name or by an explicit
        /// table.
        /// </summary>
        TransactionComponent_InvitecodeError_6012,
        #endregion

        #region LeaderBoardDrawer
        /// <summary>
        /// The LeaderBoard drawer, icon and notification groups together cover 119 to 128.
        /// LeaderBoardDrawer_EmptyState (121) and SplashPotDrawer_EmptyState (135) share a suffix
        /// but are unrelated values, each pointing at its own json entry.
        /// </summary>
        LeaderBoardDrawer_MainTitle,
        LeaderBoardDrawer_StandingsText,
        LeaderBoardDrawer_EmptyState,
        LeaderBoardDrawer_EmptyStateDescription,
        #endregion

        #region LeaderBoardIcon
        LeaderBoardIcon_JustWonText,
        LeaderBoardIcon_TimeLeftText,
        LeaderBoardIcon_MyRank,
        LeaderBoardIcon_MovedUp,
        LeaderBoardIcon_MovedDown,
        #endregion

        #region LeaderBoardNotification
        LeaderBoardNotification_LoadingLeaderBoardText,
        #endregion

        #region SplashPotDrawer
        /// <summary>
        /// SplashPotDrawer keys take 129 to 136. Like the leaderboard drawer, this group ends with
        /// an EmptyState key followed by its EmptyStateDescription key, so within each group the
        /// description sits exactly one position after its state key.
        /// </summary>
        SplashPotDrawer_MainTitle,
        SplashPotDrawer_Last24HoursText,
        SplashPotDrawer_SplashPoolText,
        SplashPotDrawer_TotalDropText,
        SplashPotDrawer_DropCountText,
        SplashPotDrawer_ViewAllSplashBtnText,
        SplashPotDrawer_EmptyState,
        SplashPotDrawer_EmptyStateDescription,
        #endregion

        #region TableOptions
        /// <summary>
        /// The TableOptions region holds keys with three different prefixes, HandHistory,
        /// DealerChat and GameResultDrawer, at 137 to 148. The prefix is just part of each name;
        /// keys in one region can carry any prefix, and their values come only from their position.
        /// </summary>
        HandHistory_MainTableIconTooltip,
        DealerChat_MainTableIconTooltip,
        GameResultDrawer_MainTableIconTooltip,
        GameResultDrawer_MainTitle,
        GameResultDrawer_GameResultTab_Title,
        GameResultDrawer_GameResultTab_ActivePlayersTitleNew,
        GameResultDrawer_GameResultTab_PlayerClmTitle,
        GameResultDrawer_GameResultTab_BuyInClmTitle,
        GameResultDrawer_GameResultTab_WinningsClmTitle,
        GameResultDrawer_GameResultTab_Offloaded,
        GameResultDrawer_TableSpecificationTab_Title,
        GameResultDrawer_EmptyState,
        #endregion

        #region ChatDrawer
        /// <summary>
        /// ChatDrawer keys run from 149 to 155. SubMenu and ChatBubbleMenu are parts of the member
        /// names, not nested types, so ChatDrawer_SubMenu_EmptyState (153) is an ordinary member
        /// between its neighbours.
        /// </summary>
        ChatDrawer_InputFieldPlaceHolder,
        ChatDrawer_SubMenu_MuteSpectatorChatOptn,
        ChatDrawer_SubMenu_HideChatBubbleOptn,
        ChatDrawer_SubMenu_MuteAllChatOptn,
        ChatDrawer_SubMenu_EmptyState,
        ChatDrawer_ChatBubbleMenu_ReplyOptn,
        ChatDrawer_ChatBubbleMenu_Copy,
        #endregion

        #region HudStatsConstant
        /// <summary>
        /// The ten HudStatsConstant keys take 156 to 165. Each is independent of the similarly
        /// named GameStatsPrompt_GameStatDescriptions keys further down (632 to 647), so the same
        /// stat can have two different texts depending on which key a caller uses.
        /// </summary>
        HudStatsConstant_InfoPanel_DescriptionVpip,
        HudStatsConstant_InfoPanel_DescriptionPfr,
        HudStatsConstant_InfoPanel_DescriptionSteal,
        HudStatsConstant_InfoPanel_DescriptionCheckRaise,
        HudStatsConstant_InfoPanel_DescriptionThreeBet,
        HudStatsConstant_InfoPanel_DescriptionFoldToThreeBet,
        HudStatsConstant_InfoPanel_DescriptionCbet,
        HudStatsConstant_InfoPanel_DescriptionFoldToCbet,
        HudStatsConstant_InfoPanel_DescriptionWsd,
        HudStatsConstant_InfoPanel_DescriptionWtsd,
        #endregion

        #region BubbleProtectionConfig
        BubbleProtectionConfig_BubbleIconToolTip,
        BubbleProtectionConfig_BubbleShieldToolTip,
        #endregion

        #region PopupConstant
        /// <summary>
        /// Similar wording in different groups gives separate positions: Common_OkayLabel is 41,
        /// PopupConstant_Ok is 169 and TransactionConstant_OkLabel is 194. Changing the json text
        /// at one of these positions does not change the others. The PopupConstant group as a whole
        /// runs from 168 to 193.
        /// </summary>
        PopupConstant_Alert,
        PopupConstant_Ok,
        PopupConstant_Cancel,
        PopupConstant_Yes,
        PopupConstant_AutoSitOutTitle,
        PopupConstant_JoinNow,
        PopupConstant_RebuyTitle,
        PopupConstant_RebuyDescription,
        PopupConstant_ClaimChips,
        PopupConstant_ClaimedChips,
        PopupConstant_AddCash,
        PopupConstant_TopUp,
        PopupConstant_LeaveSeat,
        PopupConstant_LeaveExit,
        PopupConstant_LeaveSeatMsg,
        PopupConstant_WindowCloseMsg,
        PopupConstant_AutoSitOutMsg,
        PopupConstant_WinnerBigPot,
        PopupConstant_WinnerBigHandStrength,
        PopupConstant_WinnerBlindsText,
        PopupConstant_Retry,
        PopupConstant_Close,
        PopupConstant_FoldAlertTitle,
        PopupConstant_FoldAlertMsg,
        PopupConstant_Fold,
        PopupConstant_Check,
        #endregion

        #region TransactionConstant
        /// <summary>
        /// TransactionConstant keys run from 194 to 200 and repeat words also used under
        /// PopupConstant, for example TopUp (196 here, 179 there) and AddCash (198 here, 178
        /// there). Enum member names must be unique, so the group prefix is what keeps these pairs
        /// apart.
        /// </summary>
        TransactionConstant_OkLabel,
        TransactionConstant_CancelLabel,
        TransactionConstant_TopUp,
        TransactionConstant_BuyIn,
        TransactionConstant_AddCash,
        TransactionConstant_Claimed,
        TransactionConstant_ClaimChips,
        #endregion

        #region TournamentRebugPopup
        /// <summary>
        /// TournamentRebugPopup keys take 201 to 205 and are referenced by this exact spelling.
        /// Renaming the prefix would keep all five numbers but would break every source reference
        /// until those references are updated too.
        /// </summary>
        TournamentRebugPopup_Title,
        TournamentRebugPopup_CancelButton,
        TournamentRebugPopup_RebuyButton,
        TournamentRebugPopup_SelectMethodLabel,
        TournamentRebugPopup_StartingChipsLabel,
        #endregion

        #region TournamentMiniLobbyNotification
        /// <summary>
        /// TournamentMiniLobbyNotification keys run from 206 to 216. The three WonGoldenBounty keys
        /// at 213, 214 and 215 are separate members; a caller picks one of them by name, so their
        /// order here fixes only their numbers.
        /// </summary>
        TournamentMiniLobbyNotification_NewChipLeader,
        TournamentMiniLobbyNotification_JoinedTournament,
        TournamentMiniLobbyNotification_PayoutLevelUnlocked,
        TournamentMiniLobbyNotification_MovedToTop10Ranks,
        TournamentMiniLobbyNotification_MovedUpToRank,
        TournamentMiniLobbyNotification_MovedDownToRank,
        TournamentMiniLobbyNotification_LeftForITM,
        TournamentMiniLobbyNotification_WonGoldenBounty_SinglePlayer,
        TournamentMiniLobbyNotification_WonGoldenBounty_TwoPlayerPlayer,
        TournamentMiniLobbyNotification_WonGoldenBounty_MultiPlayerPlayer,
        TournamentMiniLobbyNotification_InTheMoneyGoldenBounty,
        #endregion

        #region TournamentConstant
        /// <summary>
        /// TournamentConstant is the largest of the early groups, with 54 members from 217 to 270.
        /// Adding a key inside this run would shift every later member, from
        /// GameEngine_GameSomethingWentWrong500 (271) through the final member (838).
        /// </summary>
        TournamentConstant_HandStartPopupMessage,
        TournamentConstant_BlindsUpPopupHeader,
        TournamentConstant_HandForHandHeader,
        TournamentConstant_HandForHandFinalTableHeader,
        TournamentConstant_TournamentCancelledHeader,
        TournamentConstant_TournamentPausedHeader,
        TournamentConstant_TableShiftedHeader,
        TournamentConstant_BlindRollbackHeader,
        TournamentConstant_BlindForwardHeader,
        TournamentConstant_DealAcceptedMessage,
        TournamentConstant_TournamentBreakMessage,
        TournamentConstant_TournamentFinishedMessgae,
        TournamentConstant_TournamentStartMessage,
        TournamentConstant_TournamentRebuyMessgae,
        TournamentConstant_TournamentCancelledMessgae,
        TournamentConstant_TournamentPausedMessage,
        TournamentConstant_TournamentShiftedMessage,
        TournamentConstant_PreBreakMessage,
        TournamentConstant_TablePausedForBalancing,
        TournamentConstant_NextBreakStartsInText,
        TournamentConstant_RankText,
        TournamentConstant_InTheMoney,
        TournamentConstant_HandForHand,
        TournamentConstant_LateRegAvailable,
        TournamentConstant_LateRegClosed,
        TournamentConstant_TournamentTable,
        TournamentConstant_RebuySuccess,
        TournamentConstant_RebuyFailed,
        TournamentConstant_WinnerPopupSaved,
        TournamentConstant_ItmNotificationMessgae,
        TournamentConstant_IcmPayoutMessage,
        TournamentConstant_DealRejectMessage,
        TournamentConstant_OnBreakMiniLobbyMessage,
        TournamentConstant_WaitingForOtherHands,
        TournamentConstant_RebuyLastLevelMessage,
        TournamentConstant_MultiDayFinalLevelMessage,
        TournamentConstant_TournamentPaused,
        TournamentConstant_TournamentPausedWithTime,
        TournamentConstant_PlayerMustSurviveTemplate,
        TournamentConstant_QualifierCompleted,
        TournamentConstant_BlindRollBackMessage,
        TournamentConstant_BlindForwardMessage,
        TournamentConstant_BlindRollbackDescription,
        TournamentConstant_BlindRollbackInfoIconTitle,
        TournamentConstant_BlindRollbackInfoIconButtonText,
        TournamentConstant_DefaultTicketNudgeMessage,
        TournamentConstant_ReentriesText,
        TournamentConstant_DealHeader,
        TournamentConstant_FtBreakHeader,
        TournamentConstant_BreakClockHeaderText,
        TournamentConstant_BreakClockHeaderMsg,
        TournamentConstant_WillResumeOn,
        TournamentConstant_EndsAt,
        TournamentConstant_EndTime,
        #endregion

        #region GameEngine
        /// <summary>
        /// The digits at the end of these names, such as 500, 102 or 6009, belong to the identifier
        /// only: GameEngine_GameSomethingWentWrong500 is 271 and GameEngine_GameSeatReserved102 is
        /// 272. The same digits recur across families, for example 5001 in Topup (276), WaitingList
        /// (284) and ReserveSeat (297), and each is a separate key.
        /// </summary>
        GameEngine_GameSomethingWentWrong500,
        GameEngine_GameSeatReserved102,
        GameEngine_GameThrowObject6009,
        GameEngine_GameThrowObject6008,
        GameEngine_GameTopupPending,
        GameEngine_GameTopup5001,
        GameEngine_GameTopup5008,
        GameEngine_GameTopup5013,
        GameEngine_GameTopup5014,
        GameEngine_GameTopupDescription5014,
        GameEngine_GameTopup5015,
        GameEngine_GameTopup5002,
        GameEngine_GameTopup5011,
        /// <summary>
        /// WaitingList, ReserveSeat and TakeSeat each declare the same thirteen suffixes in the
        /// same order, so matching keys are exactly 13 apart: GameEngine_GameWaitingList5020 is
        /// 285, GameEngine_GameReserveSeat5020 is 298 and GameEngine_GameTakeSeat5020 is 311. That
        /// spacing holds only while the three lists stay the same length and order.
        /// </summary>
        GameEngine_GameWaitingList5001,
        GameEngine_GameWaitingList5020,
        GameEngine_GameWaitingList5006,
        GameEngine_GameWaitingList5007,
        GameEngine_GameWaitingList5004,
        GameEngine_GameWaitingList5008,
        GameEngine_GameWaitingList6002,
        GameEngine_GameWaitingList6004,
        GameEngine_GameWaitingList6005,
        GameEngine_GameWaitingList6006,
        GameEngine_GameWaitingList6013,
        GameEngine_GameWaitingList6014,
        GameEngine_GameWaitingList6015,
        GameEngine_GameReserveSeat5001,
        GameEngine_GameReserveSeat5020,
        GameEngine_GameReserveSeat5006,
        GameEngine_GameReserveSeat5007,
        GameEngine_GameReserveSeat5004,
        GameEngine_GameReserveSeat5008,
        GameEngine_GameReserveSeat6002,
        GameEngine_GameReserveSeat6004,
        GameEngine_GameReserveSeat6005,
        GameEngine_GameReserveSeat6006,
        GameEngine_GameReserveSeat6013,
        GameEngine_GameReserveSeat6014,
        GameEngine_GameReserveSeat6015,
        GameEngine_GameTakeSeat5001,
        GameEngine_GameTakeSeat5020,
        GameEngine_GameTakeSeat5006,
        GameEngine_GameTakeSeat5007,
        GameEngine_GameTakeSeat5004,
        GameEngine_GameTakeSeat5008,
        GameEngine_GameTakeSeat6002,
        GameEngine_GameTakeSeat6004,
        GameEngine_GameTakeSeat6005,
        GameEngine_GameTakeSeat6006,
        GameEngine_GameTakeSeat6013,
        GameEngine_GameTakeSeat6014,
        GameEngine_GameTakeSeat6015,
        GameEngine_GameRabbitRunNew6006,
        GameEngine_GameExtraTurnTimeRequest5001,
        GameEngine_GameExtraTurnTimeRequest5016,
        GameEngine_GameExtraTurnTimeRequest5009,
        GameEngine_GameExtraTurnTimeRequest5017,
        GameEngine_GameExtraTurnTimeRequest6007,

        /// <summary>
        /// The blank line above does not reserve a number. GameEngine_TournamentGameRebuy5009
        /// directly follows GameEngine_GameExtraTurnTimeRequest6007 (328) as 329, and the region
        /// closes with GameEngine_GameTakeSeatPlayerNotAllowed at 335.
        /// </summary>
        GameEngine_TournamentGameRebuy5009,
        GameEngine_TournamentGameRebuy5022,
        GameEngine_TournamentGameRebuy5023,
        GameEngine_TournamentGameRebuy5024,
        GameEngine_TournamentGameRebuy5011,
        GameEngine_GameTakeSeatRestrictedTable,
        GameEngine_GameTakeSeatPlayerNotAllowed,
        #endregion

        #region GameEngineMessages
        /// <summary>
        /// Names here have a group and a subgroup (Topup, OffloadChips, Chatting,
        /// TournamentMessage). The blank lines between the subgroups are cosmetic, so this region
        /// is one unbroken run from 336 to 362.
        /// </summary>
        GameEngineMessages_Topup_TopupSuccess,
        GameEngineMessages_Topup_TopupFailed,
        GameEngineMessages_Topup_TopupPending,
        GameEngineMessages_Topup_AutoTopUpFail,
        GameEngineMessages_Topup_BalanceLessThanMinBuyin,
        GameEngineMessages_Topup_MaxBuyInExceed,

        GameEngineMessages_OffloadChips_OffloadChipsAway,
        GameEngineMessages_OffloadChips_OffloadFailed,

        GameEngineMessages_Chatting_SpectatorChatDisabled,
        GameEngineMessages_Chatting_UserChatMessageDisabled,
        GameEngineMessages_Chatting_ChatDisabled,

        GameEngineMessages_TournamentMessage_DealMakingFinished,
        GameEngineMessages_TournamentMessage_DealRejected,
        GameEngineMessages_TournamentMessage_DealMakingFinishAndContinue,
        GameEngineMessages_TournamentMessage_DealIsInProgress,
        GameEngineMessages_TournamentMessage_ToruneyEnd,
        GameEngineMessages_TournamentMessage_TourneyFinish,
        GameEngineMessages_TournamentMessage_InitTourneyPause,
        GameEngineMessages_TournamentMessage_MtdFinalBlindLevelReach,
        GameEngineMessages_TournamentMessage_BustoutPlayersRemovalAfterHFH,
        GameEngineMessages_TournamentMessage_TourneyPaused,
        GameEngineMessages_TournamentMessage_TourneyPausedForMergeBalance,

        GameEngineMessages_TournamentMessage_RebuyClosed,
        GameEngineMessages_TournamentMessage_RebuyEligibleMessage,
        /// <summary>
        /// This key shares its last words with TournamentConstant_InTheMoney (238) but is a
        /// different key at 359. Likewise,
        /// GameEngineMessages_TournamentMessage_TournamentCancelledMessage (360) and
        /// GameEngineMessages_TournamentMessage_TournamentCancelled (362) are two distinct
        /// positions with two json entries.
        /// </summary>
        GameEngineMessages_TournamentMessage_InTheMoney,
        GameEngineMessages_TournamentMessage_TournamentCancelledMessage,

        GameEngineMessages_TournamentMessage_TournamentCancelled,

        #endregion

        #region AppStaticConfig
        /// <summary>
        /// Names in this region are built from several underscore-separated parts: a config name,
        /// then a section, then a field. That nesting exists only in the names. All 200 members
        /// from 363 to 562 form one flat run of values, and the blank lines between configs add
        /// nothing.
        /// </summary>
        AppStaticConfig_BadBeatCounterConfig_BbcFaqs_Title,
        AppStaticConfig_BadBeatCounterConfig_BbcFaqs_Description0,
        AppStaticConfig_BadBeatCounterConfig_BbcFaqs_Description1,
        AppStaticConfig_BadBeatCounterConfig_BbcFaqs_Description2,
        AppStaticConfig_BadBeatCounterConfig_BbcFaqs_Description3,

        /// <summary>
        /// The eight ChatPhrases members take 368 to 375 in order. Because their values are
        /// consecutive, ChatPhrases_0 plus 3 equals ChatPhrases_3 (371), but that arithmetic holds
        /// only while the eight stay adjacent and in this order.
        /// </summary>
        AppStaticConfig_ChatConfig_ChatPhrases_0,
        AppStaticConfig_ChatConfig_ChatPhrases_1,
        AppStaticConfig_ChatConfig_ChatPhrases_2,
        AppStaticConfig_ChatConfig_ChatPhrases_3,
        AppStaticConfig_ChatConfig_ChatPhrases_4,
        AppStaticConfig_ChatConfig_ChatPhrases_5,
        AppStaticConfig_ChatConfig_ChatPhrases_6,
        AppStaticConfig_ChatConfig_ChatPhrases_7,

        AppStaticConfig_StraddleConfig_TableSpecInfo_FeatureName,
        AppStaticConfig_StraddleConfig_TableSpecInfo_DescriptionText,

        AppStaticConfig_MustShowConfig_TableSpecInfo_FeatureName,
        AppStaticConfig_MustShowConfig_TableSpecInfo_DescriptionText,
        AppStaticConfig_MustShowConfig_InfoPopUp_TitleText,
        AppStaticConfig_MustShowConfig_InfoPopUp_MustShowDescriptionText,
        AppStaticConfig_MustShowConfig_InfoPopUp_CardDescriptionText,
        AppStaticConfig_MustShowConfig_InfoPopUp_UserDescriptionText,
        AppStaticConfig_MustShowConfig_InfoPopUp_ActionButtonText,

        AppStaticConfig_NoLimpConfig_TableSpecInfo_FeatureName,
        AppStaticConfig_NoLimpConfig_TableSpecInfo_DescriptionText,
        AppStaticConfig_NoLimpConfig_InfoPopUp_TitleText,
        AppStaticConfig_NoLimpConfig_InfoPopUp_IntroText,
        AppStaticConfig_NoLimpConfig_InfoPopUp_Header1Text,
        AppStaticConfig_NoLimpConfig_InfoPopUp_DescriptionText1,
        AppStaticConfig_NoLimpConfig_InfoPopUp_DescriptionText2,
        AppStaticConfig_NoLimpConfig_InfoPopUp_NoteText,
        AppStaticConfig_NoLimpConfig_InfoPopUp_ActionButtonText,

        AppStaticConfig_AnteConfig_TableSpecInfo_FeatureName,
        AppStaticConfig_AnteConfig_TableSpecInfo_AmountText,

        AppStaticConfig_AntibankingConfig_TableSpecInfo_FeatureName,
        AppStaticConfig_AntibankingConfig_TableSpecInfo_DescriptionText,
        AppStaticConfig_AntibankingConfig_TableSpecInfo_TimeText,
        AppStaticConfig_AntibankingConfig_TableSpecInfo_TimeInMinutesText,

        AppStaticConfig_Cgwc_TableSpecInfo_FeatureName,
        AppStaticConfig_Cgwc_TableSpecInfo_DescriptionText,
        AppStaticConfig_Cgwc_InfoPopUp_TitleText,
        AppStaticConfig_Cgwc_InfoPopUp_DescriptionText,
        AppStaticConfig_Cgwc_StandingsPanelInfo_PointsLabel,
        AppStaticConfig_Cgwc_StandingsPanelInfo_HandsLabel,
        AppStaticConfig_Cgwc_StandingsPanelInfo_FooterInfo,

        AppStaticConfig_ChipsOffloadConfig_ChipsOffloadInfo_Title,
        AppStaticConfig_ChipsOffloadConfig_ChipsOffloadInfo_Description,
        AppStaticConfig_ChipsOffloadConfig_ChipsOffloadInfo_Note,
        AppStaticConfig_ChipsOffloadConfig_ChipsOffloadInfo_NoteMsg0,
        AppStaticConfig_ChipsOffloadConfig_ChipsOffloadInfo_NoteMsg1,
        AppStaticConfig_ChipsOffloadConfig_ChipsOffloadInfo_NotesData,
        AppStaticConfig_ChipsOffloadConfig_ChipsOffloadInfo_Okay,
        AppStaticConfig_ChipsOffloadConfig_ChipsOffloadWinnings_OffloadChips,
        AppStaticConfig_ChipsOffloadConfig_ChipsOffloadWinnings_ResetStack,
        AppStaticConfig_ChipsOffloadConfig_ChipsOffloadWinnings_WinnerText,
        AppStaticConfig_ChipsOffloadConfig_ChipsOffloadWinnings_NoteMsg,
        AppStaticConfig_ChipsOffloadConfig_ChipsOffloadWinnings_AutoOffload,
        AppStaticConfig_ChipsOffloadConfig_ChipsOffloadWinnings_TransferChips,
        AppStaticConfig_ChipsOffloadConfig_ChipsOffloadWinnings_OffloadSuccessText,
        AppStaticConfig_ChipsOffloadConfig_TableSpecInfo_FeatureName,
        AppStaticConfig_ChipsOffloadConfig_TableSpecInfo_DescriptionText,
        AppStaticConfig_ChipsOffloadConfig_TableSpecInfo_WinTransferLimits,

        AppStaticConfig_EvcashoutConfig_TableMessage,
        AppStaticConfig_EvcashoutConfig_TableSpecInfo_FeatureName,
        AppStaticConfig_EvcashoutConfig_TableSpecInfo_DescriptionText,
        AppStaticConfig_EvcashoutConfig_TableSpecInfo_MinimumPotText,
        AppStaticConfig_EvcashoutConfig_TableSpecInfo_UpperThresholdText,
        AppStaticConfig_EvcashoutConfig_TableSpecInfo_MinPotToolTipText,
        AppStaticConfig_EvcashoutConfig_TableSpecInfo_UpperThresholdToolTipText,
        AppStaticConfig_EvcashoutConfig_TableSpecInfo_DescriptionText2,
        AppStaticConfig_EvcashoutConfig_TableSpecInfo_NoteText,
        AppStaticConfig_EvcashoutConfig_PlayerMessage_EvAccepted,
        AppStaticConfig_EvcashoutConfig_PlayerMessage_EvRejected,

        AppStaticConfig_RitMultipleTimes_TableAnimationRun_RunningText,
        AppStaticConfig_RitMultipleTimes_TableSpecInfo_FeatureName,
        AppStaticConfig_RitMultipleTimes_TableSpecInfo_TableTypeText,
        AppStaticConfig_RitMultipleTimes_TableSpecInfo_UpperThresholdToolTipText,
        AppStaticConfig_RitMultipleTimes_TableSpecInfo_MinPotToolTipText,
        AppStaticConfig_RitMultipleTimes_TableSpecInfo_InteractiveRITStartDescription,
        AppStaticConfig_RitMultipleTimes_TableSpecInfo_InteractiveRITOnceDescription,
        AppStaticConfig_RitMultipleTimes_TableSpecInfo_InteractiveRITTwiceDescription,
        AppStaticConfig_RitMultipleTimes_TableSpecInfo_InteractiveRITTwicePlusOneDescription,
        AppStaticConfig_RitMultipleTimes_TableSpecInfo_RITCompulsoryTwiceDescription,
        AppStaticConfig_RitMultipleTimes_TableSpecInfo_RITCompulsoryTwicePlusOneDescription,
        AppStaticConfig_RitMultipleTimes_TableSpecInfo_InteractiveRITEndDescription,
        AppStaticConfig_RitMultipleTimes_TableMessage_CurrentlyDeciding,
        AppStaticConfig_RitMultipleTimes_TableMessage_WantsToRun,
        AppStaticConfig_RitMultipleTimes_TableMessage_DisabledRITByOne,
        AppStaticConfig_RitMultipleTimes_TableMessage_DisabledRITByBoth,

        /// <summary>
        /// The ten HandDetails messages occupy 451 to 460, one per line. The HandStrength group
        /// further down pairs each name with its Description key instead, so there a name and its
        /// description are one apart and consecutive names are two apart (HandStrength_HighCard
        /// 650, HandStrength_OnePair 652).
        /// </summary>
        AppStaticConfig_GameTableConfig_HandDetails_HighCardMessage,
        AppStaticConfig_GameTableConfig_HandDetails_OnePairMessage,
        AppStaticConfig_GameTableConfig_HandDetails_TwoPairMessage,
        AppStaticConfig_GameTableConfig_HandDetails_ThreeOfAKindMessage,
        AppStaticConfig_GameTableConfig_HandDetails_StraightMessage,
        AppStaticConfig_GameTableConfig_HandDetails_FlushMessage,
        AppStaticConfig_GameTableConfig_HandDetails_FullHouseMessage,
        AppStaticConfig_GameTableConfig_HandDetails_FourOfAKindMessage,
        AppStaticConfig_GameTableConfig_HandDetails_StraightFlushMessage,
        AppStaticConfig_GameTableConfig_HandDetails_RoyalFlushMessage,

        AppStaticConfig_GameTableConfig_WinnerPopupSharingMessages_BigHandStrength,
        AppStaticConfig_GameTableConfig_WinnerPopupSharingMessages_BigPot,

        AppStaticConfig_PracticeGamesConfig_DailyClaimChips,

        /// <summary>
        /// ShowUserCardsOnTurnInfo0 to ShowUserCardsOnTurnInfo7 run from 464 to 471. As with the
        /// chat phrases, the trailing digit matches the offset from the first of the eight only
        /// while none is added, removed or reordered.
        /// </summary>
        AppStaticConfig_ShowUserCardsOnTurnConfig_ShowUserCardsOnTurnInfo0,
        AppStaticConfig_ShowUserCardsOnTurnConfig_ShowUserCardsOnTurnInfo1,
        AppStaticConfig_ShowUserCardsOnTurnConfig_ShowUserCardsOnTurnInfo2,
        AppStaticConfig_ShowUserCardsOnTurnConfig_ShowUserCardsOnTurnInfo3,
        AppStaticConfig_ShowUserCardsOnTurnConfig_ShowUserCardsOnTurnInfo4,
        AppStaticConfig_ShowUserCardsOnTurnConfig_ShowUserCardsOnTurnInfo5,
        AppStaticConfig_ShowUserCardsOnTurnConfig_ShowUserCardsOnTurnInfo6,
        AppStaticConfig_ShowUserCardsOnTurnConfig_ShowUserCardsOnTurnInfo7,

        AppStaticConfig_SplashThePotConfig_RulesModalIntroData_RulesContentDescription,
        AppStaticConfig_SplashThePotConfig_RulesModalIntroData_FooterDescription,
        AppStaticConfig_SplashThePotConfig_MegaSplashFaqs_Title,
        AppStaticConfig_SplashThePotConfig_MegaSplashFaqs_Description0,
        AppStaticConfig_SplashThePotConfig_MegaSplashFaqs_Description1,
        AppStaticConfig_SplashThePotConfig_TableSpecInfo_FeatureName,
        AppStaticConfig_SplashThePotConfig_TableSpecInfo_DescriptionText,
        AppStaticConfig_SplashThePotConfig_TableSpecInfo_SharedSplashText,
        AppStaticConfig_SplashThePotConfig_MegaSplashWinnerPopUp_ModalWinnerText,

        /// <summary>
        /// BombPotConfig holds 24 keys, 481 to 504, across InfoPopup, RulesModalData,
        /// GameResultInfo and TableSpecInfo parts. The Fixed and Variable keys in GameResultInfo
        /// and in TableSpecInfo are separate members, so each display gets its own json text.
        /// </summary>
        AppStaticConfig_BombPotConfig_InfoPopup_Title,
        AppStaticConfig_BombPotConfig_InfoPopup_Description,
        AppStaticConfig_BombPotConfig_RulesModalData_Title,
        AppStaticConfig_BombPotConfig_RulesModalData_PrimaryButtonText,
        AppStaticConfig_BombPotConfig_RulesModalData_BombPotTitle,
        AppStaticConfig_BombPotConfig_RulesModalData_BombPotDescriptionText,
        AppStaticConfig_BombPotConfig_RulesModalData_DoubleBoardTitle,
        AppStaticConfig_BombPotConfig_RulesModalData_DoubleBoardDescriptionText,
        AppStaticConfig_BombPotConfig_RulesModalData_FooterDescription,
        AppStaticConfig_BombPotConfig_GameResultInfo_BombPotFrequency,
        AppStaticConfig_BombPotConfig_GameResultInfo_BombPotFixedFrequency,
        AppStaticConfig_BombPotConfig_GameResultInfo_BombPotVariableFrequency,
        AppStaticConfig_BombPotConfig_GameResultInfo_BombPotFrequencyDescription,
        AppStaticConfig_BombPotConfig_GameResultInfo_BombPotFixedAnte,
        AppStaticConfig_BombPotConfig_GameResultInfo_BombPotVariableAnte,
        AppStaticConfig_BombPotConfig_GameResultInfo_BombPotAnteDescription,
        AppStaticConfig_BombPotConfig_TableSpecInfo_FeatureName,
        AppStaticConfig_BombPotConfig_TableSpecInfo_FixedAnte,
        AppStaticConfig_BombPotConfig_TableSpecInfo_VariableAnte,
        AppStaticConfig_BombPotConfig_TableSpecInfo_FixedFrequency,
        AppStaticConfig_BombPotConfig_TableSpecInfo_RandomFrequency,
        AppStaticConfig_BombPotConfig_TableSpecInfo_FrequencyText,
        AppStaticConfig_BombPotConfig_TableSpecInfo_AnteText,
        AppStaticConfig_BombPotConfig_TableSpecInfo_DescriptionText,

        AppStaticConfig_TableLagMonitorConfig_BenchmarkDescription,
        AppStaticConfig_TableLagMonitorConfig_ModalHeading,
        AppStaticConfig_TableLagMonitorConfig_ModalPrimaryCTA,
        /// <summary>
        /// The network quality keys come in Message and Label pairs, Excellent through Bad, at 508
        /// to 515. Each Label is one after its Message, and each quality is two after the previous
        /// one, while the pairs stay in this order.
        /// </summary>
        AppStaticConfig_TableLagMonitorConfig_NetworkQualityVsConfig_Excellent_Message,
        AppStaticConfig_TableLagMonitorConfig_NetworkQualityVsConfig_Excellent_Label,
        AppStaticConfig_TableLagMonitorConfig_NetworkQualityVsConfig_Good_Message,
        AppStaticConfig_TableLagMonitorConfig_NetworkQualityVsConfig_Good_Label,
        AppStaticConfig_TableLagMonitorConfig_NetworkQualityVsConfig_Average_Message,
        AppStaticConfig_TableLagMonitorConfig_NetworkQualityVsConfig_Average_Label,
        AppStaticConfig_TableLagMonitorConfig_NetworkQualityVsConfig_Bad_Message,
        AppStaticConfig_TableLagMonitorConfig_NetworkQualityVsConfig_Bad_Label,

        AppStaticConfig_TimeBankCounterConfig_PreFlopDescription,

        AppStaticConfig_WarningConfig_WarningMsg,

        AppStaticConfig_MyTicketsConfig_TableNudgeMessage,

        AppStaticConfig_RitBottomSheetInfoConfig_HeaderText,
        AppStaticConfig_RitBottomSheetInfoConfig_TitleText,
        /// <summary>
        /// TitleText0, DescriptionText0 and their 1 and 2 counterparts are interleaved, so
        /// BottomSheetInfoDataList_TitleText1 (523) is two after TitleText0 (521), and each
        /// description is one after its title.
        /// </summary>
        AppStaticConfig_RitBottomSheetInfoConfig_BottomSheetInfoDataList_TitleText0,
        AppStaticConfig_RitBottomSheetInfoConfig_BottomSheetInfoDataList_DescriptionText0,
        AppStaticConfig_RitBottomSheetInfoConfig_BottomSheetInfoDataList_TitleText1,
        AppStaticConfig_RitBottomSheetInfoConfig_BottomSheetInfoDataList_DescriptionText1,
        AppStaticConfig_RitBottomSheetInfoConfig_BottomSheetInfoDataList_TitleText2,
        AppStaticConfig_RitBottomSheetInfoConfig_BottomSheetInfoDataList_DescriptionText2,
        AppStaticConfig_RitBottomSheetInfoConfig_FooterText,
        AppStaticConfig_RitBottomSheetInfoConfig_ConfigText,
        AppStaticConfig_RitBottomSheetInfoConfig_ButtonText,

        AppStaticConfig_KPokerConfig_TableSpecInfo_FeatureName,
        AppStaticConfig_KPokerConfig_TableSpecInfo_DescriptionText,

        AppStaticConfig_KPokerConfig_InfoPopup_Title,
        AppStaticConfig_KPokerConfig_InfoPopup_HeaderTitle,
        AppStaticConfig_KPokerConfig_InfoPopup_Section1_Title,
        AppStaticConfig_KPokerConfig_InfoPopup_Section1_Description,
        AppStaticConfig_KPokerConfig_InfoPopup_Section2_Title,
        AppStaticConfig_KPokerConfig_InfoPopup_Section2_Description,
        AppStaticConfig_KPokerConfig_InfoPopup_Section3_Title,
        AppStaticConfig_KPokerConfig_InfoPopup_Section3_Description,
        AppStaticConfig_KPokerConfig_InfoPopup_Okay,

        /// <summary>
        /// The 22 MinVPIPConfig keys (541 to 562) are grouped by popup name: InfoPopup, then
        /// JoinPopup, KickedOutPopup and TableSpecInfo, with one TableInfoPopup key last. Pairs
        /// such as HoursText and HourText, or MinsText and MinText, are separate members at 558/559
        /// and 561/562 apart by position only.
        /// </summary>
        AppStaticConfig_MinVPIPConfig_InfoPopup_ButtonText,
        AppStaticConfig_MinVPIPConfig_InfoPopup_HeaderTitle,
        AppStaticConfig_MinVPIPConfig_InfoPopup_MessageDescriptionText,
        AppStaticConfig_MinVPIPConfig_InfoPopup_PointsText,
        AppStaticConfig_MinVPIPConfig_JoinPopup_ButtonText,
        AppStaticConfig_MinVPIPConfig_JoinPopup_HeaderTitle,
        AppStaticConfig_MinVPIPConfig_JoinPopup_HoursText,
        AppStaticConfig_MinVPIPConfig_JoinPopup_HourText,
        AppStaticConfig_MinVPIPConfig_JoinPopup_MessageDescriptionText,
        AppStaticConfig_MinVPIPConfig_JoinPopup_MinsText,
        AppStaticConfig_MinVPIPConfig_JoinPopup_MinText,
        AppStaticConfig_MinVPIPConfig_KickedOutPopup_HeaderTitle,
        AppStaticConfig_MinVPIPConfig_KickedOutPopup_LobbyButtonText,
        AppStaticConfig_MinVPIPConfig_KickedOutPopup_MessageDescriptionText,
        AppStaticConfig_MinVPIPConfig_KickedOutPopup_ObserveButtonText,
        AppStaticConfig_MinVPIPConfig_TableSpecInfo_ConsequenceDescriptionText,
        AppStaticConfig_MinVPIPConfig_TableSpecInfo_ConsequenceTitle,
        AppStaticConfig_MinVPIPConfig_TableSpecInfo_DescriptionText,
        AppStaticConfig_MinVPIPConfig_TableSpecInfo_FeatureName,
        AppStaticConfig_MinVPIPConfig_TableSpecInfo_SessionDescriptionText,
        AppStaticConfig_MinVPIPConfig_TableSpecInfo_SessionRuleTitle,
        AppStaticConfig_MinVPIPConfig_TableInfoPopup_HandText,
        #endregion

        #region InfoPopup_RitConfig
        InfoPopup_RitConfig_RitInfoTitle,
        #endregion

        #region GameStatHover
        /// <summary>
        /// These five take 564 to 568 and are consecutive, so each equals GameStatHover_Vpip plus
        /// its offset within the group; for example GameStatHover_Cbet is 564 + 3 = 567.
        /// InfoPopup_RitConfig_RitInfoTitle, just above, is 563.
        /// </summary>
        GameStatHover_Vpip,         //Do not reorder
        GameStatHover_Pfr,          //Do not reorder
        GameStatHover_Threebet,     //Do not reorder
        GameStatHover_Cbet,         //Do not reorder
        GameStatHover_Device,       //Do not reorder
        #endregion

        #region GameStats
        /// <summary>
        /// GameStatsPrompt is an 81-member run from 569 to 649. Double underscores, as in
        /// GameStatsPrompt_GameStatsPopup__Days (585), are part of the identifier, and the four
        /// Days_DropDownOption keys follow it at 586 to 589.
        /// </summary>
        GameStatsPrompt_Profile,
        GameStatsPrompt_GameStats,
        GameStatsPrompt_BadBeatCounter,
        GameStatsPrompt_Career,
        GameStatsPrompt_GameStatsPopup_PoweredBy,
        GameStatsPrompt_GameStatsPopup_PokerIntel,
        GameStatsPrompt_GameStatsPopup_Vpip,
        GameStatsPrompt_GameStatsPopup_Pfr,
        GameStatsPrompt_GameStatsPopup_Threebet,
        GameStatsPrompt_GameStatsPopup_FoldTo3Bet,
        GameStatsPrompt_GameStatsPopup_Cbet,
        GameStatsPrompt_GameStatsPopup_FoldToCBet,
        GameStatsPrompt_GameStatsPopup_Steal,
        GameStatsPrompt_GameStatsPopup_Check_raise,
        GameStatsPrompt_GameStatsPopup_Wtsd,
        GameStatsPrompt_GameStatsPopup_Wsd,
        GameStatsPrompt_GameStatsPopup__Days,
        GameStatsPrompt_GameStatsPopup_Days_DropDownOption1,
        GameStatsPrompt_GameStatsPopup_Days_DropDownOption2,
        GameStatsPrompt_GameStatsPopup_Days_DropDownOption3,
        GameStatsPrompt_GameStatsPopup_Days_DropDownOption4,
        GameStatsPrompt_GameStatsPopup_Fta,
        GameStatsPrompt_GameStatsPopup_Ats,
        GameStatsPrompt_GameStatsPopup_HeadsUpToolTipMsg,
        GameStatsPrompt_GameStatsPopup_NonHeadsUpToolTipMsg,
        GameStatsPrompt_GameStatsPopup_AvgAllInEv,
        GameStatsPrompt_GameStatsPopup_BombSteal,
        GameStatsPrompt_GameStatsPopup_Scoop,
        GameStatsPrompt_BadBeatPopup_ShowDowns,
        GameStatsPrompt_BadBeatPopup_ShowDownsDescription,
        GameStatsPrompt_BadBeatPopup_RunMeter,
        GameStatsPrompt_BadBeatPopup_RunMeterDescription,
        /// <summary>
        /// GameStatsPrompt_BadBeatPopup__Showdowns (601) and GameStatsPrompt_BadBeatPopup_ShowDowns
        /// (597) are two distinct members. C# identifiers are case-sensitive and underscores count,
        /// so the two differ twice over and point at different json entries.
        /// </summary>
        GameStatsPrompt_BadBeatPopup__Showdowns,
        GameStatsPrompt_BadBeatPopup_IceCold,
        GameStatsPrompt_BadBeatPopup_Cold,
        GameStatsPrompt_BadBeatPopup_Neutral,
        GameStatsPrompt_BadBeatPopup_Hot,
        GameStatsPrompt_BadBeatPopup_FieryHot,
        GameStatsPrompt_BadBeatPopup_Given,
        GameStatsPrompt_BadBeatPopup_Received,
        GameStatsPrompt_BadBeatPopup_ShowDown_DropDownOption1,
        GameStatsPrompt_BadBeatPopup_ShowDown_DropDownOption2,
        GameStatsPrompt_BadBeatPopup_ShowDown_DropDownOption3,
        GameStatsPrompt_CareerPopup_DropDownOption1,
        GameStatsPrompt_CareerPopup_DropDownOption2,
        GameStatsPrompt_CareerPopup_DropDownOption3,
        GameStatsPrompt_CareerPopup_View_Compare,
        GameStatsPrompt_CareerPopup_SkillScore,
        GameStatsPrompt_CareerPopup_TotalWinnings,
        GameStatsPrompt_CareerPopup_TournamentsWon,
        GameStatsPrompt_CareerPopup_TournamentsCashed,
        GameStatsPrompt_CareerPopup_TournamentsPlayed,
        GameStatsPrompt_CareerPopup_BiggestScore,
        GameStatsPrompt_CareerPopup_FinalTable,
        GameStatsPrompt_CareerPopup_TopScore_EmptyState,
        GameStatsPrompt_CareerPopup_RecentScore_EmptyState,
        GameStatsPrompt_CareerPopup_ViewDetails,
        GameStatsPrompt_CareerPopup_Trophy_Header,
        GameStatsPrompt_CareerPopup_Trophy_HeaderDescription,
        GameStatsPrompt_CareerPopup_Trophy_VisitCabinet,
        GameStatsPrompt_CareerPopup_Trophy_DownloadImage,
        GameStatsPrompt_CareerPopup_Trophy_Entries,
        GameStatsPrompt_CareerPopup_Trophy_Won,
        GameStatsPrompt_GameStatDescriptions_Stats,
        GameStatsPrompt_GameStatDescriptions_AofStatsTitle,
        GameStatsPrompt_GameStatDescriptions_VpiDescription,
        GameStatsPrompt_GameStatDescriptions_PfrDescription,
        GameStatsPrompt_GameStatDescriptions_ThreebetDescription,
        GameStatsPrompt_GameStatDescriptions_FlodTo3BetDescription,
        GameStatsPrompt_GameStatDescriptions_CbetDescription,
        GameStatsPrompt_GameStatDescriptions_FlodToCBetDescription,
        GameStatsPrompt_GameStatDescriptions_StealDescription,
        GameStatsPrompt_GameStatDescriptions_Check_raiseDescription,
        GameStatsPrompt_GameStatDescriptions_WtsdDescription,
        GameStatsPrompt_GameStatDescriptions_WsdDescription,
        GameStatsPrompt_GameStatDescriptions_AllInDescription,
        GameStatsPrompt_GameStatDescriptions_FoldDescription,
        GameStatsPrompt_GameStatDescriptions_FtaDescription,
        GameStatsPrompt_GameStatDescriptions_AtsDescription,
        GameStatsPrompt_Save,
        GameStatsPrompt_TakePlayerNoteHere,
        #endregion

        #region HandStrength
        HandStrength_HighCard,
        HandStrength_HighCardDescription,
        HandStrength_OnePair,
        HandStrength_OnePairDescription,
        HandStrength_TwoPair,
        HandStrength_TwoPairDescription,
        HandStrength_ThreeOfAKind,
        HandStrength_ThreeOfAKindDescription,
        HandStrength_Straight,
        HandStrength_StraightDescription,
        HandStrength_Flush,
        HandStrength_FlushDescription,
        HandStrength_FullHouse,
        HandStrength_FullHouseDescription,
        HandStrength_FourOfAKind,
        HandStrength_FourOfAKindDescription,
        HandStrength_StraightFlush,
        HandStrength_StraightFlushDescription,
        HandStrength_RoyalFlush,
        HandStrength_RoyalFlushDescription,
        #endregion

        #region SkillScore
        /// <summary>
        /// SkillScore keys run from 670 to 694 in one sequence. The two blank lines inside the
        /// region split it visually into labels, descriptions and SkillScore_Points, but they do
        /// not open gaps in the numbering.
        /// </summary>
        SkillScore_CampareSkillScore,
        SkillScore_Winnings,
        SkillScore_Played,
        SkillScore_Cashed,
        SkillScore_FinalTable,
        SkillScore_Won,
        SkillScore_PlayingSince,
        SkillScore_Roi,
        SkillScore_Itm,
        SkillScore_TournamentPlayed,
        SkillScore_Rank1st,
        SkillScore_BiggestScore,
        SkillScore_BackcardInfo,
        SkillScore_FlipCardInfo,
        SkillScore_Rank,

        SkillScore_SkillScoreDescription,
        SkillScore_RoiDescription,
        SkillScore_MtiDescription,
        SkillScore_WinningsDescriptions,
        SkillScore_TournamentPlayedDescriptions,
        SkillScore_FinalTableDescription,
        SkillScore_Rank1stDescription,
        SkillScore_BiggestScoreDescription,
        SkillScore_ScoreNADescription,

        SkillScore_Points,
        #endregion

        #region OffLoadChip
        /// <summary>
        /// OffLoadChip keys (695 to 699) are separate from GameEngineMessages_OffloadChips (342,
        /// 343) and the ChipsOffloadConfig keys (407 to 423), even where the wording overlaps. Each
        /// group keeps its own positions.
        /// </summary>
        OffLoadChip_Offload,
        OffLoadChip_Title,
        OffLoadChip_ResetStack,
        OffLoadChip_AutoToggle,
        OffLoadChip_Note,
        #endregion

        #region CommonButtonToolTip
        /// <summary>
        /// Tooltip keys take 700 and 701. The text after #endregion below, like the region name
        /// itself, is ignored, so labelling or relabelling regions cannot change any value.
        /// </summary>
        TooltipText_TopupBtn,
        TooltipText_OffloadBtn,
        #endregion CommonButtonToolTip

        #region DealMaking
        DealMaking_Title,
        DealMaking_Rank,
        DealMaking_Player,
        DealMaking_Stack,
        DealMaking_Payouts,
        DealMaking_Deal,
        DealMaking_AgreeICMChopDeal,
        DealMaking_RejectDeal,
        DealMaking_BottomText,
        #endregion DealMaking

        #region OptionPanel
        OptionPanel_Straddle,
        OptionPanel_RunItTwice,
        OptionPanel_AutoOffload,
        OptionPanel_AutoRebuy,
        OptionPanel_SitOutNextHand,
        OptionPanel_SitOutNextTournament,
        OptionPanel_SitOutAll,
        OptionPanel_SitOutAllTablesNextHand,
        OptionPanel_SitOutAllTablesNextBB,
        #endregion

        #region PlayerStats
        /// <summary>
        /// PlayerStats keys take 720 to 731. Fold appears as Common_FoldLabel (39),
        /// PopupConstant_Fold (192) and PlayerStats_Fold (723): three positions that each need
        /// their own json entry.
        /// </summary>
        PlayerStats_AllIn,
        PlayerStats_Raise,
        PlayerStats_Call,
        PlayerStats_Fold,
        PlayerStats_Check,
        PlayerStats_ExtraTime,
        PlayerStats_Disconnect,
        PlayerStats_RebuyTime,
        PlayerStats_Muck,
        PlayerStats_SitOut,
        PlayerStats_Bet,
        PlayerStats_Pot,

        #endregion
        #region EndResultPopup
        /// <summary>
        /// This #region opens directly after the previous #endregion with no blank line; that
        /// spacing is cosmetic. EndResultPopup keys take 732 to 739, and ResponsibleGaming follows
        /// at 740.
        /// </summary>
        EndResultPopup_Save,
        EndResultPopup_Close,
        EndResultPopup_ThanksForPlaying,
        EndResultPopup_Congratulation,
        EndResultPopup_Qualified,
        EndResultPopup_MultiDayBottom,
        EndResultPopup_Bounty,
        EndResultPopup_BubbleInsurance,
        #endregion

        #region ResponsibleGaming
        ResponsibleGaming_AccountBlockAlert_Title,
        ResponsibleGaming_AccountBlockAlert_AccountBlockedText,
        ResponsibleGaming_AccountBlockAlert_SupportButtonText,

        ResponsibleGaming_StakeLimitGamingAlert_Title,
        ResponsibleGaming_StakeLimitGamingAlert_DescriptionTitleText,
        ResponsibleGaming_StakeLimitGamingAlert_DescriptionText,
        ResponsibleGaming_StakeLimitGamingAlert_OkButtonText,

        ResponsibleGaming_PokerBreakAlert_Title,
        ResponsibleGaming_PokerBreakAlert_DescriptionTitleText,
        ResponsibleGaming_PokerBreakAlert_DescriptionDaysText,
        ResponsibleGaming_PokerBreakAlert_DescriptionText,
        ResponsibleGaming_PokerBreakAlert_BreakButtonText,
        #endregion

        #region ThreeBet
        /// <summary>
        /// ThreeBet keys run from 752 to 781, in title and description pairs followed by the
        /// ActionMultiplier set and six single keys. Each pair's description is one after its title
        /// while the pairs keep this order.
        /// </summary>
        ThreeBet_ExclusiveEmojis_Title,
        ThreeBet_ExclusiveEmojis_DescriptionText,

        ThreeBet_ExclusiveThrowables_Title,
        ThreeBet_ExclusiveThrowables_DescriptionText,

        ThreeBet_ExclusiveAvatars_Title,
        ThreeBet_ExclusiveAvatars_DescriptionText,

        ThreeBet_PowerUpNonMember_Title,
        ThreeBet_PowerUpNonMember_DescriptionText,

        ThreeBet_ThreeBetNonMember_Title,
        ThreeBet_ThreeBetNonMember_DescriptionText,

        ThreeBet_ActivatePowerUp_Title,
        ThreeBet_ActivatePowerUp_DescriptionText,

        ThreeBet_ActionMultiplier_ActionStats,
        ThreeBet_ActionMultiplier_Rewards,
        ThreeBet_ActionMultiplier_Targets,
        ThreeBet_ActionMultiplier_TargetsMet,
        ThreeBet_ActionMultiplier_TargetProgress,
        ThreeBet_ActionMultiplier_Projected,
        ThreeBet_ActionMultiplier_CurrentWeek,
        ThreeBet_ActionMultiplier_PreviousWeek,
        ThreeBet_ActionMultiplier_StatsResetInfo,
        ThreeBet_ActionMultiplier_RakeWeight,
        ThreeBet_ActionMultiplier_Override,
        ThreeBet_ActionMultiplier_RakeWeightToolTip,

        ThreeBet_Proceed,
        ThreeBet_Activate,
        ThreeBet_PowerUp,
        ThreeBet_EndsIn,
        ThreeBet_PowerUpActive,
        ThreeBet_OverrideRuleText,
        #endregion

        #region Special Player
        SpecialPlayerTag_LiveText,
        #endregion

        #region FastTrack
        FastTrack_InfoPopup_Header,
        FastTrack_InfoPopup_Title,
        FastTrack_InfoPopup_Section1,
        FastTrack_InfoPopup_Section2,
        FastTrack_InfoPopup_Okay,

        FastTrack_KickedPlayerInfo_Header,
        FastTrack_KickedPlayerInfo_Title,
        FastTrack_KickedPlayerInfo_Description,
        FastTrack_KickedPlayerInfo_Okay,

        /// <summary>
        /// The four FastTrackedMsg keys are separate members at 792 to 795, with
        /// FastTrack_FastTrackBtn at 796. Their order here fixes only their numbers; a caller picks
        /// each of them by name.
        /// </summary>
        FastTrack_FastTrackedMsg_You,
        FastTrack_FastTrackedMsg_Have,
        FastTrack_FastTrackedMsg_Been,
        FastTrack_FastTrackedMsg_FastTracked,
        FastTrack_FastTrackBtn,
        #endregion

        #region MysteryBounty
        MysteryBounty_Drawer_MultiWinner,
        MysteryBounty_Drawer_TotalBountyPool,
        MysteryBounty_Drawer_ApproxGoldenBunty,
        MysteryBounty_Drawer_PreBounty_Info_1,
        MysteryBounty_Drawer_PreBounty_Info_2,
        MysteryBounty_Drawer_LearnMore,
        MysteryBounty_Drawer_ViewHand,
        MysteryBounty_MyBounties,
        MysteryBounty_TotalMysteryBounty,
        #endregion

        #region CardSqueeze
        CardSqueeze_HintMessage,
        CardSqueeze_OpenBtn,
        #endregion

        #region TableSpecs - BattleCap
        TableSpecs_BattleCap_FeatureName,
        TableSpecs_BattleCap_DescriptionText,
        #endregion

        #region Ingress Uniques Bundle
        Ingress_Uniques_Label,

        Ingress_Uniques_Games_Blackjack,
        Ingress_Uniques_Games_PokerRush,
        Ingress_Uniques_Games_ColorGame,
        Ingress_Uniques_Games_DeadFlip,
        /// <summary>
        /// SpectatorGuard_IdleRemovedTitle (815) and the three keys after it stay declared, though
        /// each is marked Obsolete, so references to them produce build warnings. Deleting them
        /// would lower every later value by four, moving Throwables_OnlyActivePlayers from 819 to
        /// 815 and misaligning every later key with its json entry.
        /// </summary>
        [Obsolete("Removed from english.json")]
        SpectatorGuard_IdleRemovedTitle,
        [Obsolete("Removed from english.json")]
        SpectatorGuard_IdleRemovedDescription,
        [Obsolete("Removed from english.json")]
        SpectatorGuard_TableLimitTitle,
        [Obsolete("Removed from english.json")]
        SpectatorGuard_TableLimitDescription,

        /// <summary>
        /// Throwables_OnlyActivePlayers (819) and Common_ViewAll (820) sit inside the Ingress
        /// region by position only; a prefix ties a member to no region. Moving them next to the
        /// keys they share a prefix with would renumber every member in between.
        /// </summary>
        Throwables_OnlyActivePlayers,
        Common_ViewAll,

        /// <summary>
        /// The Ingress games keys are split around the obsolete and Throwables entries: they take
        /// 811 to 814 and then 821 to 822. The games are therefore not one contiguous range of
        /// values.
        /// </summary>
        Ingress_Uniques_Games_HiLo,
        Ingress_Uniques_Games_HazardRun,
        #endregion

        #region CGWC
        /// <summary>
        /// This second Cgwc group (823 to 834) is separate from the AppStaticConfig_Cgwc keys at
        /// 400 to 406 despite the shared prefix. It sits after the Ingress region, so declaring it
        /// changed no earlier value.
        /// </summary>
        AppStaticConfig_Cgwc_LeaderboardTableSpecInfo_FeatureName,
        AppStaticConfig_Cgwc_LeaderboardTableSpecInfo_DescriptionText,
        AppStaticConfig_Cgwc_LeaderboardInfo_RankLabel,
        AppStaticConfig_Cgwc_LeaderboardInfo_PlayerLabel,
        AppStaticConfig_Cgwc_LeaderboardInfo_EvPtsLabel,
        AppStaticConfig_Cgwc_LeaderboardInfo_HandLabel,
        AppStaticConfig_Cgwc_LeaderboardInfo_CurrentTableLabel,
        AppStaticConfig_Cgwc_LeaderboardInfo_RankingsLabel,
        AppStaticConfig_Cgwc_LeaderboardInfo_ViewLeaderboardLabel,
        AppStaticConfig_Cgwc_LeaderboardInfo_Top6Description,
        AppStaticConfig_Cgwc_LeaderboardInfo_SomethingWrongMsg,
        AppStaticConfig_Cgwc_LeaderboardInfo_TryAgainMsg,
        #endregion

        #region Anonymous Spectator Mode
        /// <summary>
        /// These three keys (835 to 837) share the SpectatorGuard prefix with the obsolete members
        /// at 815 to 818 but are different members with their own positions. A shared prefix
        /// carries no shared value.
        /// </summary>
        SpectatorGuard_ObservingTimeEnded,
        SpectatorGuard_MaxTablesReached,
        SpectatorGuard_MaxWaitlistsReached,
        #endregion

        /// <summary>
        /// The final member is 838, which makes 839 members in all counting the placeholder at 0. A
        /// key added after it would take 839 and leave every existing value and json position as it
        /// is.
        /// </summary>
        AppStaticConfig_Cgwc_LeaderboardInfo_NoDataMsg,
    };
}
