/*
 * Parameter type that adds no members to BaseParams.
 */
using _PROJECT_NEW.Scripts.LobbyUtils.Models;

namespace Assets._PROJECT_NEW.Scripts.LobbyUtils.Params
{
    public class BlindRollbackRedirectParams : BaseParams
    {
    }
}
