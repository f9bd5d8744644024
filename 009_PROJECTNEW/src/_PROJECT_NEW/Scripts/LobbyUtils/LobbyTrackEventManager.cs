/*
 * Turns table UI clicks and game-state changes into analytics messages for the surrounding lobby.
 * Each public method picks a fixed action name and a parameter object, then calls that object's
 * ToDictionary. It hands the result to LobbyAction, which wraps it as a "track_events" message and
 * sends it through UnityPipeManager on the "send_to_lobby" channel. A second group of methods
 * (waitlist, find-a-seat, buy-in, tournament join, winner pop-ups, seat join attempts) uses
 * LogCTEvent to write a local log line and CleverTapAction to send the same data as a
 * "track_clevertap_events" message. The class is static and stateless: table context comes from
 * TableDataManager and from parameter objects built at call time.
 */
using System.Collections.Generic;
using System.Linq;
using _PROJECT_NEW.Scripts.LobbyUtils.Models;
using _PROJECT_NEW.Scripts.LobbyUtils.Models.AIC;
using _PROJECT_NEW.Scripts.UnityUtils;
using PBClient;
using NorneVel.TableEvents.Model;

namespace _PROJECT_NEW.Scripts.LobbyUtils
{
    public class LobbyTrackEventManager
    {
        public static void GameChatMessageSent(GameChatMessageSentGAParams gameChatMessageSentGaParams)
        {
            // The caller fills the parameter object; the action string is what names the event in
            // the outgoing message.
            LobbyAction("GAME_CHAT_MESSAGE_SENT", gameChatMessageSentGaParams.ToDictionary());
        }
        
        public static void EVCashoutActionSelected(EVChopGAParams eVChopGAParams)
        {
            LobbyAction("ev_cashout_action_clicked", eVChopGAParams.ToDictionary());
        }

        public static void SplashHistoryIconClicked()
        {
            // Parameterless handlers like this one build a new BaseExtendedGAParams at call time,
            // so the payload reflects whatever table context that class reads at the moment of the
            // click.
            LobbyAction("game_table_splash_clicked", new BaseExtendedGAParams().ToDictionary());
        }

        public static void EmojiClicked(EmojiClickedGAParams emojiClickedGaParams)
        {
            LobbyAction("GAME_EMOJI_CLICKED", emojiClickedGaParams.ToDictionary());
        }

        public static void ThrowableClicked(ThrowableClickedGAParams throwableClickedGaParams)
        {
            LobbyAction("GAME_THROWABLE_CLICKED", throwableClickedGaParams.ToDictionary());
        }
        
        public static void GameMenuTopUpClicked(GameMenuTopupClickedGAParams gameMenuTopUpClickedGaParams)
        {
            LobbyAction("GAME_MENU_TOPUP_CLICKED", gameMenuTopUpClickedGaParams.ToDictionary());
        }
        
        public static void GameBetRaiseClicked(GameBetRaiseClickedGAParams gameBetRaiseClickedGaParams)
        {
            LobbyAction("GAME_BET_RAISE_ACTION_TYPE_Desktop", gameBetRaiseClickedGaParams.ToDictionary());
        }
        
        public static void StraddleClicked(StraddleClickedGAParams straddleClickedGaParams)
        {
            LobbyAction("STRADDLE_Desktop", straddleClickedGaParams.ToDictionary());
        }

        public static void RabbitClicked()
        {
            // Passing null means the message's "data" entry is null rather than an empty
            // dictionary.
            LobbyAction("rabbit_clicked",null);
        }
        
        public static void PlayerNotesClicked(PlayerNotesClickedGAParams playerNotesClickedGaParams)
        {
            LobbyAction("PLAYER_NOTES_Desktop", playerNotesClickedGaParams.ToDictionary());
        }

        public static void TopUpIconClicked()
        {
            LobbyAction("TOP_UP_ICON_CLICKED_Desktop", new BaseExtendedGAParams().ToDictionary());
        }

        public static void PreActionButtonClicked(PreActionButtonClickedGAParams preActionButtonClickedGaParams)
        {
            LobbyAction("PRE_ACTION_BUTTONS_CLICKED_Desktop", preActionButtonClickedGaParams.ToDictionary());
        }

        public static void TableOptionMenuClicked()
        {
            LobbyAction("TABLE_OPTION_MENU_CLICKED_Desktop", new BaseExtendedGAParams().ToDictionary());
        }
        
