using System;
using System.Collections.Generic;

namespace _PROJECT_NEW.ElveFen.Features.Ingress.Localisation
{
    /// <summary>
    /// Maps locale keys from remote config to app string keys. Matching ignores case and
    /// surrounding whitespace.
    /// </summary>
    public static class IngressLocaleKeyMap
    {
        private static readonly Dictionary<string, AppStringKey> Map =
            new Dictionary<string, AppStringKey>(StringComparer.OrdinalIgnoreCase)
            {
                { "common.casinoLabel", AppStringKey.Common_casino_label },
                { "common.liveCasinoLabel", AppStringKey.Common_live_casino_label },
                { "common.sportsBookLabel", AppStringKey.Common_sports_book_label },
                { "common.marketsLabel", AppStringKey.Common_markets_label },
                { "common.viewAll", AppStringKey.Common_view_all },

                { "game.blackjack-classic", AppStringKey.Game_blackjack_classic },
                { "game.pokerrush-classic", AppStringKey.Game_pokerrush_classic },
                { "game.colorgame-classic", AppStringKey.Game_colorgame_classic },
                { "game.deadflip-classic", AppStringKey.Game_deadflip_classic },

                { "game.hilo-classic", AppStringKey.Game_hilo_classic },
                { "game.crash-hazardrun", AppStringKey.Game_crash_hazardrun },
            };


        public static bool TryGet(string localeKey, out AppStringKey key)
        {
            key = default;
            // Null or blank keys always fail, so the label keeps its fallback name.
            if (string.IsNullOrWhiteSpace(localeKey)) return false;
            // Keys not in the map fail too, so the caller shows the fallback name.
            return Map.TryGetValue(localeKey.Trim(), out key);
        }
    }
}
