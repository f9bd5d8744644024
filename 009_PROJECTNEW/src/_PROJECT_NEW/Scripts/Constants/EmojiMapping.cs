/*
 * Static lookup tables keyed by an integer emoji id. EmojiMap gives the animation asset name.
 * EmojiRunCountMap gives how many times the animation runs when the emoji is clicked locally.
 * EmojiSoundRunCountMap gives the same for sound-based emojis, and EmojiScale gives an extra scale
 * factor. The four dictionaries are independent: an id can be present in one and absent from
 * another, so each must be looked up on its own and a miss handled. The fields are static
 * readonly, which fixes the references but still lets code add or remove entries at run time.
 */
using System.Collections.Generic;

namespace _PROJECT_NEW.Scripts.Constants
{
    /// <summary>
    /// Holds only static members, and all four dictionaries are built by the type's static
    /// initialisation before any of them is first read.
    /// </summary>
    public class EmojiMapping
    {
        /// <summary>
        /// Keys are neither contiguous nor ordered. For example, 15, 27–29 and 33–37 have no entry,
        /// and 1001–1008, 2001–2004, 3000–3006, 4001–4004 and 5001–5005 form separate ranges. Names
        /// can't be built from the id: 18 maps to "108-emoji-lottie", 40 to "38-emoji-lottie", and
        /// 48 to "Chip4". Indexing with an absent id throws KeyNotFoundException, while TryGetValue
        /// returns false. A duplicate key in this initializer would throw ArgumentException during
        /// type initialisation.
        /// </summary>
        public static readonly Dictionary<int, string> EmojiMap = new Dictionary<int, string>
        {
            { 0, "1-emoji-lottie" },
            { 1, "2-emoji-lottie" },
            { 2, "3-emoji-lottie" },
            { 3, "4-emoji-lottie" },
            { 4, "5-emoji-lottie" },
            { 5, "6-emoji-lottie" },
            { 6, "7-emoji-lottie" },
            { 7, "8-emoji-lottie" },
            { 8, "9-emoji-lottie" },
            { 9, "10-emoji-lottie" },
            { 10, "11-emoji-lottie" },
            { 11, "12-emoji-lottie" },
            { 12, "13-emoji-lottie" },
            { 13, "14-emoji-lottie" },
            { 14, "15-emoji-lottie" },
            { 16, "17-emoji-lottie" },
            { 17, "18-emoji-lottie" },
            {18, "108-emoji-lottie"},
            { 19, "20-emoji-lottie" },
            { 20, "21-emoji-lottie" },
            { 21, "22-emoji-lottie" },
            { 22, "23-emoji-lottie" },
            { 23, "24-emoji-lottie" },
            { 24, "25-emoji-lottie" },
            { 25, "26-emoji-lottie" },
            { 26, "27-emoji-lottie" },
            { 30, "31-emoji-lottie" },
            { 31, "32-emoji-lottie" },
            { 32, "33-emoji-lottie" },
            { 38, "39-emoji-lottie" },
            { 39, "40-emoji-lottie" },
            { 40, "38-emoji-lottie" },
            {41 , "41-emoji-lottie"},
            {42 , "42-emoji-lottie"},
            {43 , "43-emoji-lottie"},
            {44 , "44-emoji-lottie"},
            {45 , "45-emoji-lottie"},
            {46 , "46-emoji-lottie"},
            {47 , "47-emoji-lottie"},
            {54, "54-emoji-lottie"  },
            { 55, "55-emoji-lottie" },
            { 48, "Chip4" },
            { 49, "Chip5" },
            { 50, "Chip1" },
            { 51, "Chip2" },
            { 52, "Chip3" },
            { 53, "Chip6" },
            { 1001, "aic-skull-mad-laugh" },
            { 1002, "aic-skull-love" },
            { 1003, "aic-skull-thumbs-up" },
            { 1004, "aic-skull-sorry" },
            { 1005, "aic-skull-you-are-dead" },
            { 1006, "aic-skull-money" },
            { 1007, "SkullClap" },
            { 1008, "aic-skull-blast" },
            {119 , "Shoe_Hit" },
            {117 , "BluffCatch" },
            {118 , "118-emoji-lottie"},
            {116 , "DrawingDead" },
            {115 , "FoxRunningCold" },
            {113 , "113-emoji-lottie" },
            {112 , "Shit_Bee"},
            { 100, "100-emoji-lottie" },
            { 101, "101-emoji-lottie" },
            {102 , "102-emoji-lottie" },
            { 103, "103-emoji-lottie"},
            { 104, "104-emoji-lottie"},
            { 105, "105-emoji-lottie" },
            { 106, "106-emoji-lottie"},
            { 122, "122-emoji-lottie"},
            { 107, "NiceHand" },
            { 108, "Shark-beat-fish" },
            { 109, "109-emoji-lottie" },
            { 110, "110-emoji-lottie" },
            { 111, "111-emoji-lottie" },
            { 120, "emoji_lottie_120"},
            { 121, "emoji_lottie_121"},

            { 3000, "Air-Horn"},
            {3001, "Fan-Hands"},
            {3002, "Football-Hit"},
            {3003, "Football-Catch"},
            {3006, "Whistle-hands"},

            {4001, "Water-Gun" },
            {4002, "Donkey-Call"},
            {4003, "Ace-Shredder"},
            {4004 , "Fish"},

            {5001, "5001-Pepe-NE"} ,
            {5002, "5002-Pepe-Cycle"},
            {5003, "5003-Pepe-Boss"},
            {5004, "5004-Pepe-Dodge-Bullets"},
            {5005, "5005-Pepe-NLT"},

            {2001 , "aic-khallas" },
            {2003 , "aic-shark" },
            {2002, "aic-om-2"},
            {2004, "aic-donkey-call"},

            {56, "emoji_lottie_56" },
            {57 , "emoji_lottie_57" },
            {58 , "emoji_lottie_58" },
            {59 , "emoji_lottie_59" },
            {60 , "emoji_lottie_60" },
            {61 , "emoji_lottie_61" },
            {62 , "emoji_lottie_62" },
            {63 , "emoji_lottie_63" },
            {64 , "emoji_lottie_64" },
            {65 , "emoji_lottie_65" }
        };

        /// <summary>
        /// Maps local EmojiLabId to the number of times to run 
        /// When the emoji is clicked locally 
        /// </summary>
        public static readonly Dictionary<int, int> EmojiRunCountMap = new Dictionary<int, int>()
        {
            { 56, 2},
            {57,1 },
            { 58,1 },
            { 59,1 },
            { 60,2},
            { 61,1 },
            { 62,2 },
            { 63,1 },
            { 64,1 },
            { 65,2},
            {108, 5},
            {119, 5},
            {0, 4},
            {2, 4},
            {7, 2},
            {9, 4},
            {10, 2},
            {12, 3},
            {14, 2 },
            {16, 2 },
            {20, 2 },
            {38, 2 }
        };

        /// <summary>
        /// Maps local EmojiLabId to the number of times to run 
        /// When the emoji is clicked locally ,
        /// Added for sound based emojis
        /// </summary>
        public static readonly Dictionary<int, int> EmojiSoundRunCountMap = new Dictionary<int, int>()
        {
            {0, 4 }
       };


        /// <summary>
        /// Some Emojis (chips) need to be made small , so we need to add extra scale
        /// </summary>
        public static readonly Dictionary<int, float> EmojiScale = new Dictionary<int, float>()
        {
            {48, 1.5f },
            {49, 1.5f },
            {50, 1.5f },
            {51, 1.5f },
            {52, 1.5f },
            {53, 1.5f }
        };

    }


}
