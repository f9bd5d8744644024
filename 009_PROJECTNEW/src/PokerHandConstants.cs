/*
 * Supplies the fixed, ordered lists of example poker hands that the hand-strength panel turns into
 * rows, one list for a standard deck and one for a short deck. Each entry holds a rank label, five
 * example card codes, a flag per card telling whether the card is drawn at full strength or
 * dimmed, and localisation keys for the name and description. Both lists hold ten entries from
 * strongest to weakest. The short-deck list differs in that flush ranks above full house, and its
 * example cards use no rank below six. The lists are rebuilt on every call, so callers get fresh
 * instances.
 */
using System.Collections.Generic;

internal abstract class PokerHandConstants
{
    /// <summary>
    /// A value type, but Cards and Availability are lists, so copies of a PokerHand share the same
    /// list objects.
    /// </summary>
    public struct PokerHand
    {
        /// <summary>
        /// Display text with rich-text superscript tags, assigned directly to the row's rank label.
        /// </summary>
        public string Rank { get; set; }
        /// <summary>
        /// Card codes are rank followed by suit letter, for example "10H"; they double as sprite
        /// lookup keys and object names.
        /// </summary>
        public List<string> Cards { get; set; }
        /// <summary>
        /// Matched to Cards by index and must be at least as long; false marks cards outside the
        /// named combination, which the prompt dims.
        /// </summary>
        public List<bool> Availability { get; set; }
        /// <summary>
        /// Localisation keys that the prompt translates into the row's title and description.
        /// </summary>
        public AppStringKey Name { get; set; }
        public AppStringKey Description { get; set; }
    }

    /// <summary>
    /// Chooses the short-deck list when the flag is set, otherwise the standard list; the default
    /// is standard.
    /// </summary>
    public static List<PokerHand> GetPokerHands(bool isShortDeck = false)
    {
        if (isShortDeck)
        {
            return GetTexasSixPlusPokerHands();
        }

        return GetCommonPokerHands();
    }

    /// <summary>
    /// Standard ranking, where a full house (4th) ranks above a flush (5th).
    /// </summary>
    private static List<PokerHand> GetCommonPokerHands()
    {
        // A new list is built each time, so callers may modify it without affecting later calls.
        var pokerHands = new List<PokerHand> ();

        pokerHands.Add(new PokerHand
        {
            Rank = "1<sup>s t</sup>",
            Cards = new List<string>
            {
                "AH", "KH", "QH", "JH", "10H"
            },
            Availability = new List<bool>
            {
                true, true, true, true, true
            },
            Name = AppStringKey.HandStrength_RoyalFlush,
            Description = AppStringKey.HandStrength_RoyalFlushDescription
        });

        pokerHands.Add(new PokerHand
        {
            Rank = "2<sup>n d</sup>",
            Cards = new List<string>
            {
                "QS", "JS", "10S", "9S", "8S"
            },
            Availability = new List<bool>
            {
                true, true, true, true, true
            },
            Name = AppStringKey.HandStrength_StraightFlush,
            Description = AppStringKey.HandStrength_StraightFlushDescription
        });

        // Four fives plus an unflagged 2D kicker, so only the kicker is dimmed.
        pokerHands.Add(new PokerHand
        {
            Rank = "3<sup>r d</sup>",
            Cards = new List<string>
            {
                "5S", "5H", "5D", "5C", "2D"
            },
            Availability = new List<bool>
            {
                true, true, true, true, false
            },
            Name = AppStringKey.HandStrength_FourOfAKind,
            Description = AppStringKey.HandStrength_FourOfAKindDescription
        });
        
        // All five cards form the full house, so none are dimmed.
        pokerHands.Add(new PokerHand
        {
            Rank = "4<sup>t h</sup>",
            Cards = new List<string>
            {
                "KS", "KH", "KD", "JH", "JS"
            },
            Availability = new List<bool>
            {
                true, true, true, true, true
            },
            Name = AppStringKey.HandStrength_FullHouse,
            Description = AppStringKey.HandStrength_FullHouseDescription
        });
        
        pokerHands.Add(new PokerHand
        {
            Rank = "5<sup>t h</sup>",
            Cards = new List<string>
            {
                "3H", "KH", "6H", "JH", "7H"
            },
            Availability = new List<bool>
            {
                true, true, true, true, true
            },
            Name = AppStringKey.HandStrength_Flush,
            Description = AppStringKey.HandStrength_FlushDescription
        });
        
        pokerHands.Add(new PokerHand
        {
            Rank = "6<sup>t h</sup>",
            Cards = new List<string>
            {
                "QS", "JH", "10D", "9C", "8H"
            },
            Availability = new List<bool>
            {
                true, true, true, true, true
            },
            Name = AppStringKey.HandStrength_Straight,
            Description = AppStringKey.HandStrength_StraightDescription
        });
        
        // Three kings are flagged, and the two side cards are dimmed.
        pokerHands.Add(new PokerHand
        {
            Rank = "7<sup>t h</sup>",
            Cards = new List<string>
            {
                "KS", "KH", "KD", "9S", "5S"
            },
            Availability = new List<bool>
            {
                true, true, true, false, false
            },
            Name = AppStringKey.HandStrength_ThreeOfAKind,
            Description = AppStringKey.HandStrength_ThreeOfAKindDescription
        });
        
        // Two pairs flagged, and the middle 10H kicker dimmed; the flag pattern follows card
        // position, not rank.
        pokerHands.Add(new PokerHand
        {
            Rank = "8<sup>t h</sup>",
            Cards = new List<string>
            {
                "AH", "AS", "10H", "2D", "2C"
            },
            Availability = new List<bool>
            {
                true, true, false, true, true
            },
            Name = AppStringKey.HandStrength_TwoPair,
            Description = AppStringKey.HandStrength_TwoPairDescription
        });
        
        // Only the pair of kings is flagged.
        pokerHands.Add(new PokerHand
        {
            Rank = "9<sup>t h</sup>",
            Cards = new List<string>
            {
                "KC", "KH", "5C", "JH", "8C"
            },
            Availability = new List<bool>
            {
                true, true, false, false, false
            },
            Name = AppStringKey.HandStrength_OnePair,
            Description = AppStringKey.HandStrength_OnePairDescription
        });
        
        // Only the leading ace is flagged as the high card.
        pokerHands.Add(new PokerHand
        {
            Rank = "10<sup>t h</sup>",
            Cards = new List<string>
            {
                "AH", "6D", "3C", "JS", "8C"
            },
            Availability = new List<bool>
            {
                true, false, false, false, false
            },
            Name = AppStringKey.HandStrength_HighCard,
            Description = AppStringKey.HandStrength_HighCardDescription
        });

        return pokerHands;
    }
    
