/*
 * Sends only the app type read from TableDataManager, copied as is, so a null value remains null.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class GameChatTemplateIconClickedGAParam : BaseParams
    {
        public string AppType { get; private set; }

        public GameChatTemplateIconClickedGAParam()
        {
            AppType = TableDataManager.AppType;
        }
    }
}
