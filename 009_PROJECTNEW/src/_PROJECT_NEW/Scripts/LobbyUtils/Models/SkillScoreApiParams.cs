/*
 * Request parameters for a skill score lookup: a list of user ids, a tournament flag, and a filter
 * flag that is false unless the caller passes true.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class SkillScoreApiParams : BaseParams
    {
        public string[] user_id { get; set; }
        public bool filterSkillScoreData { get; set; }
        public bool isTourney { get; set; }
        
        public SkillScoreApiParams(string[] userId, bool isTourney, bool filterSkillScoreData = false)
        {
            // The caller's array is stored by reference, not copied.
            user_id = userId;
            this.isTourney = isTourney;
            this.filterSkillScoreData = filterSkillScoreData;
        }
        
    }
}
