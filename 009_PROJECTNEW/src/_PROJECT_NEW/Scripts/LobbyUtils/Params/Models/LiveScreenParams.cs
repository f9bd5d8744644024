/*
 * Holds a user id and a URL for a live screen request; the constructor stores liveUrl in url.
 */
using _PROJECT_NEW.Scripts.LobbyUtils.Models;

namespace _PROJECT_NEW.Scripts.LobbyUtils.Params.Models
{
    public class LiveScreenParams : BaseParams
    {
        public string userId { get; set; }
        public string url { get; set; }
        
        public LiveScreenParams(string userId, string liveUrl)
        {
            this.userId = userId;
            url = liveUrl;
        }
    }
}