        public static void WinnerModalCloseClicked(WinnerModalCloseClickedGAParams winnerModalCloseClickedGaParams)
        {
            LobbyAction("winner_modal_close_desktop", winnerModalCloseClickedGaParams.ToDictionary());
        }
        
        public static void CelebrationModalCloseClicked(CelebrationModalClickedGAParam celebrationModalClickedGaParams)
        {
            LobbyAction("celebration_modal_close_desktop", celebrationModalClickedGaParams.ToDictionary());
        }

        public static void BuyInPrefEnabledClicked()
        {
            // Like RabbitClicked, this event carries a null "data" entry.
            LobbyAction("BUY_IN_PREF_ENABLED_Desktop", null);
        }

        public static void GameThemeSettingsClicked()
        {
            LobbyAction("GAME_MENU_THEME_SETTINGS_CLICKED", new BaseExtendedGAParams().ToDictionary());
        }
        
        public static void MenuSettingsClicked()
        {
            LobbyAction("GAME_MENU_SETTINGS_CLICKED", new BaseExtendedGAParams().ToDictionary());
        }
        
        public static void GameChatTemplateSent(GameChatTemplateSentGAParam gameChatTemplateSentGaParam)
        {
            LobbyAction("GAME_CHAT_TEMPLATE_MESSAGE_SENT", gameChatTemplateSentGaParam.ToDictionary());
        }
        
        public static void ChatWithUsClicked()
        {
            LobbyAction("chat_with_us_button_clicked", new BaseExtendedGAParams().ToDictionary());
        }
        
        public static void GameChatTemplateCollapse(GameChatTemplateCollapseGAParam gameChatTemplateCollapseGaParam)
        {
        }
        
        public static void GameChatTemplateIconClicked(GameChatTemplateIconClickedGAParam gameChatTemplateIconClickedGaParam)
        {
            LobbyAction("GAME_CHAT_TEMPLATE_ICON_CLICKED", gameChatTemplateIconClickedGaParam.ToDictionary());
        }
        
        public static void CashStakeSelected(CashStakeSelectedGAParam cashStakeSelectedGaParam)
        {
            LobbyAction("CASH_STAKE_SELECTED", cashStakeSelectedGaParam.ToDictionary());
        }
        /// <summary>
        /// Unlike the parameterless handlers, the caller supplies the base parameter object here,
        /// so its contents depend on how the caller built it.
        /// </summary>
        public static void CashTableSelected(BaseExtendedGAParams baseExtendedGaParams)
        {
            LobbyAction("cash_table_SELECTED", baseExtendedGaParams.ToDictionary());
        }

        public static void TableAvatarClicked()
        {
            LobbyAction("table_avatar_click", new BaseExtendedGAParams().ToDictionary());
        }
        
        public static void SeatSelected()
        {
            // Same payload as the inline form used elsewhere; the local variable only splits
            // construction from the call.
            BaseExtendedGAParams baseExtendedGaParams = new BaseExtendedGAParams();
            LobbyAction("seat_selected", baseExtendedGaParams.ToDictionary());
        } 
        
        public static void JoinCashTableSuccess()
        {
            LobbyAction("join_cash_table_success", new BaseExtendedGAParams().ToDictionary());
        }
        
        public static void QuickJoinTable(BaseExtendedGAParams baseExtendedGaParams)
        {
            LobbyAction("quick_join_table", baseExtendedGaParams.ToDictionary());
        } 
        
        public static void GameResult()
        {
            BaseExtendedGAParams baseExtendedGaParams = new BaseExtendedGAParams();
            LobbyAction("game_results", baseExtendedGaParams.ToDictionary());
        }
        
        public static void TableTileOption()
        {
            LobbyAction("game_table_tiles_options", new BaseExtendedGAParams().ToDictionary());
        }

        public static void JoinWaitListClicked(BaseExtendedGAParams baseExtendedGaParams)
        {
            LobbyAction("join_waitlist_clicked", baseExtendedGaParams.ToDictionary());
        }
        
        public static void GameTableSplashClicked(BaseExtendedGAParams baseExtendedGaParams)
        {
            LobbyAction("game_table_splash_clicked", baseExtendedGaParams.ToDictionary());
        }

        public static void TableLeaderBoardClicked()
        {
            LobbyAction("game_table_leaderboard_clicked", new BaseExtendedGAParams().ToDictionary());
        }
        
