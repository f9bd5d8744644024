/*
 * Passes the caller's list of int card values as showCardsList and sends it as game.show_cards.
 */
using System.Collections.Generic;
using Unity.Mathematics;

namespace _PROJECT_NEW.Scripts.TableEventHandlers
{
    public class ShowCardsHandler : BaseEventHandler
    {
        public static void ShowCards(List<int> showCardsList)
        {
            var showCardsRequest = new { showCardsList };
            Send("game.show_cards", showCardsRequest);
        }
    }
}
