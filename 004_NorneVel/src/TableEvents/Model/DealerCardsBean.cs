/*
 * Groups community cards by street in DealerCards, and DealerCardsBean carries up to four such
 * boards, each null when not set.
 */
using NorneVel.TableEvents.Utils;
using System.Collections.Generic;

namespace NorneVel.TableEvents.Model
{
    public class DealerCards
    {
        /// <summary>
        /// Each street is a list of Card that Cards.GetFormattedCards can turn into short codes;
        /// passing a null street list there throws.
        /// </summary>
        public List<Card> FLOP { set; get; }
        public List<Card> TURN { set; get; }
        public List<Card> RIVER { set; get; }

    }
    public class DealerCardsBean : BaseBean
    {
        public DealerCards dealerCards { set; get; }
        public DealerCards dealerCardsRit { set; get; }
        public DealerCards dealerCardsDoubleBoard { set; get; }

        public DealerCards dealerCardsRit2 { set; get; }


    }
}
