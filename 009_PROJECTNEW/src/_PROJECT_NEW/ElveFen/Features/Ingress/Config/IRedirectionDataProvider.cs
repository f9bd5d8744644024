/*
 * Small item contracts: a new-tag flag, an active flag, and a redirection path with object-valued
 * metadata keyed by string.
 */
using System.Collections.Generic;

namespace _PROJECT_NEW.ElveFen.Features.Ingress.Config
{
    public interface IItemNewTagState
    {
        bool ShowNewTag();
    }

    public interface IItemActiveState
    {
        bool IsActive();
    }

    public interface IRedirectionDataProvider
    {
        string GetRedirectionPath();
        Dictionary<string, object> GetRedirectionMetaData();
    }
}
