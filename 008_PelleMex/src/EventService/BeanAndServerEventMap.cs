/*
 * Holds one static table that maps server event names to model Type objects. Keys span the game.,
 * afgame., tournamentgame., lobby. and tournamentlobby. prefixes, plus the unprefixed
 * server_lag_value. The default string comparer is ordinal and case-sensitive, so mixed-case names
 * such as game.reserve_Seat, game.take_Seat, game.leave_Seat and game.seatInfo match only when
 * spelled exactly. Every name in the three AnomalyServerEvent tables is also a key here.
 */
using System;
using System.Collections.Generic;

namespace PelleMex.EventService
{
    /// <summary>
    /// The map is many-to-one, so going from a Type back to an event name gives no single answer.
    /// For example, game.poker_odds and game.poker_odds_doubleBoard both give
    /// WinningPercentageBean. game.wait_list_status and game.waiting_list share JoinWaitListBean.
    /// tournamentgame.message and tournamentlobby.tournament_message share TournamentMessageBean.
    /// Each _new buy-out name has the same type as its older name. Looking up an unlisted name with
    /// the indexer throws KeyNotFoundException, while TryGetValue returns false.
    /// SplashInfoSharedBonusBean and BountyWinnerBean are the only unqualified types, so they
    /// resolve from the namespaces in scope.
    /// </summary>
    public abstract class BeanAndServerEventMap
    {
        /// <summary>
        /// Has no instance state. The static initializer fills Map once, the first time the type is
        /// touched, and it runs before any derived constructor. A repeated key in that initializer
        /// would throw there, and every later access would fail with a TypeInitializationException.
        /// </summary>
        protected BeanAndServerEventMap()
        {
        }