    /// <summary>
    /// Short-deck ranking; the first three entries and the last five follow the same pattern as the
    /// standard list, with different example cards.
    /// </summary>
    private static List<PokerHand> GetTexasSixPlusPokerHands()
    {
        var pokerHands = new List<PokerHand> ();

        pokerHands.Add(new PokerHand
        {
            Rank = "1<sup>s t</sup>",
            Cards = new List<string>
            {
                "AH", "KH", "QH", "JH", "10H"
            },
            Availability = new List<bool>
            {
                true, true, true, true, true
            },
            Name = AppStringKey.HandStrength_RoyalFlush,
            Description = AppStringKey.HandStrength_RoyalFlushDescription
        });

        pokerHands.Add(new PokerHand
        {
            Rank = "2<sup>n d</sup>",
            Cards = new List<string>
            {
                "QS", "JS", "10S", "9S", "8S"
            },
            Availability = new List<bool>
            {
                true, true, true, true, true
            },
            Name = AppStringKey.HandStrength_StraightFlush,
            Description = AppStringKey.HandStrength_StraightFlushDescription
        });

        // Four kings with a 10D kicker, since ranks below six are not used here.
        pokerHands.Add(new PokerHand
        {
            Rank = "3<sup>r d</sup>",
            Cards = new List<string>
            {
                "KS", "KH", "KD", "KC", "10D"
            },
            Availability = new List<bool>
            {
                true, true, true, true, false
            },
            Name = AppStringKey.HandStrength_FourOfAKind,
            Description = AppStringKey.HandStrength_FourOfAKindDescription
        });
        
        // Flush ranks 4th here, above full house, the reverse of the standard list.
        pokerHands.Add(new PokerHand
        {
            Rank = "4<sup>t h</sup>",
            Cards = new List<string>
            {
                "AH", "KH", "6H", "JH", "7H"
            },
            Availability = new List<bool>
            {
                true, true, true, true, true
            },
            Name = AppStringKey.HandStrength_Flush,
            Description = AppStringKey.HandStrength_FlushDescription
        });
        
        // Full house ranks 5th here, one place below flush.
        pokerHands.Add(new PokerHand
        {
            Rank = "5<sup>t h</sup>",
            Cards = new List<string>
            {
                "KS", "KH", "KD", "JH", "JS"
            },
            Availability = new List<bool>
            {
                true, true, true, true, true
            },
            Name = AppStringKey.HandStrength_FullHouse,
            Description = AppStringKey.HandStrength_FullHouseDescription
        });
        
        pokerHands.Add(new PokerHand
        {
            Rank = "6<sup>t h</sup>",
            Cards = new List<string>
            {
                "QS", "JH", "10D", "9C", "8H"
            },
            Availability = new List<bool>
            {
                true, true, true, true, true
            },
            Name = AppStringKey.HandStrength_Straight,
            Description = AppStringKey.HandStrength_StraightDescription
        });
        
        pokerHands.Add(new PokerHand
        {
            Rank = "7<sup>t h</sup>",
            Cards = new List<string>
            {
                "KS", "KH", "KD", "9S", "8D"
            },
            Availability = new List<bool>
            {
                true, true, true, false, false
            },
            Name = AppStringKey.HandStrength_ThreeOfAKind,
            Description = AppStringKey.HandStrength_ThreeOfAKindDescription
        });
        
        // The low pair is eights instead of twos, keeping every card at six or above.
        pokerHands.Add(new PokerHand
        {
            Rank = "8<sup>t h</sup>",
            Cards = new List<string>
            {
                "AH", "AS", "10H", "8D", "8S"
            },
            Availability = new List<bool>
            {
                true, true, false, true, true
            },
            Name = AppStringKey.HandStrength_TwoPair,
            Description = AppStringKey.HandStrength_TwoPairDescription
        });
        
        pokerHands.Add(new PokerHand
        {
            Rank = "9<sup>t h</sup>",
            Cards = new List<string>
            {
                "KC", "KH", "6D", "JH", "8C"
            },
            Availability = new List<bool>
            {
                true, true, false, false, false
            },
            Name = AppStringKey.HandStrength_OnePair,
            Description = AppStringKey.HandStrength_OnePairDescription
        });
        
        // High card with an ace lead and low cards of six and up.
        pokerHands.Add(new PokerHand
        {
            Rank = "10<sup>t h</sup>",
            Cards = new List<string>
            {
                "AH", "6D", "7C", "JS", "8C"
            },
            Availability = new List<bool>
            {
                true, false, false, false, false
            },
            Name = AppStringKey.HandStrength_HighCard,
            Description = AppStringKey.HandStrength_HighCardDescription
        });

        // Returns ten entries, matching the row capacity used by the prompt.
        return pokerHands;
    }
}
