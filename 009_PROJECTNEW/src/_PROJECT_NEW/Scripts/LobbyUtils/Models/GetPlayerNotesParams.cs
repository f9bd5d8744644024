/*
 * Holds the user ids for a notes lookup; ToDictionary places the whole array under one key.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class GetPlayerNotesParams : BaseParams
    {
        public string[] UserIds { get; set; }

        public GetPlayerNotesParams(string[] userIds)
        {
            UserIds = userIds;
        }
    }
}