        /// <summary>
        /// Map of event Name and Bean Name.
        /// </summary>
        public static readonly Dictionary<String, System.Type> Map = new Dictionary<string, System.Type>
        {
            {"game.game_alldata", typeof(NorneVel.TableEvents.Model.InitBean)},
            {"game.game_ready", typeof(NorneVel.TableEvents.Model.GameReadyBean)},
            {"game.game_start", typeof(NorneVel.TableEvents.Model.GameStartBean)},
            {"game.smily", typeof(NorneVel.TableEvents.Model.EmojiBean)},
            {"game.throw_object", typeof(NorneVel.TableEvents.Model.ThrowableBean)},
            {"game.player_info", typeof(NorneVel.TableEvents.Model.PlayerInfoBean)},
            {"game.user_turn", typeof(NorneVel.TableEvents.Model.UserTurnBean)},
            {"game.reserve_Seat", typeof(NorneVel.TableEvents.Model.ReserveSeatBean)},
            {"game.user_balance_info", typeof(NorneVel.TableEvents.Model.UserBalanceBean)},
            {"game.show_loader_error", typeof(NorneVel.TableEvents.Model.LoaderAndErrorBean)},
            {"game.chating", typeof(NorneVel.TableEvents.Model.ChatBean)},
            {"game.spectator_list_data", typeof(NorneVel.TableEvents.Model.SpectatorListBean)},
            {"game.dealer_cards", typeof(NorneVel.TableEvents.Model.DealerCardsBean)},
            {"game.squeeze_offer", typeof(NorneVel.TableEvents.Model.SqueezeOfferBean)},
            {"game.squeeze_reveal", typeof(NorneVel.TableEvents.Model.SqueezeRevealBean)},
            {"game.hole_cards", typeof(NorneVel.TableEvents.Model.HoleCardsBean)},
            {"game.advance_player_action", typeof(NorneVel.TableEvents.Model.AdvanceActionBean)},
            {"game.seatInfo", typeof(NorneVel.TableEvents.Model.SeatInfoBean)},
            {"game.seat", typeof(NorneVel.TableEvents.Model.SeatActionBean)},
            {"game.potInfo", typeof(NorneVel.TableEvents.Model.PotInfoBean)},
            {"game.rabbit_run_new", typeof(NorneVel.TableEvents.Model.RabbitRunCardsBean)},
            {"game.poker_odds", typeof(NorneVel.TableEvents.Model.WinningPercentageBean)},
            {"game.cumulativeWinnerInfo", typeof(NorneVel.TableEvents.Model.WinnerInfoBean)},
            {"game.reveal_cards", typeof(NorneVel.TableEvents.Model.RevealCardsBean)},
            {"game.hand_strength", typeof(NorneVel.TableEvents.Model.HandStrengthBean)},
            {"game.show_cards", typeof(NorneVel.TableEvents.Model.ShowCardsBean)},
            {"game.reset_data", typeof(NorneVel.TableEvents.Model.ResetBean)},
            {"game.users_profit_loss", typeof(NorneVel.TableEvents.Model.UserProfitLossBean)},
            {"game.auto_post_bb", typeof(NorneVel.TableEvents.Model.AutoPostBbBean)},
            {"game.straddle", typeof(NorneVel.TableEvents.Model.StraddleBean)},
            {"game.wait_list_status", typeof(NorneVel.TableEvents.Model.JoinWaitListBean)},
            {"game.waiting_list", typeof(NorneVel.TableEvents.Model.JoinWaitListBean)},
            {"game.topup_load", typeof(NorneVel.TableEvents.Model.TopUpLoadBean)},
            {"game.topup", typeof(NorneVel.TableEvents.Model.TopupBean)},
            {"game.sitout", typeof(NorneVel.TableEvents.Model.SitOutBean)},
            {"game.transaction_winnings", typeof(NorneVel.TableEvents.Model.TransactionWinningBean)},
            {"game.hand_end_buy_out", typeof(NorneVel.TableEvents.Model.OffloadChipsBean)},
            {"afgame.hand_end_buyout", typeof(NorneVel.TableEvents.Model.RemoveChipsBean)},
            {"game.quit_table", typeof(NorneVel.TableEvents.Model.TableQuitBean)},
            {"game.message", typeof(NorneVel.TableEvents.Model.MessageBean)},
            {"game.splash_the_pot", typeof(NorneVel.TableEvents.Model.SplashThePotBean)},
            {"game.mega_splash", typeof(NorneVel.TableEvents.Model.MegaSplashBean)},
            {"game.game_dynamic_properties", typeof(NorneVel.TableEvents.Model.GameDynamicPropertiesBean)},
            {"tournamentgame.update_blinds", typeof(NorneVel.TableEvents.Model.UpdateBlindsBean)},
            {"tournamentgame.break_data", typeof(NorneVel.TableEvents.Model.TournamentBreakBean)},
            {"tournamentgame.hand_for_hand", typeof(NorneVel.TableEvents.Model.HandForHandBean)},
            {"tournamentgame.message", typeof(NorneVel.TableEvents.Model.TournamentMessageBean)},
            {"lobby.join_game", typeof(NorneVel.TableEvents.Model.JoinGameBean)},
            {"lobby.join_game_table", typeof(NorneVel.TableEvents.Model.JoinGameTable)},
            {"game.hand_history", typeof(NorneVel.TableEvents.Model.HandHistoryBean)},
            {"lobby.join_private_table", typeof(NorneVel.TableEvents.Model.JoinPrivateTableBean)},
            {"lobby.private_config_info", typeof(NorneVel.TableEvents.Model.PrivateTableConfig)},
            {"tournamentlobby.tournament_details", typeof(NorneVel.TourneyLobbyEvents.Model.TourneyDetailsBean)},
            {"tournamentlobby.tournament_message", typeof(NorneVel.TableEvents.Model.TournamentMessageBean)},
            {"tournamentlobby.tournament_status", typeof(NorneVel.TourneyLobbyEvents.Model.TourneyStatusBean)},
            {"tournamentlobby.prize_list", typeof(NorneVel.TourneyLobbyEvents.Model.TourneyPrizeListBean)},
            {
                "tournamentlobby.room_properties_prize_list",
                typeof(NorneVel.TourneyLobbyEvents.Model.TourneyPrizeListBean)
            },
            {"tournamentlobby.registration", typeof(NorneVel.TourneyLobbyEvents.Model.TourneyRegisterBean)},
            {
                "tournamentlobby.user_tournament_status",
                typeof(NorneVel.TourneyLobbyEvents.Model.TourneyUserStatusBean)
            },
            {"tournamentlobby.join_my_table", typeof(NorneVel.TourneyLobbyEvents.Model.JoinMyTableBean)},
            {"tournamentlobby.join_table", typeof(NorneVel.TourneyLobbyEvents.Model.JoinMyTableBean)},
            {"tournamentlobby.rank_list", typeof(NorneVel.TourneyLobbyEvents.Model.TourneyRankListBean)},
            {"tournamentlobby.table_list", typeof(NorneVel.TourneyLobbyEvents.Model.TourneyTableListBean)},
            {
                "tournamentlobby.tournament_winner_info",
                typeof(NorneVel.TourneyLobbyEvents.Model.TourneyWinnersBean)
            },
            {"tournamentlobby.winner_list", typeof(NorneVel.TourneyLobbyEvents.Model.TourneyWinnersBean)},
            {"tournamentlobby.tournament_ticket", typeof(NorneVel.TourneyLobbyEvents.Model.TourneyTicketsBean)},
            {
                "tournamentlobby.tournament_subscription_data",
                typeof(NorneVel.TourneyLobbyEvents.Model.TourneySubscriptionInfoBean)
            },
            {"tournamentlobby.room_properties", typeof(NorneVel.TourneyLobbyEvents.Model.TourneyRoomPropertiesBean)},
            {"tournamentlobby.auto_open_tables", typeof(NorneVel.TourneyLobbyEvents.Model.TourneyAutoOpenTablesBean)},
            {"server_lag_value", typeof(NorneVel.TableEvents.Model.LagValueBean)},
            {"game.room_properties", typeof(NorneVel.TableEvents.Model.RoomPropertiesBean)},
            {"game.bombpot_info", typeof(NorneVel.TableEvents.Model.BombThePotBean)},
            {"game.winnerInfo", typeof(NorneVel.TableEvents.Model.WinnerHandStrengthInfoBean)},
            {"game.poker_odds_doubleBoard", typeof(NorneVel.TableEvents.Model.WinningPercentageBean)},
            {"game.hand_end_buy_out_new", typeof(NorneVel.TableEvents.Model.OffloadChipsBean)},
            {"afgame.hand_end_buyout_new", typeof(NorneVel.TableEvents.Model.RemoveChipsBean)},
            {"game.chips_offload_diff", typeof(NorneVel.TableEvents.Model.OffloadChipsMessageBean)},
            {"tournamentgame.rebuy_timer", typeof(NorneVel.TableEvents.Model.ReBuyTimerBean)},
            {"tournamentgame.rebuy", typeof(NorneVel.TableEvents.Model.ReBuyBean)},
            {"tournamentgame.player_addon_info", typeof(NorneVel.TableEvents.Model.AddOnInfoBean)},
            {"tournamentgame.addOnStatus", typeof(NorneVel.TableEvents.Model.AddOnStatusBean)},
            {"game.interactive_rit_options", typeof(NorneVel.TableEvents.Model.InteractiveRITOptionsBean)},
            {"game.rit_info", typeof(NorneVel.TableEvents.Model.RitInfoBean)},
            {"game.pre_hand_start_info", typeof(NorneVel.TableEvents.Model.PreHandStartInfoBean)},
            {"game.return_chips", typeof(NorneVel.TableEvents.Model.ReturnChipsBean)},
            {"tournamentgame.deal_making_details", typeof(NorneVel.TableEvents.Model.DealDetailsBean)},
            {"tournamentgame.make_deal", typeof(NorneVel.TableEvents.Model.DealDetailsBean)},
            {"tournamentlobby.dynamic_lobby_data", typeof(NorneVel.TourneyLobbyEvents.Model.DynamicLobbyDataBean)},
            {
                "tournamentlobby.user_dynamic_lobby_data",
                typeof(NorneVel.TourneyLobbyEvents.Model.UserDynamicLobbyDataBean)
            },
            {"game.splash_shared_bonus", typeof(SplashInfoSharedBonusBean)},
            {"game.ev_chop_action", typeof(NorneVel.TableEvents.Model.EvChopBean)},
            {"tournamentlobby.observe_table", typeof(NorneVel.TableEvents.Model.ObserveTableBean)},
            {"game.ev_chop_opted_action", typeof(NorneVel.TableEvents.Model.EvChopOptedActionBean)},
            {"lobby.user_joined_rooms", typeof(NorneVel.TableEvents.Model.UserJoinedRoomsBean)},
            {"tournamentgame.tour_lobby_info", typeof(NorneVel.TableEvents.Model.TourneyLobbyInfoBean)},
            {"game.dealer_chat_action", typeof(NorneVel.TableEvents.Model.DealerChatActionBean)},
            {"game.leave_Seat", typeof(NorneVel.TableEvents.Model.LeaveSeatBean)},
            {"game.take_Seat", typeof(NorneVel.TableEvents.Model.TakeSeatBean)},
            {"game.bounty_winnings_data", typeof(BountyWinnerBean)},
            {
                "tournamentgame.mystery_bounty_distribution",
                typeof(NorneVel.TourneyLobbyEvents.Model.MysteryBountyDistributionBean)
            }
        };
    }
}
