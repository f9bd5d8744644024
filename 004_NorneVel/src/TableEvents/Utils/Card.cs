/*
 * Turns Card objects, whose suit and value are free-form strings, into short codes by looking up
 * rank and suit separately and joining rank before suit. It also maps a numeric game id onto a
 * NumberOfCards value.
 */
using System;
using System.Collections.Generic;
using NorneVel.TableEvents.Enums;

namespace NorneVel.TableEvents.Utils
{
    public class Card
    {
        public string suit { get; set; }
        public string value { get; set; }
    }

    public class Cards
    {
        /// <summary>
        /// Matching ignores case and accepts the word or the number: "Queen" and "12" both give
        /// "Q", and "ten" gives the two-character "10". Unknown text returns null, and a null
        /// argument throws on ToLower.
        /// </summary>
        private static string GetRank(string rank)
        {
            return rank.ToLower() switch
            {
                ("one" or "1") => "1",
                ("two" or "2") => "2",
                ("three" or "3") => "3",
                ("four" or "4") => "4",
                ("five" or "5") => "5",
                ("six" or "6") => "6",
                ("seven" or "7") => "7",
                ("eight" or "8") => "8",
                ("nine" or "9") => "9",
                ("ten" or "10") => "10",
                ("jack" or "11") => "J",
                ("queen" or "12") => "Q",
                ("king" or "13") => "K",
                ("ace" or "14") => "A",
                ("shadow") => "S",
                _ => null
            };
        }

        /// <summary>
        /// Singular and plural both match, so "Heart" and "hearts" both give "H"; anything else
        /// returns null.
        /// </summary>
        private static string GetSuit(string suit)
        {
            return suit.ToLower() switch
            {
                ("hearts" or "heart") => "H",
                ("spades" or "spade") => "S",
                ("clubs" or "club") => "C",
                ("diamonds" or "diamond") => "D",
                ("none") => "N",
                _ => null,
            };
        }

        /// <summary>
        /// A null part concatenates as empty text: value "queen" with an unmatched suit yields "Q".
        /// Suit "Spades" with value "14" gives "AS", and value "shadow" with suit "spade" gives
        /// "SS". A null card, suit or value throws.
        /// </summary>
        public static string GetFormattedCard(Card card)
        {
            var suit = card.suit.ToLower();
            var value = card.value.ToLower();
            var formattedSuit = GetSuit(suit);
            var formattedValue = GetRank(value);
            return formattedValue + formattedSuit;
        }

        /// <summary>
        /// Applies the same mapping to each card in list order; an empty list returns an empty
        /// list, and a null list throws in the foreach.
        /// </summary>
        public static List<string> GetFormattedCards(List<Card> cards)
        {
            List<string> formattedCards = new List<string>();
            foreach (Card card in cards) {
                var formattedValue = GetRank(card.value);
                var formattedSuit = GetSuit(card.suit);
                formattedCards.Add(formattedValue+formattedSuit);
                }
            return formattedCards;
        }
        /* This method is used to get count of cards for each Game */
        public static int GetNumberOfCards(int gameId)
        {
            // The cast does not validate, so any int reaches the switch; unmatched ids and
            // TexasSixPlus both fall back to the HoldEm count.
            var numberOfCards = (GameId)gameId switch
            {
                GameId.Plo4 => NumberOfCards.Plo4,
                GameId.Plo5 => NumberOfCards.Plo5,
                GameId.Plo6 => NumberOfCards.Plo6,
                GameId.HoldEm => NumberOfCards.HoldEm,
                GameId.SuperHoldEm => NumberOfCards.SuperHoldEm,
                GameId.TexasSixPlus => NumberOfCards.HoldEm,
                _ => NumberOfCards.HoldEm
            };
            return (int)numberOfCards;
        }
    }
}
