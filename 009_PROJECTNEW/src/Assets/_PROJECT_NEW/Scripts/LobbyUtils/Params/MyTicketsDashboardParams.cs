/*
 * Parameter type with no members beyond those of BaseParams.
 */
using _PROJECT_NEW.Scripts.LobbyUtils.Models;

namespace Assets._PROJECT_NEW.Scripts.LobbyUtils.Params
{
    public class MyTicketsDashboardParams : BaseParams
    {
    }
}
