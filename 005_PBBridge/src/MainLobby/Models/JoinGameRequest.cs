/*
 * Payload for a cash join: EventReceivedFromLobby turns join_game request_params JSON into this
 * and sends it as lobby.join_game.
 */
namespace PBBridge.MainLobby.Models
{
    public class JoinGameRequest
    {
        public double buyInAmount { get; set; }
        public int configId { get; set; }
        public string gameType { get; set; }
        public double bigblind { get; set; }
        public int miniGameType { get; set; }
        public int coinType { get; set; }
    }
}
