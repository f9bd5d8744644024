/*
 * Empty parameter type with no members; it does not derive from BaseParams.
 */
using _PROJECT_NEW.Scripts.LobbyUtils.Models;

namespace _PROJECT_NEW.Scripts.LobbyUtils.Params.Models
{
    public class AICDashboardParams
    {
    }
}
