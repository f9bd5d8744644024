/*
 * Carries the tourney id for a parent data fetch request.
 */
using _PROJECT_NEW.Scripts.LobbyUtils.Models;

namespace _PROJECT_NEW.Scripts.LobbyUtils.Params
{
    public class FetchParentSattyDataParams : BaseParams
    {
        public FetchParentSattyDataParams(string tourneyId)
        {
            TourneyId = tourneyId;
        }

        public string TourneyId { get; set; }
    }
}
