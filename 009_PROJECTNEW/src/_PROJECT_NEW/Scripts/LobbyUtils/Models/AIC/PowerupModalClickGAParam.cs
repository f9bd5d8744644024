/*
 * Carries the cta label of a powerup modal click alongside the basic table context from
 * BaseDefaultParams.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models.AIC
{
    public class PowerupModalClickGAParam : BaseDefaultParams
    {
        public string cta { get; private set; }

        public PowerupModalClickGAParam(string _cta)
        {
            cta = _cta;
        }
    }
}