        public static void BuyInPopUpCounter()
        {
            LobbyAction("buyin_popup_counter", new BaseExtendedGAParams().ToDictionary());
        }

        public static void LeaveSeatPopUp()
        {
            LobbyAction("leave_seat_popup", new BaseExtendedGAParams().ToDictionary());
        }

        public static void AutoTopUpClicked()
        {
            LobbyAction("auto_topup_button_click", new BaseExtendedGAParams().ToDictionary());
        }

        public static void TableSettingsClicked()
        {
            LobbyAction("gametable_table_settings_click", new BaseExtendedGAParams().ToDictionary());
        }

        public static void DefaultBuyInToggle()
        {
            LobbyAction("default_buyin_toggle", new BaseExtendedGAParams().ToDictionary());
        }

        public static void DefaultBuyInSliderPos()
        {
        }

        public static void AutoTopUpToggle()
        {
            LobbyAction("auto_topup_toggle", new BaseExtendedGAParams().ToDictionary());
        }

        public static void AutoTopUpInfo()
        {
        }

        public static void AutoTopUpSliderPos()
        {
        }

        public static void BuyInModalClicked()
        {

        }
        
        /// <summary>
        /// The four rebuy events below share AutoRebuyGAParam; only the action name separates a
        /// click from a success and an auto rebuy from a manual one.
        /// </summary>
        public static void AutoReBuyClicked(AutoRebuyGAParam autoRebuyGaParam)
        {
            LobbyAction("auto_rebuy_clicked", autoRebuyGaParam.ToDictionary());
        }
        
        public static void ReBuyClicked(AutoRebuyGAParam rebuyGaParam)
        {
            LobbyAction("rebuy_clicked", rebuyGaParam.ToDictionary());
        }
        
        public static void AutoReBuySuccess(AutoRebuyGAParam autoRebuyGaParam)
        {
            LobbyAction("auto_rebuy_succesful", autoRebuyGaParam.ToDictionary());
        }
        
        public static void ReBuySuccessful(AutoRebuyGAParam rebuyGaParam)
        {
            LobbyAction("rebuy_successful", rebuyGaParam.ToDictionary());
        }

        public static void TournamentWinningsCredited(WinningsCreditedGAParams winningGAParams)
        {
            LobbyAction("tournament_winning_credit", winningGAParams.ToDictionary());
        }

        /// <summary>
        /// The "selected" event reuses AutoRebuyGAParam, while the "successful" event below uses
        /// ChipOffloadGAParam, so the two payloads can carry different fields.
        /// </summary>
        public static void ChipOffloadSelected(AutoRebuyGAParam chipOffloadGaParam)
        {
            LobbyAction("chip_offload_selected", chipOffloadGaParam.ToDictionary());
        }
        
        public static void ChipOffloadSuccessful(ChipOffloadGAParam chipOffloadGaSuccessParam)
        {
            LobbyAction("chip_offload_successful", chipOffloadGaSuccessParam.ToDictionary());
        }

        public static void RitClicked()
        {
            LobbyAction("rit_clicked", new BaseExtendedGAParams().ToDictionary());
        }


        public static void PlayNextGame(PlayNextGameGAParam playNextGameGaParam)
        {
            LobbyAction("play_next_game", playNextGameGaParam.ToDictionary());
        }

        public static void JoinSimilarClicked()
        {
            LobbyAction("join_similar_clicked", new BaseExtendedGAParams().ToDictionary());
        }

        public static void PlayerColorTagDesktop()
        {
            LobbyAction("PLAYER_COLOUR_TAG_Desktop", new BaseExtendedGAParams().ToDictionary());
        }

        public static void BreakStarted()
        {
            // These tournament events use BaseDefaultParams instead of BaseExtendedGAParams, so
            // they carry the smaller default parameter set.
            LobbyAction("break_started", new BaseDefaultParams().ToDictionary());
        }
        
        public static void TournamentDetailsTableShown()
        {
            LobbyAction("tournament_details_table_shown", new BaseDefaultParams().ToDictionary());
        }
        
        public static void SitOutNextHandClikced()
        {
            LobbyAction("sitout_next_hand_clicked", new BaseExtendedGAParams().ToDictionary());
        }
        
        public static void SitOutAllTablesNextHandClicked()
        {
            LobbyAction("sitout_all_tables_next_hand_clicked", new BaseExtendedGAParams().ToDictionary());
        }
        
        public static void SitOutAllTablesNextBBClicked()
        {
            LobbyAction("sitout_all_tables_next_bb_clicked", new BaseExtendedGAParams().ToDictionary());
        }
        
