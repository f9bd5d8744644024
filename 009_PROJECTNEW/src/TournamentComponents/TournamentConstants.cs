using NorneVel;
using NorneVel.TableEvents.Model;
using _PROJECT_NEW.Scripts.UnityUtils;
using Newtonsoft.Json;

namespace TournamentComponents
{
    /// <summary>
    /// Shared tournament constants, mostly aliases for localisation keys. They are const, so each
    /// value is copied into the using code at compile time.
    /// </summary>
    public class TournamentConstants
    {
        // Tournament updates popup and message mapping.
        public const AppStringKey HandStartPopupMessage = AppStringKey.HAND_START_POPUP_MESSAGE;
        public const AppStringKey BlindsUpPopupHeader = AppStringKey.BLINDS_UP_POPUP_HEADER;
        public const AppStringKey HandForHandHeader = AppStringKey.HAND_FOR_HAND_HEADER;
        public const AppStringKey HandForHandFinalTableHeader = AppStringKey.HAND_FOR_HAND_FINAL_TABLE_HEADER;
        public const AppStringKey TournamentCancelledHeader = AppStringKey.TOURNAMENT_CANCELLED_HEADER;
        public const AppStringKey TournamentPausedHeader = AppStringKey.TOURNAMENT_PAUSED_HEADER;
        public const AppStringKey TableShiftedHeader = AppStringKey.TABLE_SHIFTED_HEADER;
        public const AppStringKey BlindRollbackHeader = AppStringKey.BLIND_ROLLBACK_HEADER;
        public const AppStringKey BlindForwardHeader = AppStringKey.BLIND_FORWARD_HEADER;

        public const AppStringKey DealAcceptedMessage = AppStringKey.DEAL_ACCEPTED_MESSAGE;

        // Tournament messages
        public const AppStringKey TournamentBreakMessage = AppStringKey.TOURNAMENT_BREAK_MESSAGE;
        public const AppStringKey TournamentFinishedMessgae = AppStringKey.TOURNAMENT_FINISHED_MESSGAE;
        public const AppStringKey TournamentRebuyMessgae = AppStringKey.TOURNAMENT_REBUY_MESSGAE;
        public const AppStringKey TournamentCancelledMessgae = AppStringKey.TOURNAMENT_CANCELLED_MESSGAE;
        public const AppStringKey TournamentPausedMessage = AppStringKey.TOURNAMENT_PAUSED_MESSAGE;
        public const AppStringKey TournamentShiftedMessage = AppStringKey.TOURNAMENT_SHIFTED_MESSAGE;
        public const AppStringKey PreBreakMessage = AppStringKey.PRE_BREAK_MESSAGE;
        public const AppStringKey TablePausedForBalancing = AppStringKey.TABLE_PAUSED_FOR_BALNACING;
        public const float PopupHideTime = 3f;

        // Tournament Action Strings.
        public const AppStringKey RankText = AppStringKey.RANK;
        public const AppStringKey InTheMoney = AppStringKey.IN_THE_MONEY;
        public const AppStringKey HandForHand = AppStringKey.HAND_FOR_HAND;
        public const AppStringKey LateRegAvailable = AppStringKey.LATE_REG_AVAILABLE;
        public const AppStringKey LateRegClosed = AppStringKey.LATE_REG_CLOSED;
        public const AppStringKey Tournament_TABLE = AppStringKey.TOURNAMENT_TABLE;
        public const AppStringKey Rebuy_Success = AppStringKey.REBUY_SUCCESS;
        public const AppStringKey PopUpSaveSuccess = AppStringKey.POP_UP_SAVE_SUCCESS;
        public const AppStringKey Rebuy_Failed = AppStringKey.REBUY_FAILED;
        public const AppStringKey ITMNotificationMessgae = AppStringKey.I_T_M_NOTIFICATION_MESSGAE;
        public const AppStringKey ICMPayoutMessage = AppStringKey.ICM_PAYOUT_MESSAGE;
        public const AppStringKey DealRejectMessage = AppStringKey.DEAL_REJECT_MESSAGE;
        public const AppStringKey OnBreakMiniLobbyMessage = AppStringKey.ON_BREAK_MINI_LOBBY_MESSAGE;
        public const AppStringKey WaitingForOtherHands = AppStringKey.WAITING_FOR_OTHER_HANDS;
        public const AppStringKey RebuyLastLevelMessage = AppStringKey.REBUY_LAST_LEVEL_MESSAGE;
        public const AppStringKey MultiDayFinalLevelMessage = AppStringKey.MULTI_DAY_FINAL_LEVEL_MESSAGE;
        public const AppStringKey TournamentPaused = AppStringKey.TOURNAMENT_PAUSED;
        public const AppStringKey TournamentPausedWithTime = AppStringKey.TOURNAMENT_PAUSED_WITH_TIME;
        public const AppStringKey PlayerMustSurviveTemplate = AppStringKey.PLAYER_MUST_SURVIVE_TEMPLATE;
        public const AppStringKey QualifierCompleted = AppStringKey.QUALIFIER_COMPLETED;
        public const int TicketPrizeId = 8;

        // Blind Rollback
        public const AppStringKey BlindRollBackMessage = AppStringKey.BLIND_ROLLBACK_MESSAGE;
        public const AppStringKey BlindForwardMessage = AppStringKey.BLIND_FORWARD_MESSAGE;
        public const AppStringKey BlindRollbackDescription = AppStringKey.BLIND_ROLLBACK_DESCRIPTION;
        public const AppStringKey BlindRollbackInfoIconTitle = AppStringKey.BLIND_ROLLBACK_INFO_ICON_TITLE;
        public const AppStringKey BlindRollbackInfoIconButtonText = AppStringKey.BLIND_ROLLBACK_INFO_ICON_BUTTON_TEXT;

        // Popup Constants
        public const string TitleText = "<size=14><color=#FFFFFF>{0}</color></size>\n" +
                                        "<size=3><color=#FFFFFF00>0</color></size>";
        /// <summary>
        /// Same trick, with a taller size-16 invisible line for more space under the description.
        /// </summary>
        public const string DescriptionText = "<size=12><color=#7A7C7D>{0}</color></size>\n<size=16><color=#FFFFFF00>0</color></size>";
        /// <summary>
        /// The label keeps its normal size on the first line; only the size-8 invisible line adds
        /// space below it.
        /// </summary>
        public const string ButtonText = "{0}\n" +
                                         "<size=8><color=#FFFFFF00>0</color></size>";

        // Ticket
        public const AppStringKey DefaultTicketNudgeMessage = AppStringKey.TICKET_NUDGE_MESSAGE;

        public const float AdjustedTextScaleToFitChars = 0.78f;
        /// <summary>
        /// Dividing by this turns milliseconds into seconds, e.g. 2500 ms gives 2.5 s.
        /// </summary>
        public const float MillisecondsPerSecond = 1000f;
        public const float DefaultDetailedInfoCloseDelayInSeconds = 2f;

        public const string TopGoldenBounty = "MEGA";
        public const string GoldenBounty = "SPECIAL";
    }
}
