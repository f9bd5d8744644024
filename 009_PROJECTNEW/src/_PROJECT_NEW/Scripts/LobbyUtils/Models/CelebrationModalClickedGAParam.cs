/*
 * Names the celebration modal that was clicked, with the extended table snapshot.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class CelebrationModalClickedGAParam : BaseExtendedGAParams
    {
        public string modal_name { get; set; }
        /// <summary>
        /// Not set by the constructor, so it stays null until assigned and is still emitted as a
        /// key.
        /// </summary>
        public string win_amount { get; set; }

        public CelebrationModalClickedGAParam(string modalName)
        {
            modal_name = modalName;
        }
    }
}
