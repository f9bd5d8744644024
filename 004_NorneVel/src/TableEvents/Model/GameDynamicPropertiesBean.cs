/*
 * Carries a splash-the-pot flag and an integer maxBbCount, false and 0 unless set.
 */
namespace NorneVel.TableEvents.Model
{   
    public class GameDynamicPropertiesBean : BaseBean
    {
        public bool isSplashThePotEnabled { get; set; }
        public int maxBbCount { get; set; }
    }
}
