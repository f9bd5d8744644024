/*
 * Stores the pre-action string under betting_button and adds it to the extended table snapshot.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class PreActionButtonClickedGAParams : BaseExtendedGAParams
    {
        public string betting_button { get; set; }

        public PreActionButtonClickedGAParams(string preAction)
        {
            betting_button = preAction;
        }
    }
}
