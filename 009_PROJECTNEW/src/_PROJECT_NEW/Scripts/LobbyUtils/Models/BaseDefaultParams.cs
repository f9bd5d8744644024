/*
 * Takes a snapshot of the current table's app type, list type, game name, table id and room name
 * from TableDataManager when an event object is built, so every subclass carries that context.
 */
namespace _PROJECT_NEW.Scripts.LobbyUtils.Models
{
    public class BaseDefaultParams : BaseParams
    {
        public string app_type { get; private set; }
        public string list_type { get; private set; }
        public string game_type { get; private set; }
        public string tableId { get; private set; }
        public string tableName { get; private set; }

        public BaseDefaultParams()
        {
            // AppType is copied as is and can be null, while the four values below fall back to an
            // empty string.
            app_type = TableDataManager.AppType;
            list_type = TableDataManager.ListType ?? "";
            game_type = TableDataManager.GameName ?? "";
            tableId = TableDataManager.TableId ?? "";
            tableName = TableDataManager.RoomName ?? "";
        }
    }
}
