/*
 * Carries the countdown, as a whole number, before the game starts.
 */
namespace NorneVel.TableEvents.Model
{
    public class GameReadyBean : BaseBean
    {
        public int timeToStartGameInSec { get; set; }
    }
}
