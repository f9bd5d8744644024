/*
 * Built from join_private_table request_params, then forwarded unchanged as
 * lobby.join_private_table.
 */
namespace PBBridge.MainLobby.Models
{
    public class JoinPrivateTableRequest
    {
        public string inviteCode { get; set; }
    }
}
