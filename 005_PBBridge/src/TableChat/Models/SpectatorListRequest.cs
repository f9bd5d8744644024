/*
 * Wraps a single spectatorCount value, set by the constructor and still writable afterwards.
 */
namespace PBBridge.TableChat.Models
{
    public class SpectatorListRequest
    {
        public int spectatorCount { get; set; }

        public SpectatorListRequest(int spectatorCount)
        {
            this.spectatorCount = spectatorCount;
        }
    }
}
