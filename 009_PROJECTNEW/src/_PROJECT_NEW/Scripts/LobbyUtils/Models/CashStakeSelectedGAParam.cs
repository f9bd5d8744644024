/*
 * Carries an app type, list type and game type supplied by the caller, without the
 * TableDataManager snapshot because it derives directly from BaseParams.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class CashStakeSelectedGAParam : BaseParams
    {
        /// <summary>
        /// Unlike its snake_case siblings this name is PascalCase, and its key comes from
        /// ConvertToUnderscoreCase.
        /// </summary>
        public string AppType { get; private set; }
        public string list_type { get; private set; }
        public string game_type { get; private set; }
        public CashStakeSelectedGAParam(string appType,string listType ,string gameType)
        {
            AppType = appType;
            list_type = listType;
            game_type = gameType;
        }
    }
}
