/*
 * Carries a single target id for a personalised target request.
 */
using _PROJECT_NEW.Scripts.LobbyUtils.Models;

namespace _PROJECT_NEW.Scripts.LobbyUtils.Params.Models
{
    public class PersonalisedTargetParams : BaseParams
    {
        public string TargetId { get; set; }
        
        public PersonalisedTargetParams(string targetId)
        {
            TargetId = targetId;
        }
    }
}
