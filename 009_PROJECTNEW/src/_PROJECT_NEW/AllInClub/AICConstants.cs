
/*
 * Holds format patterns and hex color strings shared by All-In Club code.
 */
namespace _PROJECT_NEW.AllInClub
{
    public class AICConstants
    {
        public const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// Backslashes make h, colon and m literal, so two hours five minutes renders as 02h:05m.
        /// </summary>
        public const string TimerFormat = "hh\\h\\:mm\\m";
        public static readonly string PowerUpBarActiveColor = "#FFC533";

// 50% alpha (80) → same base as PowerUpBarActiveColor (#FFC533)
        public static readonly string PowerUpBarDeActiveColor = "#FFC53380";


        public static readonly string WarningColor = "#FFC533";
        public static readonly string AlertColor = "#F48C3E";
        public static readonly string ErrorColor = "#F2404C";
        
       
    }
}
