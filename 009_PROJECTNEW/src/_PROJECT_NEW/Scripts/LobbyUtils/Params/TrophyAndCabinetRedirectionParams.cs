/*
 * Carries a user id for a trophy and cabinet redirection, with SelfUser false unless the caller
 * says otherwise.
 */
using _PROJECT_NEW.Scripts.LobbyUtils.Models;

namespace _PROJECT_NEW.Scripts.LobbyUtils.Params
{
    public class TrophyAndCabinetRedirectionParams : BaseParams
    {
        public string UserId { get; set; }
        public bool SelfUser { get; set; }
        
        public TrophyAndCabinetRedirectionParams(string userId, bool selfUser=false)
        {
            UserId = userId;
            SelfUser = selfUser;
        }
    }
}