        public static void DealButtonClicked(DealButtonGAParam dealButtonGaParam)
        {
            LobbyAction("deal_button_clicked", dealButtonGaParam.ToDictionary());
        }

        public static void AvatarIDDesktopClicked()
        {
            LobbyAction("AvatarID_Desktop", new BaseExtendedGAParams().ToDictionary());
        }
        
        public static void GameThemeApplied()
        {
            LobbyAction("GAME_THEME_APPLIED", new BaseExtendedGAParams().ToDictionary());
        }

        public static void TableThemeChanged()
        {
            LobbyAction("Table_Theme_change_Desktop", new BaseExtendedGAParams().ToDictionary());
        }
        
        public static void GameResultsClicked()
        {
            LobbyAction("game_results_clicked", new BaseExtendedGAParams().ToDictionary());
        }
        
        public static void TableHudAicInfoClicked(bool isSelfPlayer)
        {
            // The flag becomes a string for the payload: true gives "self" and false gives
            // "opponent".
            LobbyAction("table_hud_aic_info_clicked", new TableHudAicClickInfoGAParam(isSelfPlayer ? "self" : "opponent").ToDictionary());
        }
        
        public static void TableHudAicPowerUpInfoClicked(bool isSelfPlayer)
        {
            LobbyAction("table_hud_powerup_info_clicked", new TableHudAicClickInfoGAParam(isSelfPlayer ? "self" : "opponent").ToDictionary());
        }

        public static void GameMenuPowerUpActivateClicked()
        {
            LobbyAction("game_menu_powerup_activate_clicked", new BaseExtendedGAParams().ToDictionary());
        }
        
        public static void GameTablePowerUpModalClicked(bool isActivateClicked)
        {
            // true (activate) is sent as "proceed" and false as "cancel".
            LobbyAction("game_table_powerup_modal_clicked", new PowerupModalClickGAParam(isActivateClicked ? "proceed" : "cancel").ToDictionary());
        }
        
        public static void GameTableAICBenefitsModalViewed()
        {
            LobbyAction("game_table_aic_benefits_modal_viewed", new BaseExtendedGAParams().ToDictionary());
        }
        
        /// <summary>
        /// The three connection events below pass caller-built objects straight through to the
        /// lobby track channel.
        /// </summary>
        public static void TableStuckOnLoading(TableStuckOnLoadingGAParams tableStuckOnLoadingGaParams)
        {
            LobbyAction("table_stuck_on_loading",tableStuckOnLoadingGaParams.ToDictionary());
        }
        
        public static void TableNotReconnected(TableNotReconnectedGAParams tableNotReconnectedGaParams)
        {
            LobbyAction("table_not_reconnected",tableNotReconnectedGaParams.ToDictionary());
        }
        
        public static void TableReconnected(TableReconnectedGAParams tableReconnectedGaParams)
        {
            LobbyAction("table_reconnected",tableReconnectedGaParams.ToDictionary());
        }

        public static void JoinWaitlist()
        {
            // Cash-table only: in a tournament nothing is logged or sent.
            if (TableDataManager.IsTourney)
                return;
            var data = new JoinWaitlistCTParams().ToDictionary();
            // The same dictionary instance goes to the log line and to the CleverTap message, so
            // it is built once per call.
            LogCTEvent("join_waitlist", data);
            CleverTapAction("join_waitlist", data);
        }

        public static void FindMeASeatClicked()
        {
            // Skipped for tournaments, like JoinWaitlist.
            if (TableDataManager.IsTourney)
                return;
            var data = new FindMeASeatClickedCTParams().ToDictionary();
            LogCTEvent("find_me_a_seat_clicked", data);
            CleverTapAction("find_me_a_seat_clicked", data);
        }

        public static void WinnerPopupTournament(string action)
        {
            // No tournament check here, so this fires for any table type; only the event name
            // differs from WinnerPopupFreeroll.
            var data = new WinnerPopupCTParams(action).ToDictionary();
            LogCTEvent("winner_pop_up_tournament", data);
            CleverTapAction("winner_pop_up_tournament", data);
        }

        public static void WinnerPopupFreeroll(string action)
        {
            var data = new WinnerPopupCTParams(action).ToDictionary();
            LogCTEvent("winner_pop_up_freeroll", data);
            CleverTapAction("winner_pop_up_freeroll", data);
        }

