/*
 * Maps ingress locale key strings to AppStringKey values through a fixed table;
 * IngressLabelResolver uses it to decide whether a label is translated or keeps its plain name.
 */
using System;
using System.Collections.Generic;

namespace _PROJECT_NEW.ElveFen.Features.Ingress.Localisation
{
    public static class IngressLocaleKeyMap
    {
        /// <summary>
        /// Ordinal ignore-case comparison, so "Game.HiLo-Classic" finds the same entry as
        /// "game.hilo-classic"; keys not listed here leave the label showing the item's plain name.
        /// </summary>
        private static readonly Dictionary<string, AppStringKey> Map =
            new Dictionary<string, AppStringKey>(StringComparer.OrdinalIgnoreCase)
            {
                { "common.casinoLabel", AppStringKey.Common_CasinoLabel },
                { "common.liveCasinoLabel", AppStringKey.Common_LiveCasinoLabel },
                { "common.sportsBookLabel", AppStringKey.Common_SportsBookLabel },
                { "common.marketsLabel", AppStringKey.Common_MarketsLabel },
                { "common.viewAll", AppStringKey.Common_ViewAll },

                { "game.blackjack-classic", AppStringKey.Ingress_Uniques_Games_Blackjack },
                { "game.pokerrush-classic", AppStringKey.Ingress_Uniques_Games_PokerRush },
                { "game.colorgame-classic", AppStringKey.Ingress_Uniques_Games_ColorGame },
                { "game.deadflip-classic", AppStringKey.Ingress_Uniques_Games_DeadFlip },

                { "game.hilo-classic", AppStringKey.Ingress_Uniques_Games_HiLo },
                { "game.crash-hazardrun", AppStringKey.Ingress_Uniques_Games_HazardRun },
            };


        public static bool TryGet(string localeKey, out AppStringKey key)
        {
            // key is set to default before any return, so callers get a defined value whenever
            // false is returned.
            key = default;
            if (string.IsNullOrWhiteSpace(localeKey)) return false;
            // Surrounding whitespace is trimmed before lookup, so " common.viewAll " still
            // matches.
            return Map.TryGetValue(localeKey.Trim(), out key);
        }
    }
}
