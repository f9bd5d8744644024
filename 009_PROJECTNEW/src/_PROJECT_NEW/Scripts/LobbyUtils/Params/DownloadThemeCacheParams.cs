/*
 * Carries the remote URL for a theme cache download request.
 */
using _PROJECT_NEW.Scripts.LobbyUtils.Models;

namespace _PROJECT_NEW.Scripts.LobbyUtils.Params
{
    public class DownloadThemeCacheParams : BaseParams
    {
        public DownloadThemeCacheParams(string remoteUrl)
        {
            RemoteUrl = remoteUrl;
        }

        public string RemoteUrl { get; set; }
    }
}
