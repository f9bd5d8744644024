/*
 * Holds text and string keys for the game result screens.
 */
namespace _PROJECT_NEW.Scripts.Constants
{
    public class GameResultConstants
    {
        /// <summary>
        /// Contains &lt;b&gt; and &lt;br&gt; rich-text tags, so it displays as intended only in a
        /// text component that interprets them.
        /// </summary>
        public const string ANTIBANKING_INFO = "<b> What is Antibanking? </b><br> If you leave the seat and Buyin again within the antibanking time of this table, you will have to rebuy with your same stack as was at the time of leaving seat. <br><br><b> Unfair gameplay policies </b> <br> If any user is found Colluding, dumping chips or getting involved in any other form of Unfair gameplay their account will be blocked immediately. <br><br>To know more about our Unfair gameplay policies, please visit the FAQ Page. ";
        public const string WINNINGS_TRANSFER_LIMIT_INFO = "If your current stack goes above 300 Big Blinds ( ₹3,000), you can transfer the extra winnings to your wallet without having to leave seat";

        /// <summary>
        /// OFFLOAD and SPLASH are AppStringKey values, keys for text looked up elsewhere, not
        /// display text.
        /// </summary>
        public const AppStringKey OFFLOAD = AppStringKey.GameResultDrawer_GameResultTab_Offloaded;

        public const AppStringKey SPLASH = AppStringKey.AppStaticConfig_SplashThePotConfig_TableSpecInfo_FeatureName;

        /// <summary>
        /// A composite format string. For example, string.Format(SPLASH_SPECS_INFO, 20, 80) fills
        /// {0} and {1} to give "20% of the amount … rest of the 80%."
        /// </summary>
        public static string SPLASH_SPECS_INFO = "{0}% of the amount will be divided amongst all the active players before the action even starts. Players will compete for the rest of the {1}%.";
    }
}
