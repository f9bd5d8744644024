/*
 * Adds no fields of its own, so its payload is entirely the inherited table snapshot.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models.AIC
{
    public class ThreeBetModalGAParm : BaseExtendedGAParams
    {
        public ThreeBetModalGAParm()
        {
        }
    }
}
