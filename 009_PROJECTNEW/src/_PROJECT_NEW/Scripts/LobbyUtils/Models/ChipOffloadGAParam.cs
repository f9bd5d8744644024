/*
 * Adds the chip offload threshold, already given as a string, to the extended table snapshot.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class ChipOffloadGAParam : BaseExtendedGAParams
    {
        public string chip_offload_threshold { get; private set; }

        public ChipOffloadGAParam(string offloadThresold)
        {
            chip_offload_threshold = offloadThresold;
        }
    }
}
