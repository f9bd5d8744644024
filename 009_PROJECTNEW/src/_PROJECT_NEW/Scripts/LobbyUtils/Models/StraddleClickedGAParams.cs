/*
 * Carries only a straddle action type, with no table snapshot because it derives directly from
 * BaseParams.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class StraddleClickedGAParams : BaseParams
    {
        public string ActionType { get; set; }

        public StraddleClickedGAParams(string actionType)
        {
            ActionType = actionType;
        }
    }
}
