/*
 * Keeps three static sets of server command names, each a dictionary whose values are all true, so
 * ContainsKey or TryGetValue works as a membership test. No name is in more than one set, and
 * every name is also a key of BeanAndServerEventMap.Map. Lookups use the default ordinal,
 * case-sensitive string comparison.
 */
using System;
using System.Collections.Generic;

namespace PelleMex.EventService
{
    public abstract class AnomalyServerEvent
    {
        protected AnomalyServerEvent()
        {
        }

        /// <summary>
        /// A duplicate key in any of these initializers would throw when the type initializes, and
        /// that shows up as a TypeInitializationException on first use.
        /// </summary>
        public static readonly Dictionary<String, Boolean> CmdWithNoData = new Dictionary<string, bool>
        {
            {
                "game.rabbit_run_new", true
            },
            {
                "game.hand_strength", true
            },
            {
                "game.straddle", true
            }
        };
        
        public static readonly Dictionary<String, Boolean> CmdWithDataAsByteArray = new Dictionary<string, bool>
        {
            {
                "game.hand_history", true
            },
            {
                "tournamentlobby.rank_list", true
            },
            {
                "tournamentlobby.prize_list", true
            },
            {
                "tournamentlobby.table_list", true
            },
            {
                "tournamentlobby.winner_list", true
            }
        };

        /// <summary>
        /// This is the largest of the three sets, with nine names under the game., lobby. and
        /// tournamentlobby. prefixes.
        /// </summary>
        public static readonly Dictionary<String, Boolean> CmdTransformEvent = new Dictionary<string, bool>
        {
            {
                "game.poker_odds", true
            },
            {
                "game.show_cards", true
            },
            {
                "game.reveal_cards", true
            },
            {
                "game.poker_odds_doubleBoard", true
            },
            {
                "game.interactive_rit_options", true
            },
            {
                "game.game_alldata", true
            },
            {
                "lobby.user_joined_rooms", true
            },
            {
                "tournamentlobby.join_my_table", true
            },
            {
                "tournamentlobby.join_table", true
            }
        };
    }
}
