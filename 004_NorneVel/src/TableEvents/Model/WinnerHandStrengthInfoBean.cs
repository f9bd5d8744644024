/*
 * Describes hand results as a tree: each WinnerData entry in winnerDataList is identified by
 * potId, its WinnerDetails lists the Winner entries, and each Winner's UserBestHand holds card
 * lists and rank text. The rit flag, handType and runId apply to the whole bean.
 */
using NorneVel.TableEvents.Enums;
using NorneVel.TableEvents.Utils;
using System.Collections.Generic;

namespace NorneVel.TableEvents.Model
{
    public class WinnerHandStrengthInfoBean : BaseBean
    {
        public bool rit { get; set; }

        public List<WinnerData>
            winnerDataList
        { get; set; }

        public string handType { get; set; }

        /// <summary>
        /// Typed with InteractiveRITOption, so a number from 0 to 4 maps to one of its members.
        /// </summary>
        public InteractiveRITOption runId { get; set; }


        public class WinnerData
        {
            public int potId { get; set; }
            /// <summary>
            /// Nullable, so an absent amount reads as null rather than 0; the same holds for the
            /// Winner amounts below.
            /// </summary>
            public decimal? potAmount { get; set; }
            public decimal? potAmountAfterRake { get; set; }
            public WinnerDetails winnerDetails { get; set; }
        }

        public class WinnerDetails
        {
            public List<Winner> winnerList { get; set; }
            public List<KickerCard> kickerCards { get; set; }
            public string winnersHandInfo { get; set; }
        }


        public class Winner
        {

            public string playerName { get; set; }

            public UserBestHand userBestHand
            {
                get;
                set;
            }

            public int index { get; set; }

            public decimal? winAmountFromPot { get; set; }

            public decimal? actualWinAmount { get; set; }

            public bool IsInsured { get; set; }
        }


        public class UserBestHand
        {

            public List<Card> userCards { get; set; }

            public List<Card> tableCards { get; set; }

            public List<Card> bestHandCards { get; set; }

            /// <summary>
            /// A string, not the HandRank enum.
            /// </summary>
            public string handRank { get; set; }

            public string handInfo { get; set; }

        }

        public class KickerCard
        {

        }
    }
}
