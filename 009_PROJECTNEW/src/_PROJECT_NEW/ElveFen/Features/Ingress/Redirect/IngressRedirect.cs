/*
 * Sends a clicked ingress item to LobbyRedirectionManager with its redirection path and metadata,
 * doing nothing when the item is null or its path is blank.
 */
using _PROJECT_NEW.ElveFen.Features.Ingress.Config;
using _PROJECT_NEW.Scripts.LobbyUtils;

namespace _PROJECT_NEW.ElveFen.Features.Ingress.Redirect
{
    public static class IngressRedirect
    {
        public static void Go(IngressBaseItem baseItem)
        {
            if (baseItem == null) return;

            string path = baseItem.GetRedirectionPath();
            if (string.IsNullOrWhiteSpace(path)) return;

            LobbyRedirectionManager.RedirectIngress(path, baseItem.GetRedirectionMetaData());
        }
    }
}
