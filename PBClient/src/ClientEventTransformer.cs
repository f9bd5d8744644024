using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using NorneVel.TableEvents.Model;
using NorneVel.Utils;
using PelleMex.EventService;

namespace PBClient
{
    /// <summary>
    /// Turns an "extension_event" from the bridge (a CmdBean: Cmd, BeanData, RoomName) into the
    /// table UI event for that server command, with its bean typed as the connector map says.
    /// </summary>
    public static class ClientEventTransformer
    {
        private static readonly Dictionary<string, string> UiEventNames = new Dictionary<string, string>
        {
            { "game.game_alldata", "table-init" },
            { "game.game_ready", "table-game-ready" },
            { "game.game_start", "table-game-start" },
            { "game.seatInfo", "table-seats-update" },
            { "game.player_info", "table-player-extra-timer" },
            { "game.dealer_cards", "table-open-cards-open" },
            { "game.squeeze_offer", "table-squeeze-offer" },
            { "game.squeeze_reveal", "table-squeeze-reveal" },
            { "game.hole_cards", "table-deal-cards-deal-cards" },
            { "game.potInfo", "table-update-pot-info" },
            { "game.user_turn", "table-show-user-turn" },
            { "game.seat", "table-user-action" },
            { "game.advance_player_action", "table-player-advance-action" },
            { "game.rabbit_run_new", "table-rabbit-cards" },
            { "game.cumulativeWinnerInfo", "table-show-winners" },
            { "game.poker_odds", "table-win-percentage" },
            { "game.poker_odds_doubleBoard", "table-win-percentage-double-board" },
            { "game.reveal_cards", "table-reveal-cards" },
            { "game.show_cards", "table-show-users-reveal-cards" },
            { "game.reset_data", "table-reset" },
            { "game.users_profit_loss", "table-user-profit-loss" },
            { "game.chating", "table-chat-message" },
            { "game.table_chat_viewing", "table-chat-viewing" },
            { "game.reserve_Seat", "table-buy-in-open" },
            { "game.take_Seat", "table-take-seat" },
            { "game.topup", "table-top-up" },
            { "game.topup_load", "table-top-up-open" },
            { "game.auto_post_bb", "table-post-blinds" },
            { "game.smily", "table-emoji-show" },
            { "game.throw_object", "table-throw-objects-show" },
            { "game.straddle", "table-straddle-button" },
            { "game.wait_list_status", "table-waiting-list" },
            { "game.waiting_list", "table-waiting-list" },
            { "game.sitout", "table-sit-out" },
            { "game.quit_table", "auto-quit-table" },
            { "game.hand_strength", "table-player-hand-strength-meter-show" },
            { "game.hand_end_buy_out", "auto-buy-out-enabled" },
            { "game.hand_end_buy_out_new", "auto-buy-out-enabled" },
            { "afgame.hand_end_buyout", "update-remove-chips" },
            { "afgame.hand_end_buyout_new", "update-remove-chips" },
            { "game.transaction_winnings", "update-top-up-arrow" },
            { "game.chips_offload_diff", "offload-chips-eligibility-message" },
            { "game.message", "show-message" },
            { "game.splash_shared_bonus", "shared-splash-details" },
            { "game.splash_the_pot", "splash-the-pot" },
            { "game.mega_splash", "mega-splash" },
            { "game.game_dynamic_properties", "game-dynamic-properties" },
            { "game.user_balance_info", "table-user-balance" },
            { "game.show_loader_error", "table_loader_error" },
            { "tournamentgame.update_blinds", "table-update-blinds" },
            { "tournamentgame.hand_for_hand", "hand-for-hand" },
            { "tournamentgame.message", "tournament-message" },
            { "tournamentgame.rebuy_timer", "table-rebuy-timer" },
            { "tournamentgame.rebuy", "table-rebuy" },
            { "tournamentgame.break_data", "tournament-break" },
            { "tournamentlobby.prize_list", "table-tourney-prize-list" },
            { "tournamentlobby.rank_list", "table-tourney-rank-list" },
            { "game.bounty_winnings_data", "bounty_winnings_data" },
            { "tournamentgame.mystery_bounty_distribution", "mystery-bounty-distribution" },
            { "game.bombpot_info", "bomb-the-pot" },
            { "game.winnerInfo", "winner-hand-strength-info" },
            { "server_lag_value", "server-lag-value" },
            { "game.interactive_rit_options", "show-interactive-rit-options" },
            { "game.rit_info", "show-rit-info" },
            { "game.return_chips", "return-chips" },
            { "game.pre_hand_start_info", "pre-hand-info" },
            { "tournamentgame.deal_making_details", "deal-details" },
            { "tournamentgame.make_deal", "deal-details" },
            { "tournamentlobby.dynamic_lobby_data", "tournament-dynamic-lobby-data" },
            { "tournamentlobby.user_dynamic_lobby_data", "tournament-user-dynamic-lobby-data" },
            { "game.ev_chop_action", "table-player-ev-chop-action" },
            { "game.ev_chop_opted_action", "table-ev-chop-player-list" },
            { "tournamentlobby.room_properties", "table-tourney-room-properties" },
            { "game.room_properties", "table-game-room-properties" },
        };

        /// <summary>
        /// Bean types of the bridge-made commands that the connector map does not hold.
        /// </summary>
        private static readonly Dictionary<string, Type> BridgeBeans = new Dictionary<string, Type>
        {
            { "game.table_chat_viewing", typeof(TableChatViewingBean) },
        };

        /// <summary>
        /// A command with no UI event, or whose bean can't be read, is dropped and logged.
        /// </summary>
        public static void HandlePipeMessage(Dictionary<string, object> data)
        {
            var cmd = data.TryGetValue("Cmd", out var cmdValue) ? cmdValue as string : null;
            if (cmd == null || !UiEventNames.TryGetValue(cmd, out var eventName)
                || !(BeanAndServerEventMap.Map.TryGetValue(cmd, out var beanType) || BridgeBeans.TryGetValue(cmd, out beanType)))
            {
                PipeLogger.Instance.Log($"No table event for {cmd}, dropped");
                return;
            }

            object bean;
            try
            {
                var beanData = data.TryGetValue("BeanData", out var beanValue) ? beanValue as string : null;
                bean = string.IsNullOrEmpty(beanData) ? null : JsonConvert.DeserializeObject(beanData, beanType);
            }
            catch (JsonException exception)
            {
                PipeLogger.Instance.Error($"Bad {cmd} data: {exception.Message}");
                return;
            }
            ClientEventHandler.HandleEvent(new BaseUpdateEvent(eventName, bean));
        }
    }
}