        public static void Buyin(decimal buyinAmount)
        {
            // Buy-in events are reported only for non-tournament tables; tournament entry goes
            // through TournamentJoined instead.
            if (TableDataManager.IsTourney)
                return;
            var data = new BuyinCTParams(buyinAmount).ToDictionary();
            LogCTEvent("buyin", data);
            CleverTapAction("buyin", data);
        }
        

        public static void TournamentJoined()
        {
            // The inverse guard of Buyin: this event is reported only when the table is a
            // tournament.
            if (!TableDataManager.IsTourney)
                return;
            var data = new TournamentJoinedCTParams().ToDictionary();
            LogCTEvent("tournament_joined", data);
            CleverTapAction("tournament_joined", data);
        }

        /// <summary>
        /// Classifies a seat reservation reply into a result string and reports it to all three
        /// sinks (log, lobby track, CleverTap). A null bean is ignored.
        /// </summary>
        public static void SeatJoinAttempt(ReserveSeatBean bean)
        {
            if (bean == null) return;

            string result;
            // Checks run in this order, so an earlier match wins. Code 102 or
            // reservedByOtherPlayer gives "seat_taken" even if isReserved is set. Code 103 gives
            // "table_full". Any other non-zero code such as 105 gives "error_105". Code 0 with
            // isReserved gives "success". Code 0 without a reservation sends nothing.
            if (bean.errorCode == 102 || bean.reservedByOtherPlayer)
                result = "seat_taken";
            else if (bean.errorCode == 103)
                result = "table_full";
            else if (bean.errorCode != 0)
                result = $"error_{bean.errorCode}";
            else if (bean.isReserved)
                result = "success";
            else
                return;

            // The result string is stored in the payload next to the bean's seat and timestamp
            // data.
            var data = new SeatJoinAttemptParams(bean, result).ToDictionary();
            LogCTEvent("seat_join_attempt", data);
            // Unlike the other CT-style events, this one also goes out on the regular track_events
            // channel.
            LobbyAction("seat_join_attempt", data);
            CleverTapAction("seat_join_attempt", data);
        }
        /// <summary>
        /// Writes one readable line per event. For data {a=1, b=2} and event "buyin" it logs "[CT
        /// Event] buyin | a=1, b=2". Every caller passes a dictionary built just before the call.
        /// </summary>
        private static void LogCTEvent(string eventName, Dictionary<string, object> data)
        {
            // Values are formatted through string interpolation, so nested objects or arrays
            // appear as their ToString output.
            var lines = string.Join(", ", data.Select(kv => $"{kv.Key}={kv.Value}"));

            UnityLogger.Instance.Log($"[CT Event] {eventName} | {lines}", false);
        }

        /// <summary>
        /// Builds the same envelope as LobbyAction but with event_type "track_clevertap_events",
        /// which lets the lobby route these messages to a separate handler.
        /// </summary>
        private static void CleverTapAction(string action, Dictionary<string, object> data = null)
        {
            Dictionary<string, object> @params = new Dictionary<string, object>();
            @params.Add("event_type", "track_clevertap_events");
            @params.Add("action", action);
            // The payload is nested under "data" instead of merged into the envelope, so its keys
            // cannot collide with "event_type" or "action".
            @params.Add("data", data);
            UnityPipeManager.Instance.SendMessageToPipe("send_to_lobby", @params);
        }

        /// <summary>
        /// Shared sender for almost every public method. A new envelope dictionary is built on each
        /// call, so no message shares state with another.
        /// </summary>
        private static void LobbyAction(string action, Dictionary<string, object> data = null)
        {
            Dictionary<string, object> @params = new Dictionary<string, object>();
            @params.Add("event_type", "track_events");
            @params.Add("action", action);
            @params.Add("data", data);
            UnityPipeManager.Instance.SendMessageToPipe("send_to_lobby", @params);
        }
        
        public static void PTNudgeAppeared()
        {
        }

        public static void PTNudgeClicked()
        {
        }
        
        public static void PowerUpActivation()
        {
            // These two events send a ThreeBetModalGAParm payload instead of the base extended
            // parameters.
            LobbyAction("3bc_table_power_up_activate_clicked", new ThreeBetModalGAParm().ToDictionary());
        }
        
        public static void HudStatsTagClicked()
        {
            LobbyAction("3bc_member_tag_clicked_by_non_member", new ThreeBetModalGAParm().ToDictionary());
        }
    }
}
