/*
 * Extension method giving each GameId a short title, so GameId.TexasSixPlus.GetGameTitle() returns
 * "Short Deck"; ids that are not listed return null.
 */
using NorneVel.TableEvents.Enums;

namespace NorneVel.TableEvents.Utils
{
    public static class TableUtils
    {
        public static string GetGameTitle(this GameId gameId)
        {
            return gameId switch
            {
                GameId.HoldEm => "NLH",
                GameId.Plo4 => "PLO4",
                GameId.Plo5 => "PLO5",
                GameId.TexasSixPlus => "Short Deck",
                GameId.Plo6 => "PLO6",
                GameId.SuperHoldEm => "Super Holdem",
                _ => null
            };
        }
    }
}
