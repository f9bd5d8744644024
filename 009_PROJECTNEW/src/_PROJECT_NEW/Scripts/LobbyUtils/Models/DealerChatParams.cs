/*
 * Bundles a big blind, room id, window title and tournament flag for a dealer chat request, with
 * no table snapshot.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class DealerChatParams : BaseParams
    {
        public float bigBlind { get; set; }
        public string roomId { get; set; }
        public string windowTitle { get; set; }
        public bool isTourney { get; set; }

        public DealerChatParams(float bigBlind, string roomId, string windowTitle, bool isTourney)
        {
            // The parameters share the property names, so the this. prefix is needed to assign the
            // properties rather than the parameters themselves.
            this.bigBlind = bigBlind;
            this.roomId = roomId;
            this.windowTitle = windowTitle;
            this.isTourney = isTourney;
        }
    }
}
