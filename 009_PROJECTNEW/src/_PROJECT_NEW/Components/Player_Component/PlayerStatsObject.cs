/*
 * Per-player HUD stat record: one int per stat, a double run meter score and two note strings. As
 * a struct it is copied on assignment, and default(PlayerStatsObject) has every number at zero and
 * both strings null.
 */
using Newtonsoft.Json;

namespace _PROJECT_NEW.Components.Player_Component
{
    public struct PlayerStatsObject
    {
        public int userId;
        public int miniGameType;
        public int threebet;
        public int cbet;
        public int checkRaise;
        public int foldTo3bet;
        public int foldToCbet;
        public int pfr;
        public int steal;
        public int vpip;
        public int wsd;
        public int wtsd;
        public int allin;
        public int fta;
        public int fold;
        public int avgAllInEv;
        public int bombSteal;
        public int scoop;
        public int TotalBadbeatsGiven;
        public int TotalBadbeatsReceived;
        public int TotalShowdownHands;
        public double RunMeterScore;
        public string noteColor;
        public string note;
    }
}
